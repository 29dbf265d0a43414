/*
 * Awake stores the instance in a static field, and PlayAddAnim does nothing before that. Otherwise
 * PlayAddAnim only sets the target, which Update moves toward on unscaled time, rewriting the text
 * only while the two differ.
 */
using UnityEngine;
using UnityEngine.UI;

// The endless mode's reward text, counting up to the amount won.
public class UITextAddAnimation : MonoBehaviour
{
    private static UITextAddAnimation instance = null;
    public Text addText;
    public float addSpeed = 3000;
    public float shownAmount = 0;
    public int targetAmount = 0;

    void Awake()
    {
        instance = this;
    }

    public static void PlayAddAnim(int amount)
    {
        if (instance != null)
        {
            instance.targetAmount = amount;
        }
    }

    void Update()
    {
        if (shownAmount != targetAmount)
        {
            // With 0.02 s frames each step is 60, so a target of 150 shows +60, +120, then exactly
            // +150.
            shownAmount = Mathf.MoveTowards(shownAmount, targetAmount, addSpeed * Time.unscaledDeltaTime);
            addText.text = "+" + (int)shownAmount;
        }
    }
}
