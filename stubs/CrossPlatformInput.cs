// Stand-in for Unity Standard Assets' CrossPlatformInputManager: the touch controls' axes and
// buttons, set by the host (SetAxis, SetButtonDown, SetButtonUp) and read by the game.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static Dictionary<string, int> downFrames = new Dictionary<string, int>();

        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0;
        }

        public static bool GetButton(string name)
        {
            return downFrames.ContainsKey(name);
        }

        // true in the frame of the press only
        public static bool GetButtonDown(string name)
        {
            int frame;
            return downFrames.TryGetValue(name, out frame) && frame == Time.frameCount;
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void SetButtonDown(string name)
        {
            downFrames[name] = Time.frameCount + 1;
        }

        public static void SetButtonUp(string name)
        {
            downFrames.Remove(name);
        }
    }
}
