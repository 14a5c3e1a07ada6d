// Stand-in for Unity's AudioSource and AudioClip: no sound; a source counts as playing from Play until its clip's
// length has passed in game time, unless it loops.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;

        [NonSerialized] private bool _playing;
        [NonSerialized] private float _startTime;

        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Time.time - _startTime < clip.length); }
        }

        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
        }

        public void Stop() { _playing = false; }
    }
}
