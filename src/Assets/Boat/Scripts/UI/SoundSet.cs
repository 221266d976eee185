/*
 * Holds audio clips, and rnd returns a uniformly random one, or null when the set is empty.
 */
using UnityEngine;

namespace Assets.Boat.Scripts.UI
{
    public class SoundSet : MonoBehaviour
    {
        public AudioClip[] clips = new AudioClip[0];

        public AudioClip rnd
        {
            get
            {
                if (clips.Length == 0)
                {
                    return null;
                }
                // The upper bound is exclusive, so the index stays within the array.
                int index = Random.Range(0, clips.Length);
                return clips[index];
            }
        }
    }
}
