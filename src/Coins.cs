// Coin amounts as the shop shows them.
public static class Coins
{
    // "1500" -> "1,500": the digits in groups from the right
    public static string ToSeparatedNumber(string text, int group, string separator)
    {
        string result = string.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            if (i > 0 && (text.Length - i) % group == 0)
            {
                result += separator;
            }
            result += text[i];
        }
        return result;
    }
}
