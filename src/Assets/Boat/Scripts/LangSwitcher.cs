/*
 * Cycles the stored language preference on tap, runs the localization for it and shows the
 * matching sprite. Without a localization reference, the object destroys itself.
 */
using Assets.CommonB;
using UnityEngine;

namespace Assets.Boat.Scripts
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class LangSwitcher : MonoBehaviour
	{
		public string[] langs;
		public Sprite[] sprites;
		public LocalizationBehaviour localization;
		public bool applyOnAwake;
		
		void Awake()
		{
			if (!localization)
			{
				Destroy(gameObject);
				return;
			}

			if (applyOnAwake)
				Apply();
		}

		void OnTap()
		{
			var langIndex = getLangIndex(getCurrentLang());
			// Wraps to the first language after the last, so with three languages index 2 becomes
			// 0.
			langIndex = (langIndex + 1) % langs.Length;

			var selectedLang = langs[langIndex];
			Prefs.Current.SetString("lang", selectedLang);
			Prefs.Current.Save();

			Apply();
		}

		public void Apply()
		{
			var lang = getCurrentLang();
			localization.Execute(lang);
			UpdateIcon();
		}

		int getLangIndex(string lang)
		{
			for (var i = 0; i < langs.Length; i++)
				if (langs[i] == lang)
					return i;

			// An unknown language falls back to index 0.
			return 0;
		}

		string getCurrentLang()
		{
			// When no language is stored, "ru" is used.
			return Prefs.Current.GetString("lang", "ru");
		}

		public void UpdateIcon()
		{
			GetComponent<SpriteRenderer>().sprite = sprites[getLangIndex(getCurrentLang())];
		}
	}
}
