/*
 * Toggles a symbol between its view and contour objects and reports its scaled size.
 */
using UnityEngine;

namespace Assets.Boat.Scripts
{

	public class GuiCollectSymbol : MonoBehaviour
	{
		public GameObject view;
		public GameObject contour;
		public float width;

		public void ShowView()
		{
			view.SetActive(true);
			contour.SetActive(false);
		}

		public void ShowContour()
		{
			view.SetActive(false);
			contour.SetActive(true);
		}

		public Vector2 size
		{
			get
			{
				// Height uses the doubled renderer bounds of the view, while width uses the width
				// field instead of bounds.
				var symbolSize = view.renderer.bounds.size * 2;
				var localScale = view.transform.localScale;
				return new Vector2(width * localScale.x, symbolSize.y * localScale.y);
			}
		}
	}
}
