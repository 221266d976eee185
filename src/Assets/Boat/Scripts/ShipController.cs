/*
 * Turns mouse swipes into boat velocity and counts forward swipes. Update records where the button
 * went down and, on release, converts both screen points to world space and passes the difference
 * to Kick. Kick classifies it as a forward push or a sideways steer and scales it by the boat's
 * speed or mobility before AddVelocity applies it. Update also snaps slow velocities to zero and
 * plays a stop sound once per stop. Pause stores the velocity and makes the rigidbody kinematic,
 * Resume restores it, and Reset makes it zero.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Boat.Scripts {
    public class ShipController : MonoBehaviour {
        /// <summary>
        /// Number of forward swipes set by ResetSwipes.
        /// </summary>
        public int swipeCount = 5;
        /// <summary>
        /// Speeds below this are snapped to zero every frame and count as standing still.
        /// </summary>
        public float minVelocity = 60f;
        public float maxVelocityByX = 1000f;
        public int swipeLeft;

        public LabelWithShadow labelSwipeCount;

        public AudioClip soundOnStop;

        private Ray ray;
        private RaycastHit hit;
        public Boat boat;
        private Vector3 initPos;
        private Vector3 forceKick;
        private new Rigidbody rigidbody;
        private bool touchCaptured;
        private bool stopped;
        private Vector3 savedVelocity;
        private bool paused;

        public bool restrictSwipes;
        public bool grubInput;


        private void Awake() {
            rigidbody = boat.rigidbody;
            grubInput = true;
        }

        private void Start() {
            // The rigidbody may fall asleep below this speed.
            rigidbody.sleepVelocity = 20;
            if (!restrictSwipes) {
                // The counter label is hidden when swipes are unlimited.
                labelSwipeCount.gameObject.SetActive(false);
            }
        }

        private void OnEnable() {
            touchCaptured = false;
            // Starting as stopped means no stop sound plays before the boat has first moved.
            stopped = true;
        }

        private void Update() {
            if (paused) return;

            if (grubInput) {
                if (Input.GetMouseButtonDown(0)) {
                    initPos = Input.mousePosition;
                    touchCaptured = true;
                }

                if (Input.GetMouseButtonUp(0)) {
                    if (touchCaptured) {
                        var initWPos = Camera.main.ScreenToWorldPoint(initPos);
                        var wPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                        forceKick = wPos - initWPos;
                        Kick(forceKick);
                    }
                }
            }
            // With the default 60, a speed of 59 becomes zero at once.
            if (rigidbody.velocity.magnitude < minVelocity) {
                rigidbody.velocity = Vector3.zero;
            }

            if (rigidbody.velocity.magnitude == 0) {
                // Only the change from moving to still plays the sound, so it sounds once per
                // stop.
                if (!stopped) {
                    stopped = true;
                    PlayStopSound();
                }
            } else {
                if (stopped) {
                    stopped = false;
                }
            }
        }

        public void Kick(Vector3 forceKick) {
            // Swipes shorter than 10 world units are ignored.
            if (forceKick.magnitude < 10f) return;

            // Backward components are dropped, so a swipe never pushes the boat back.
            if (forceKick.x < 0) {
                forceKick.x = 0;
            }

            // A swipe is forward when x exceeds twice |y|: (30, 10) is forward, while (30, 20) is
            // a steer that zeroes x and scales y by mobility. Forward pushes are refused once
            // swipeLeft reaches 0.
            if (forceKick.x > Mathf.Abs(2 * forceKick.y)) {
                if (swipeLeft <= 0) {
                    return;
                }
                forceKick.x *= boat.speed;
            } else {
                forceKick.x = 0;
                forceKick.y *= boat.mobility;
            }

            AddVelocity(forceKick);
        }

        public void AddVelocity(Vector3 dv) {
            var velocity = rigidbody.velocity;
            velocity += dv;
            // Only forward speed is capped; sideways speed is not.
            if (velocity.x > maxVelocityByX) velocity.x = maxVelocityByX;
            rigidbody.velocity = velocity;

            // The same forward test as Kick decides whether this change uses up a swipe.
            if (dv.x > Mathf.Abs(2 * dv.y)) {
                DecreaseSwipeCount();
            }


            if (Mathf.Abs(velocity.y) > velocity.x) {
                PlayManueverSound();
            }
        }

        private void PlayStopSound() {
            Sound.PlaySound(soundOnStop);
        }

        private void PlayManueverSound() {
        }

        public bool IsStay() {
            // Only horizontal speed is checked, so a boat drifting sideways still counts as
            // staying.
            return Mathf.Abs(boat.rigidbody.velocity.x) < minVelocity;
        }

        public void ResetSwipes() {
            SetSwipeLeft(swipeCount);
        }

        private void SetSwipeLeft(int count) {
            swipeLeft = count;
            labelSwipeCount.text = count + string.Empty;
        }

        public void DecreaseSwipeCount() {
            // Counting happens only when swipes are restricted; otherwise swipeLeft is not
            // decreased.
            if (!restrictSwipes) return;
            if (swipeCount > 0) {
                SetSwipeLeft(swipeLeft - 1);
            }
        }


        public void Resume() {
            paused = false;
            boat.rigidbody.isKinematic = false;
            // Restores the velocity saved by Pause, or zero after Reset.
            boat.rigidbody.velocity = savedVelocity;
        }

        public void Pause() {
            paused = true;
            // Velocity is captured before the body turns kinematic.
            savedVelocity = boat.rigidbody.velocity;
            boat.rigidbody.isKinematic = true;
        }

        public void Reset() {
            // Clearing the saved velocity first makes the Resume below leave the boat at rest.
            savedVelocity = Vector3.zero;
            touchCaptured = false;

            Resume();
        }
    }
}
