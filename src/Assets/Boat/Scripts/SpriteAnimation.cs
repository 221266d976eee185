/*
 * Plays a sprite array on the sibling SpriteRenderer at fps frames per second, forward or
 * backward, looping or stopping at the last frame in its direction. Update adds up elapsed time
 * and passes whole frame steps to IncFrameBy. IncFrameBy computes the next index, stops a
 * non-looping run at its end, wraps looping indices and shows the frame through SetFrame. Play and
 * Stop only toggle playing; Stop also clears the time added up so far.
 */
using UnityEngine;

namespace Assets.Boat.Scripts {
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteAnimation : MonoBehaviour {
        public enum Direction {
            Forward, Back
        }

        public bool loop = true;
        public bool autoPlay = true;
        public Direction direction;

        public int fps = 30;

        private int currentFrame;
        private float time;

        public bool playing;

        public Sprite[] sprites;
        private SpriteRenderer spriteRenderer;


        private void Awake() {
            spriteRenderer = GetComponent<SpriteRenderer>();
            if (autoPlay) {
                Play();
            }
        }

        private void IncFrameBy(int inc) {
            int nextFrame;
            switch (direction) {
                case Direction.Forward:
                    nextFrame = currentFrame + inc;
                    if (!loop && nextFrame >= sprites.Length) {
                        // A non-looping run is clamped to the end frame of its direction.
                        nextFrame = sprites.Length - 1;                                               
                    }
                    break;
                case Direction.Back:
                    nextFrame = currentFrame - inc;
                    if (!loop && nextFrame < 0) {
                        nextFrame = 0;
                    }
                    break;
                default:
                    nextFrame = currentFrame;
                    break;
            }

            // Reaching the end frame stops playback, but that frame is still shown below.
            if (!loop) {
                if (direction == Direction.Forward && nextFrame == sprites.Length - 1) {
                    Stop();
                }
                if (direction == Direction.Back && nextFrame == 0) {
                    Stop();
                } 
            }

            if (nextFrame == currentFrame) {
                return;
            }

            // Wraps in both directions: with 4 sprites, frame 1 and a backward step of 3, -2 % 4
            // is -2 in C#, and 4 + -2 gives frame 2.
            if (loop) {
                nextFrame %= sprites.Length;
                if (nextFrame < 0) {
                    nextFrame = sprites.Length + nextFrame;
                }
            }
            
            if (nextFrame != currentFrame) {
                SetFrame(nextFrame);
            }
        }

        public void SetFrame(int spriteIndex) {
            currentFrame = spriteIndex;
            spriteRenderer.sprite = sprites[spriteIndex];
        }

        public void Play() {
            playing = true;
        }

        public void Stop() {
            playing = false;
            time = 0;
        }

        /// <summary>
        /// Moves only the index; the shown sprite changes at the next SetFrame.
        /// </summary>
        public void Reset() {
            switch (direction) {
                case Direction.Forward:
                    currentFrame = 0;
                    break;
                case Direction.Back:
                    currentFrame = sprites.Length - 1;
                    break;
            }
        }

        private void Update() {
            if (!playing) return;
            if (sprites != null && sprites.Length > 0) {
                time += Time.deltaTime;
                // Rounding up means any positive time advances at least one frame and can leave
                // time negative: at fps 30, 0.05 s gives 1.5, so 2 steps and time about -0.0167.
                var countStep = Mathf.CeilToInt(time*fps);
                if (countStep > 0) {
                    time -= (float) countStep/fps;
                    IncFrameBy(countStep);
                }
            }
        }
    }
}
