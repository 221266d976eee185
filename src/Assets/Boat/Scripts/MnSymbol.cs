/*
 * Reports this symbol to its LevelController. When isTaken is set, a collider tagged Player
 * entering its trigger calls Taken; when isTapped is set, a press, not the release, calls Tapped.
 */
using UnityEngine;

namespace Assets.Boat.Scripts {
    public class MnSymbol : MonoBehaviour {

        public string mnemonic;
        public int index;

        public LevelController levelController;

        public bool isTaken;
        public bool isTapped;

        public CollectedSymbol source;

        private void OnTriggerEnter(Collider other) {
            if (!isTaken) return;
            if (other.CompareTag("Player")) {
                levelController.Taken(this);
            }
        }

        private void OnPress(bool pressed)
        {
            if (!isTapped) return;
            if (pressed)
            {
                levelController.Tapped(this);
            }
        }
    }
}
