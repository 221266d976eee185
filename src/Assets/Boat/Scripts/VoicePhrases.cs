using System;
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class VoicePhrases : MonoBehaviour
    {
        public Phrase[] phrases;

        /// <summary>
        /// Each value is a list of sound keys separated by spaces.
        /// </summary>
        [Serializable]
        public class Phrase
        {
            public string[] values;
        }
    }
}
