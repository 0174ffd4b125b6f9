using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>
    /// An AudioClip registered with a SoundManager under a group, played at RelativeVolume.
    /// </summary>
    public class SoundClip
    {
        public readonly SoundManager manager;
        public readonly AudioClip clip;
        public readonly string group;
        public float RelativeVolume = 1f;

        public SoundClip(SoundManager manager, AudioClip clip, string group)
        {
            this.manager = manager;
            this.clip = clip;
            this.group = group;
        }

        public AudibleSound Play()
        {
            return manager.Play(this, manager.DefaultGameObject, true);
        }
    }
}
