/*
 * Fades a full-screen Image to black and back with DOTween. At full black it either sends a
 * message to a chosen GameObject or loads a scene. The static entry points create the FadeCanvas
 * prefab from Resources only while `single` is null, configure it and start the fade-in. The
 * fade-in's completion handler starts the fade-out after keeptime, and the fade-out destroys the
 * canvas. Scene changes record the current scene in LastSceneName so that BackLastScene can return
 * to it.
 */
using UnityEngine;

using DG.Tweening;
using UnityEngine.UI;

public class FadeEffect : MonoBehaviour
{

    public Image fader;
    public GameObject mobj;
    public string mfun;
    public float ftime;
    public float keeptime;
    public static FadeEffect single;

    public string SceneName;
    public static string LastSceneName;

    void Start()
    {
    
     }

  
    void Update()
    {
    
    }

    void Change1()
    {
        Application.LoadLevel(SceneName);
        fader.DOFade(0, ftime).SetEase(Ease.Linear).SetUpdate(true).OnComplete(FadeOver2).SetDelay(keeptime);
    }
    void FadeOver2()
    {
        // Once the canvas is destroyed, Unity's overloaded null check makes `single` compare equal
        // to null, so the next static call creates a fresh canvas.
        GameObject.Destroy(gameObject);
    }

    void FadeOver()
    {
        if (mobj != null)
        {
            mobj.SendMessage(mfun);
        }
        fader.DOFade(0, ftime).SetEase(Ease.Linear).SetUpdate(true).OnComplete(FadeOver2).SetDelay(keeptime);

    }

    public void StartFade()
    {
        fader.color = new Color(0, 0, 0, 0);
        // SetUpdate(true) runs the tween on unscaled time, so the fade still plays when
        // Time.timeScale is 0.
        fader.DOFade(1, ftime).SetEase(Ease.Linear).SetUpdate(true).OnComplete(FadeOver);
    }

    public void StartFadeChangeScene()
    {
        fader.color = new Color(0, 0, 0, 0);
        fader.DOFade(1, ftime).SetEase(Ease.Linear).SetUpdate(true).OnComplete(Change1);
    }

    public static void DoFade(float ftime, GameObject messobj = null, string messfun = "", float keeptime = 0)
    {
        if (single == null)
        {
            single = (Instantiate(Resources.Load("FadeCanvas")) as GameObject).GetComponent<FadeEffect>();
            single.ftime = ftime;
            single.keeptime = keeptime;
            single.mobj = messobj;
            single.mfun = messfun;
            single.StartFade();
        }
    }

    public static void BackLastScene(float ftime = 0.5f, float keeptime = 0.2f)
    {
        if (single == null)
        {
            single = (Instantiate(Resources.Load("FadeCanvas")) as GameObject).GetComponent<FadeEffect>();
            GameObject.DontDestroyOnLoad(single);
            single.ftime = ftime;
            single.keeptime = keeptime;
            // The target is the previously recorded scene, and the current scene is recorded
            // afterwards, so repeated calls alternate between two scenes.
            single.SceneName = LastSceneName;
            LastSceneName = Application.loadedLevelName;
            single.StartFadeChangeScene();
        }
    }

    public static void DoChangeScene(string sceneName = "", float ftime = 0.5f, float keeptime = 0.2f)
    {
        if (single == null)
        {
            single = (Instantiate(Resources.Load("FadeCanvas")) as GameObject).GetComponent<FadeEffect>();
            GameObject.DontDestroyOnLoad(single);
            single.ftime = ftime;
            single.keeptime = keeptime;
            single.SceneName = sceneName;
            LastSceneName = Application.loadedLevelName;
            single.StartFadeChangeScene();
        }
    }
}
