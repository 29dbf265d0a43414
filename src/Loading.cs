/*
 * Scene changes pass through the loading scene. The target name is stored in the static nextScene,
 * the loading scene is loaded, and its Start then loads the target.
 */
using UnityEngine;

// The loading scene: it loads the scene that was asked for.
public class Loading : MonoBehaviour
{
    public static string nextScene = SceneKeyName.cover;

    void Start()
    {
        Application.LoadLevel(nextScene);
    }

    public static void LoadScene(string scene, string loadingScene)
    {
        nextScene = scene;
        Application.LoadLevel(loadingScene);
    }

    public static void LoadGameLevel()
    {
        // Day or night is decided by the current level's TrashcanCreator.
        bool isDay = TrashcanCreator.LoadLevelTrashcanCreator(Main.Sington().GetUserData().nowlevel).GetIsDayTime();
        LoadScene(isDay ? SceneKeyName.day : SceneKeyName.night, "Loading");
    }
}
