/*
 * Pairs a SoundClip with the AudioSource it plays on and exposes that source's loop, playing state
 * and volume.
 */
using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// One playing of a SoundClip over an AudioSource.
    /// </summary>
    public class AudibleSound
    {
        public readonly SoundClip clip;
        public readonly AudioSource source;

        public AudibleSound(SoundClip clip, AudioSource source)
        {
            this.clip = clip;
            this.source = source;
        }

        public bool loop
        {
            get { return source.loop; }
            set { source.loop = value; }
        }

        public bool isPlaying => source.isPlaying;

        public float ActualVolume
        {
            get { return source.volume; }
            set { source.volume = value; }
        }

        /// <summary>
        /// Play sets the volume to the clip's RelativeVolume and turns looping off, so loop and
        /// ActualVolume have to be set again after each Play.
        /// </summary>
        internal void Play()
        {
            source.clip = clip.clip;
            source.volume = clip.RelativeVolume;
            source.loop = false;
            source.Play();
        }
    }
}
