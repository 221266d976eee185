/*
 * Links a collected symbol to its GUI counterpart and its in-game prefab. rndVoice returns a
 * random clip from voices, or null when there are none.
 */
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class CollectedSymbol : MonoBehaviour
    {
        public GuiCollectSymbol guiCollectSymbol;
        public GameObject gamePrefab;
        public AudioClip[] voices = new AudioClip[0];

        public AudioClip rndVoice
        {
            get
            {
                if (voices.Length == 0) return null;

                return voices[UnityEngine.Random.Range(0, voices.Length)];
            }
        }
    }
}
