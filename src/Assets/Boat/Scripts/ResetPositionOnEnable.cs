/*
 * Each time the object is enabled, it snaps back to its parent's origin by zeroing its local
 * position.
 */
using UnityEngine;

namespace Assets.Boat.Scripts {
	public class ResetPositionOnEnable : MonoBehaviour {
		void OnEnable () {
		    transform.localPosition = Vector3.zero;
		}
	}
}
