// Stand-in for Unity's audio: clips carry only their length, and an AudioSource plays silently for that long.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        [NonSerialized] private bool playing;
        [NonSerialized] private float playedAt;

        public bool isPlaying => playing && clip && (loop || Time.time - playedAt < clip.length);

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }
    }
}
