/*
 * Detects one swipe as a press, at least one drag, then a release. On release it stores the vector
 * from press to release. Swiped reports that vector once and then clears it. SwitchOff hides the
 * detector and drops any pending swipe.
 */
using Assets.CommonB.UI;
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class TrainingSwipe : MonoBehaviour
    {
        private Vector2 startPosition;
        private bool polled;
        private Vector2 swipeDirection;
        private bool dragged;

        public void SwitchOn()
        {
            gameObject.SetActive(true);
            dragged = false;
        }

        public void SwitchOff()
        {
            gameObject.SetActive(false);
            polled = false;
            dragged = false;
        }

        /// <summary>
        /// The Vector2 converts to a Vector3 with z = 0.
        /// </summary>
        public bool Swiped(out Vector3 direction)
        {
            if (polled)
            {
                direction = swipeDirection;
                polled = false;
                return true;
            }
            direction = Vector3.zero;
            return false;
        }

        public void OnPress(bool pressed)
        {
            Vector2 position = GuiHandle.currentTouchData.position;
            if (pressed )
            {
                startPosition = position;
                // Each press starts a new gesture, so an earlier swipe's drag does not count.
                dragged = false;
            }
            // A press and release with no drag in between is not counted as a swipe.
            if (!pressed && dragged)
            {
                swipeDirection = position - startPosition;
                polled = true;
            }
        }

        public void OnDrag(Vector2 delta)
        {
            dragged = true;
        }

        public void Reset()
        {
            polled = false;
        }
    }
}
