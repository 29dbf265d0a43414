// Which mode the player chose: the levels in order, or endless (free) mode.
public class ModeInfo
{
    /// <summary>
    /// Created on the first GetSington call and shared through the static field afterward.
    /// </summary>
    private static ModeInfo sington = null;
    public static ModeInfo GetSington()
    {
        if (sington == null)
        {
            sington = new ModeInfo();
        }
        return sington;
    }

    public string HaveEnteredFreeMode = "HaveEnteredFreeMode";
    public bool isFreeMode = false;

    public bool IsInFreeMode()
    {
        return isFreeMode;
    }

    /// <summary>
    /// Sums nowStars over levels 1, 2 and onward until GetNowLevelData returns null, so a gap in
    /// the level numbers ends the count there.
    /// </summary>
    public int NowStarNumber()
    {
        int stars = 0;
        for (int level = 1; Main.Sington().GetNowLevelData(level) != null; level++)
        {
            stars += Main.Sington().GetNowLevelData(level).nowStars;
        }
        return stars;
    }
}
