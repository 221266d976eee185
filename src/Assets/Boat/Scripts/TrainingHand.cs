/*
 * Animates a tutorial hand in its parent's local space. It moves to a start point, grows a tap
 * marker, drags to an end point with an optional trail, shrinks the marker, returns to the origin,
 * waits a second and repeats until stopped. Each timed step makes no progress while paused. TapOn
 * runs the same loop in place and follows a target each frame, stopping itself once the target is
 * destroyed.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class TrainingHand : MonoBehaviour
    {
        public GameObject tap;
        public GameObject trail;
        private bool paused;
        private float speed = 800f;
        private float tapMinScale = 0.5f;
        private float tapScaleTime = 0.5f;

        public void Play(Vector3 fromPos, Vector3 toPos)
        {
            Play(fromPos, toPos, true);
        }

        public void Play(Vector3 fromPos, Vector3 toPos, bool withTrail)
        {
            // Stop leaves the hand paused, so Resume must follow it before the new loop can
            // advance.
            Stop();
            Resume();
            gameObject.SetActive(true);
            trail.SetActive(false);
            tap.SetActive(false);
            StartCoroutine(Begin(fromPos, toPos, withTrail));
            StartCoroutine(TrailFixer());
        }

        /// <summary>
        /// Tap sets the trail time to 0 so old points are cleared. The frame after that is seen,
        /// this restores the time to 5 so the new trail lasts.
        /// </summary>
        private IEnumerator TrailFixer()
        {
            TrailRenderer trailRenderer = trail.GetComponent<TrailRenderer>();
            bool restorePending = false;
            while (true)
            {
                if (restorePending)
                {
                    trailRenderer.time = 5;
                    restorePending = false;
                }
                if (trail.activeSelf && trailRenderer.time == 0)
                {
                    restorePending = true;
                }
                yield return null;
            }
        }

        private System.Collections.IEnumerator Begin(Vector3 fromPos, Vector3 toPos, bool withTrail)
        {
            while (true)
            {
                yield return StartCoroutine(MoveAt(fromPos));
                yield return StartCoroutine(Tap(withTrail));
                yield return StartCoroutine(MoveAt(toPos));
                yield return StartCoroutine(UnTap());
                yield return StartCoroutine(MoveAt(Vector3.zero));
                yield return new WaitForSeconds(1f);
            }
        }

        public void Stop()
        {
            Pause();
            // This also ends TrailFixer and any Spy started by TapOn.
            StopAllCoroutines();
            gameObject.SetActive(false);
        }

        private System.Collections.IEnumerator UnTap()
        {
            float time = 0f;
            while (time < tapScaleTime)
            {
                if (!paused)
                {
                    time += Time.deltaTime;
                    float r = time < tapScaleTime ? time / tapScaleTime : 1f;
                    // Shrinks from 1 to tapMinScale. After 0.25 s, r = 0.5 and s = 1 − 0.5·0.5 =
                    // 0.75.
                    float s = 1f - (1f - tapMinScale) * r;
                    tap.transform.localScale = new Vector3(s, s, s);
                }
                yield return null;
            }
            tap.SetActive(false);
            trail.SetActive(false);
        }

        private IEnumerator Tap(bool withTrail)
        {
            tap.SetActive(true);
            float time = 0f;
            while (time < tapScaleTime)
            {
                if (!paused)
                {
                    time += Time.deltaTime;
                    float r = time < tapScaleTime ? time / tapScaleTime : 1f;
                    // Grows from tapMinScale to 1. After 0.25 s, s = 0.5 + 0.5·0.5 = 0.75.
                    float s = tapMinScale + (1f - tapMinScale) * r;
                    tap.transform.localScale = new Vector3(s, s, s);
                }
                yield return null;
            }
            trail.GetComponent<TrailRenderer>().time = 0;
            trail.SetActive(withTrail);
        }

        private IEnumerator MoveAt(Vector3 position)
        {
            Vector3 delta = position - transform.localPosition;
            float distance = delta.magnitude;
            Vector3 dir = delta.normalized;
            // At 800 units per second, a 400-unit move takes 0.5 s.
            float timeleft = distance / speed;
            while (timeleft > 0)
            {
                if (!paused)
                {
                    timeleft -= Time.deltaTime;
                    // The frame that would go past the end is skipped, so the hand stops up to one
                    // frame's step short instead of overshooting.
                    if (timeleft >= 0)
                    {
                        transform.localPosition += dir * Time.deltaTime * speed;
                    }
                }
                yield return null;
            }
        }

        public void TapOn(Vector3 pos, Transform target)
        {
            Play(pos, pos, false);
            // While the target exists, Spy moves the hand onto it each unpaused frame, overriding
            // the positions Begin sets.
            StartCoroutine(Spy(target.position, target));
        }

        private IEnumerator Spy(Vector3 targetInitPos, Transform target)
        {
            while (target)
            {
                if (!paused)
                {
                    transform.position = target.position;
                }
                yield return null;
            }
            // Hides the hand once the target is gone.
            Stop();
        }

		public void Pause ()
		{
            paused = true;
		}

		public void Resume ()
		{
            paused = false;
		}
    }
}
