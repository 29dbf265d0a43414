using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's world, fresh for each test.
public static class World
{
    public static void Fresh()
    {
        GameHost.Setup();
        UserData user = Main.Sington().GetUserData();
        user.nowlevel = 1;
        user.money = 0;
        ModeInfo.GetSington().isFreeMode = false;
        for (int level = 1; level <= 20; level++)
        {
            Main.Sington().GetNowLevelData(level).nowStars = 0;
            Main.Sington().GetNowLevelData(level).isunlcok = level == 1;
        }
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        CrossPlatformInputManager.SetAxis("Horizontal", 0);
        CrossPlatformInputManager.SetButtonUp("Jump");
    }

    public static CarParkGameRule Play(int level, bool free = false)
    {
        Fresh();
        return GameHost.Play(level, free);
    }

    // frames until the condition holds (false if it never does in that time)
    public static bool RunUntil(Func<bool> condition, float seconds = 30)
    {
        // Seconds are rounded to whole frames; for example, with a frame time of 0.02, 1.1 s gives
        // 55 frames.
        for (int frame = (int)(seconds / Engine.frameTime + 0.5f); frame > 0; frame--)
        {
            if (condition())
            {
                return true;
            }
            Engine.Step();
        }
        // One last check, so a condition that becomes true on the final step still counts.
        return condition();
    }

    // the player drives as the example does, until the condition holds
    public static bool PlayUntil(CarParkGameRule rule, Func<bool> condition, float seconds = 60)
    {
        return RunUntil(() =>
        {
            // The player's input is applied before each check.
            GameHost.PlayerStep(rule);
            return condition();
        }, seconds);
    }
}
