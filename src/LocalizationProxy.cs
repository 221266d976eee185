/*
 * Passes a language to every LocalizationBehaviour on its direct children, in child order;
 * grandchildren are reached only through a child that is itself a proxy.
 */
using UnityEngine;
using Assets.CommonB;

[ExecuteInEditMode]
public class LocalizationProxy : LocalizationBehaviour
{
    public override void Execute(string lang)
    {
        foreach (Transform label in this.transform)
        {
            LocalizationBehaviour[] locScripts = label.GetComponents<LocalizationBehaviour>();
            foreach (LocalizationBehaviour locScript in locScripts)
            {
                locScript.Execute(lang);
            }
        }
    }
}
