/*
 * Holds a sprite that LocalizationLanguage.Execute copies onto its renderer.
 */
using UnityEngine;

namespace Assets.Boat.Scripts.Localization
{
	public class BoatLocalizationUnit : MonoBehaviour
	{
		public Sprite c1;
	}
}
