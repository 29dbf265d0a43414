using UnityEngine;

// The level's goal: the trash in the truck and what has been cleared at the factory.
public class MissionInfo : MonoBehaviour
{
    public float trashmasterCurrentTrashWeightValue = 0;
    public float trashmasterFullCapacityValue = 1000;
    public float trashClearedWeightValue = 0;
    public float trashTargetWeightValue = 0;

    public void Init()
    {
        trashmasterCurrentTrashWeightValue = 0;
        trashClearedWeightValue = 0;
        trashTargetWeightValue = Main.Sington().GetNowLevelData(CarParkGameRule.single.level).TrashExitWeight;
    }

    public bool CheckWin()
    {
        return trashClearedWeightValue >= trashTargetWeightValue;
    }
}
