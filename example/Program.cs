// Starts the game: `dotnet run --project example [level|free]` plays a level (1 by default) to its
// end, or endless mode until one mission is paid, and prints what happened.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // The argument "free" selects endless mode at level 1. Any other first argument is read by
        // int.Parse, which throws if it is not a number. With no argument, level 1 is played.
        bool free = args.Length > 0 && args[0] == "free";
        int level = !free && args.Length > 0 ? int.Parse(args[0]) : 1;
        GameHost.Setup();
        UserData user = global::Main.Sington().GetUserData();
        // The starting money is kept so endless mode can stop once 1500 has been earned.
        int startMoney = user.money;
        CarParkGameRule rule = GameHost.Play(level, free);
        int collected = 0;
        // Runs at most 30000 frames and stops early once the win or fail panel is active. In each
        // frame the player moves first, then the engine steps.
        for (int frame = 0; frame < 30000 && !rule.uiCtrl.winPanel.activeSelf && !rule.uiCtrl.failPanel.activeSelf; frame++)
        {
            Component reached = GameHost.PlayerStep(rule);
            if (reached is TrashcanConnectInfo)
            {
                collected++;
            }
            Engine.Step();
            // Stops after a gain of at least 1500: for example, starting at 200, it stops once
            // money reaches 1700. A short run follows before rule.level is printed.
            if (free && user.money >= startMoney + 1500)
            {
                Engine.Run(0.1f);
                Console.WriteLine("Endless mode: mission complete, +1500 (money " + user.money + "), next random level: " + rule.level);
                return;
            }
        }
        // Three more units of engine run let the end of the level play out before the results are
        // read.
        Engine.Run(3);
        GameDataEditor.GDELevelDataData data = global::Main.Sington().GetNowLevelData(level);
        Console.WriteLine(rule.hasWin ? "Level " + level + " won" : "Level " + level + " lost: " + rule.uiCtrl.infoText.text);
        Console.WriteLine("trashcans collected: " + collected + ", weight cleared: " + rule.levelMissionInfo.trashClearedWeightValue + " of " + data.TrashExitWeight);
        Console.WriteLine("time left: " + rule.uiCtrl.GetTimeString(rule.time) + ", stars: " + data.nowStars + ", money: " + user.money);
        // GetNowLevelData returns null past the last level, and that case is printed as not
        // unlocked.
        GameDataEditor.GDELevelDataData next = global::Main.Sington().GetNowLevelData(level + 1);
        Console.WriteLine("next level unlocked: " + (next != null && next.isunlcok));
    }
}
