/*
 * Helpers for Unity objects: removing entries from a list that are null or destroyed (Unity's ==
 * treats destroyed objects as null), and destroying a game object immediately.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ExtensityMethodLibrary
{
    public static class ExtensityMethod
    {
        public static void ClearNullItem<T>(ref List<T> list) where T : Object
        {
            list.RemoveAll(item => item == null);
        }

        public static void DestroyObject(this GameObject go)
        {
            Object.DestroyImmediate(go);
        }
    }
}
