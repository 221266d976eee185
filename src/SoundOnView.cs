/*
 * Keeps the AudioSource enabled only while the renderer is visible to some camera; it starts
 * disabled.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundOnView : MonoBehaviour {
    private void Awake() {
        audio.enabled = false;
    }

    void OnBecameVisible() {
        audio.enabled = true;
    }

    private void OnBecameInvisible() {
        audio.enabled = false;
    }

}
