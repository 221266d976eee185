/*
 * Assembles a boat from three part slots and runs its play mode. SetPart swaps the model under the
 * bone for that slot and records the BoatPart. RecalculateTTX then sums the base values and the
 * part bonuses into speed and mobility. Play enables the SinOnSpeed child and slides the
 * PointOfView child to the right in a coroutine; Stop undoes both and removes every seated
 * passenger.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Boat.Scripts
{
    public class Boat : MonoBehaviour
    {
        public Transform tBase, tMast, tSail;
        public float speed;
        public float mobility;

        Transform pointOfView;
        float pointOfViewAfterPlay;

        public Transform seatsTransform;

        public Assets.CommonB.UI.FlexibleCamera gameCamera;

        public float baseSpeed = 1, baseMobolity = 1;
        BoatPart[] parts = new BoatPart[3];

        public float timeMovePointOfView = 0.3f;
        public int maxPassenters = 3;

        void Awake()
        {
            // SetPlay and MovePointOfView rely on a direct child named PointOfView being found
            // here.
            pointOfView = transform.FindChild("PointOfView");
        }

        void Start()
        {
            RecalculateTTX();
        }

        public void SetPart(BoatPart boatPart)
        {
            Transform bone;

            switch (boatPart.boatPartType)
            {
                case BoatPart.BoatPartType.Mast:
                    bone = tMast;
                    break;
                case BoatPart.BoatPartType.Sail:
                    bone = tSail;
                    break;
                case BoatPart.BoatPartType.Base:
                default:
                    bone = tBase;
                    break;
            }

            Helper.RemoveChildren(bone);
            GameObject part = Instantiate(boatPart.prefab, bone.position, bone.rotation) as GameObject;
            part.transform.parent = bone;
            // Parenting keeps the world scale, so the local scale is set back to the prefab's own.
            part.transform.localScale = boatPart.prefab.transform.localScale;
            // The enum value is the slot index: Base 0, Mast 1, Sail 2.
            parts[(int)boatPart.boatPartType] = boatPart;
            Sound.PlaySound(boatPart.onInstallSound);
            RecalculateTTX();
        }

        public void RecalculateTTX()
        {
            speed = baseSpeed;
            mobility = baseMobolity;
            // Empty slots are skipped. Example: a base speed of 1 plus parts of 0.5, 1 and 2 gives
            // a speed of 4.5.
            foreach (BoatPart cp in parts)
            {
                if (!cp) continue;
                speed += cp.speed;
                mobility += cp.mobility;
            }

        }

        public void Play()
        {
            SetPlay(true);
        }

        public void Stop()
        {
            SetPlay(false);
        }

        public void AddPassanger(GameObject passanger)
        {
            // A passenger who arrives when all maxPassenters seats are taken is destroyed instead
            // of seated.
            if (seatsTransform.childCount >= maxPassenters)
            {
                Destroy(passanger);
                return;
            }

            passanger.transform.parent = seatsTransform;
            RepositionPassengers();
        }

        void RepositionPassengers()
        {
            int count = seatsTransform.childCount;
            float fixedDx = 60;
            // Centres the row on zero: with three passengers dx starts at -60, giving -60, 0 and
            // 60.
            float dx = -count * fixedDx / 2.0f + fixedDx / 2.0f;
            foreach (Transform child in seatsTransform)
            {
                child.localPosition = new Vector3(dx, 0, 0);
                dx += fixedDx;
            }
        }

        void SetPlay(bool play)
        {
            SinOnSpeed sinOnSpeed = transform.GetComponentInChildren<SinOnSpeed>();
            sinOnSpeed.enabled = play;
            if (play)
            {
                StartCoroutine(MovePointOfView());
            }
            else
            {
                // Halts MovePointOfView if it is still sliding, before the view is put back at the
                // origin.
                StopAllCoroutines();
                pointOfView.localPosition = Vector3.zero;
                Helper.RemoveChildren(seatsTransform);
            }
        }

        IEnumerator MovePointOfView()
        {
            float timeLeft = 0;
            float pointOfViewAfterPlay = this.gameCamera.width - 300;

            while (timeLeft < timeMovePointOfView)
            {
                timeLeft += Time.deltaTime;
                if (timeLeft > timeMovePointOfView)
                {
                    timeLeft = timeMovePointOfView;
                }

                // Slides in a straight line from 0 to the camera width minus 300 over
                // timeMovePointOfView. The clamp above makes the last frame land exactly on the
                // end, for example 724 for a width of 1024.
                float x = timeLeft / timeMovePointOfView * pointOfViewAfterPlay;
                pointOfView.localPosition = new Vector3(x, 0, 0);
                yield return null;
            }
        }
    }
}
