/*
 * Scales this object uniformly so that a design of width by height (1024x768 by default) fits the
 * FlexibleCamera's current size. It rescales on every OnChangeSize and raises OnChangeScale
 * afterwards.
 */
using System;
using Assets.CommonB;
using UnityEngine;
using Assets.CommonB.UI;

namespace Assets.Common.OurApps.Planet.Scripts
{
	public class DefinedCameraSize : MonoBehaviour
	{
		public FlexibleCamera flexibleCamera;
		public int width = 1024;
		public int height = 768;

		public event Action OnChangeScale;

		private void Awake()
		{
			this.FindAndSetInNotNull(ref flexibleCamera);
			if (flexibleCamera)
			{
				flexibleCamera.OnChangeSize += UpdateSize;
				UpdateSize();
			}
		}

		private void OnDestroy()
		{
			if (flexibleCamera)
			{
				flexibleCamera.OnChangeSize -= UpdateSize;
			}
		}

		public void UpdateSize()
		{
			if (!flexibleCamera) return;

			var wScale = (float)flexibleCamera.width/width;
			var hScale = (float)flexibleCamera.height/height;
			// The smaller ratio keeps both sides inside: a 2048x768 camera gives ratios of 2 and
			// 1, so the scale is 1.
			var scale = Mathf.Min(wScale, hScale);

			transform.localScale = scale * Vector3.one;

			if (OnChangeScale != null) OnChangeScale();
		}
	}

}
