/*
 * Holds references wired from outside and offers small setters for them. Panels and the button are
 * shown or hidden with SetActive, and texts are overwritten whole. The class keeps no state beyond
 * these references.
 */
using UnityEngine;
using UnityEngine.UI;

// The game scene's UI: times, info text, the win, fail and pause panels and the clear-trash button.
public class CarParkUICtrl : MonoBehaviour
{
    public GameMap gameMap;
    public Text bestTime;
    public Text infoText;
    public GameObject failPanel;
    public GameObject winPanel;
    public GameObject pausePanel;
    public GameObject clearTrashButton;

    public Text starMoneyText;
    public Text timeMoneyText;
    public Text starsText;
    public Text starPriceText;
    public Text timeLeftText;
    public Text bonusText;

    /// <summary>
    /// Truncates toward zero, then splits into minutes and seconds, each zero-padded to two digits.
    /// For example, 125.7 becomes 125 and prints "02:05". Minutes are not folded into hours, so
    /// 3600 prints "60:00".
    /// </summary>
    public string GetTimeString(float seconds)
    {
        int totalSeconds = (int)seconds;
        return string.Format("{0:00}:{1:00}", totalSeconds / 60, totalSeconds % 60);
    }

    public void ShowInfo(string text)
    {
        infoText.text = text;
    }

    public void OpenFail()
    {
        failPanel.SetActive(true);
    }

    public void OpenWin()
    {
        winPanel.SetActive(true);
    }

    public void OpenPause()
    {
        pausePanel.SetActive(true);
    }

    public void ClosePause()
    {
        pausePanel.SetActive(false);
    }

    /// <summary>
    /// Both money values are shown with ToString, and the four strings are shown exactly as given.
    /// </summary>
    public void SetWinInfo(int starMoney, int timeMoney, string stars, string starPrice, string timeLeft, string bonus)
    {
        starMoneyText.text = starMoney.ToString();
        timeMoneyText.text = timeMoney.ToString();
        starsText.text = stars;
        starPriceText.text = starPrice;
        timeLeftText.text = timeLeft;
        bonusText.text = bonus;
    }

    // false when the scene has no clear-trash button: the truck clears at once
    public bool ToggleClearTrashToggle(bool show)
    {
        if (clearTrashButton == null)
        {
            return false;
        }
        clearTrashButton.SetActive(show);
        return true;
    }
}
