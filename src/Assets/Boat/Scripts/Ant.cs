/*
 * Holds the data for one ant: its voice clips, with thxVoice returning a random one or null when
 * there are none, and its sinking and rescued objects.
 */
using UnityEngine;
using System;

namespace Assets.Boat.Scripts
{
    public class Ant : MonoBehaviour
    {
        public AudioClip[] voices = new AudioClip[0];
        public AudioClip thxVoice
        {
            get
            {
                if (voices.Length == 0) return null;

                return voices[UnityEngine.Random.Range(0, voices.Length)];
            }
        }

        public GameObject sinking;
        public GameObject rescued;
    }
}
