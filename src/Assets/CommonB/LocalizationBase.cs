/*
 * Picks a language-specific asset of type UNIT and hands it to the subclass. Execute(language)
 * takes the first entry whose path in pathToUnits, or whose object name in units, ends with the
 * language, ignoring case. It applies that entry through the abstract Execute(UNIT), then unloads
 * unused resources and forces a garbage collection.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.CommonB
{
    [ExecuteInEditMode]
    public abstract class LocalizationBase<UNIT> : LocalizationBehaviour where UNIT : UnityEngine.Object
    {
        public UnityEngine.Object[] units;
        public string[] pathToUnits;

        public abstract void Execute(UNIT unit);

        public override void Execute(string language)
        {
            UNIT newUnit = this.GetUnit(language);
            // Skipped when no unit's name or path ends with the language, or when units is null.
            if (newUnit != null)
            {
                this.Execute(newUnit);
            }

            // Runs whether or not a unit matched.
            this.MemoryClear();
        }

        private void MemoryClear()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        private UNIT GetUnit(string lang)
        {
            // Once paths are set, they take priority over units; a path ending in 'EN' matches
            // 'en'.
            if (this.pathToUnits != null && this.pathToUnits.Length > 0)
            {
                string resourceName =
                    this.pathToUnits.Where(path => path.EndsWith(lang, StringComparison.OrdinalIgnoreCase))
                        .FirstOrDefault();
                return Resources.Load<UNIT>(resourceName);
            }
            else
            {
                if (this.units == null)
                {
                    return null;
                }
                else
                {
                    // An object named 'Logo_de' is chosen for language 'de'.
                    return
                        (UNIT)
                            this.units.Where(
                                unit => unit.name.EndsWith(lang, StringComparison.OrdinalIgnoreCase))
                                .FirstOrDefault();
                }
            }
        }

        public override UnityEngine.Object[] GetUnits()
        {
            return this.units;
        }

        public override void ReplaceUnitsOnPaths(string[] paths)
        {
            // Clearing units makes GetUnit use the path lookup from then on.
            this.units = null;
            this.pathToUnits = paths;
        }
    }
}
