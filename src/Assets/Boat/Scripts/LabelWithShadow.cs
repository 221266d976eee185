/*
 * Fills the inherited textmeshes array with the top label and its shadow when the object wakes.
 */
using Assets.CommonB;
using UnityEngine;

namespace Assets.Boat.Scripts
{
	public class LabelWithShadow : TextMeshSet
	{
		public TextMesh labelTop;
		public TextMesh labelShadow;

		void Awake()
		{
			textmeshes = new[]
                {
                    labelTop,
                    labelShadow
                };
		}
	}
}
