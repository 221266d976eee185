/*
 * Common base for localization components: Execute applies a language, while Clear, GetUnits and
 * ReplaceUnitsOnPaths do nothing or return null unless overridden.
 */
using System;
using UnityEngine;

namespace Assets.CommonB
{
    public abstract class LocalizationBehaviour : MonoBehaviour
    {
        public abstract void Execute(string language);
        
        public virtual void Clear()
        {
        }

        public virtual UnityEngine.Object[] GetUnits()
        {
            return null;
        }

        public virtual void ReplaceUnitsOnPaths(string[] paths)
        {
        }
    }
}
