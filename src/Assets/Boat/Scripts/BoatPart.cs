/*
 * Describes one boat part: the slot it fills, the speed and mobility it adds, its menu sprites,
 * the prefab to build and the sound played on install.
 */
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class BoatPart : MonoBehaviour
    {
        public float speed;
        public float mobility;
        public BoatPartType boatPartType;
        public Sprite menuTexture;
        public Sprite menuGlowTexture;
        public GameObject prefab;
        public AudioClip onInstallSound;

        public enum BoatPartType
        {
            Base, Mast, Sail
        }
    }
}
