/*
 * Holds scene name strings as constants; the ingame value is lowercase, unlike the others.
 */
using UnityEngine;
public class SceneKeyName{
    public const string cover="Cover";
    public const string garage = "Garage";
    public const string levelSelect = "LevelSelect";
    public const string ingame = "ingame";
    public const string day = "Day";
    public const string night = "Night";
}
