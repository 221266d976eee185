using System;
using UnityEngine;

namespace Assets.CommonB
{
    public static class Extensions
    {
        /// <summary>
        /// Fills an empty field with the first active object of its type in the scene.
        /// </summary>
        public static void FindAndSetInNotNull<T>(this MonoBehaviour self, ref T field) where T : UnityEngine.Object
        {
            if (!field)
            {
                field = UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
            }
        }

        public static void DestroyChildrenImmediate(this Transform t)
        {
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.DestroyImmediate(t.GetChild(i).gameObject);
            }
        }
    }
}
