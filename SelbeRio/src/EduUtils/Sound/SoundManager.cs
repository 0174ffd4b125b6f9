using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// Plays SoundClips through AudioSources it adds to their target objects; one instance, dropped by reset().
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager instance;
        private readonly List<AudibleSound> sounds = new List<AudibleSound>();

        public GameObject DefaultGameObject => gameObject;

        public static SoundManager getInstance()
        {
            if (instance == null) instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            return instance;
        }

        public static void reset()
        {
            if (instance != null) Destroy(instance.gameObject);
            instance = null;
        }

        public SoundClip addSound(AudioClip clip, string group)
        {
            return new SoundClip(this, clip, group);
        }

        /// <summary>
        /// Plays clip on target. override_prop restarts the clip's sound already there even while it plays; otherwise
        /// a free source is reused or a new one added, so a playing sound runs on.
        /// </summary>
        public AudibleSound Play(SoundClip clip, GameObject target, bool override_prop)
        {
            AudibleSound sound = sounds.Find(s => s.clip == clip && s.source.gameObject == target && (override_prop || !s.isPlaying));
            if (sound == null)
            {
                sound = new AudibleSound(clip, target.AddComponent<AudioSource>());
                sounds.Add(sound);
            }
            sound.Play();
            return sound;
        }

        public bool IsPlaying(SoundClip clip)
        {
            return sounds.Exists(s => s.clip == clip && s.isPlaying);
        }
    }
}
