/*
 * Gives static access to one AudioSource. Awake stores this component's source, and PlaySound
 * (volume 0.5) and PlayVoice (1.0) play clips through it, so a Sound must have woken before any
 * call.
 */
using UnityEngine;

namespace Assets.Boat.Scripts {
    public class Sound : MonoBehaviour {
        private static AudioSource _audioSource;

        private void Awake() {
            _audioSource = audio;
        }


        public static void PlaySound(AudioClip audioClip) {
            PlayOneShot(audioClip, 0.5f);
        }

        public static void PlayVoice(AudioClip audioClip) {
            PlayOneShot(audioClip, 1.0f);
        }

        public static void PlayOneShot(AudioClip audioClip, float volumeScale) {
            _audioSource.PlayOneShot(audioClip, volumeScale);
        }
    }
}
