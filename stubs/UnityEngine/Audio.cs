// Part of the stand-in of Unity 4 (not Unity itself): audio clips and sources; every play writes a log line.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length = 0) { this.name = name; this.length = length; }
        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, mute, playOnAwake = true;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float _time;

        public bool isPlaying => playing;
        public float time { get => _time; set => _time = value; }

        bool Playable(AudioClip c)
        {
            if (c == null) return false;
            if (enabled && gameObject.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        // Play after Pause resumes where it stopped; otherwise it starts from the beginning.
        public void Play()
        {
            if (!Playable(clip)) return;
            if (!paused) _time = 0;
            playing = true; paused = false;
            Debug.Log($"audio: play {clip.name} on {name}");
        }
        // Unity's play on awake: the clip starts whenever the source is turned on.
        internal override void TurnedOn() { if (playOnAwake) Play(); }
        public void Pause() { if (playing) { playing = false; paused = true; } }
        public void Stop() { playing = paused = false; _time = 0; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (Playable(clip)) Debug.Log($"audio: play {clip.name} on {name}");
        }

        internal void Advance(float dt)
        {
            if (!playing || !enabled) return;
            _time += dt;
            if (clip == null || clip.length <= 0 || _time < clip.length) return;
            if (loop) _time %= clip.length; else Stop();
        }
    }
}
