/*
 * Runs in edit mode too. Execute sets the caption to the sprite carried by the given localization
 * unit, and Clear sets it to null.
 */
using UnityEngine;

namespace Assets.Main.Scripts
{
	[ExecuteInEditMode]
	public class LocalizationLanguage : Assets.CommonB.LocalizationBase<LocalizationLogoUnit> {

		public SpriteRenderer caption;

		public override void Execute(LocalizationLogoUnit unit) {
			caption.sprite = unit.captionDragonfly;
		}

		public override void Clear() {
			caption.sprite = null;
		}
	}

	public class LocalizationLogoUnit: MonoBehaviour {
		public Sprite captionDragonfly;
	}
}
