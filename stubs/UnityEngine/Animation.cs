// Stand-in for Unity's Animator and ParticleSystem: no clips or particles, only which state plays and for how
// long (normalizedTime grows one per second since Play) and whether a particle system is still alive.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] private string state;
        [NonSerialized] private float playedAt = Time.time;

        public void Play(string stateName)
        {
            if (stateName == state) return;
            state = stateName;
            playedAt = Time.time;
        }

        // Leaves the recorder's playback mode; the stand-in records nothing, so the current state plays on.
        public void StopPlayback()
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state, Time.time - playedAt);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            this.name = name;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            return name == this.name;
        }
    }

    public class ParticleSystem : Component
    {
        private MinMaxCurve startSizeX = 1f;
        private float duration = 5f;
        [NonSerialized] private float playedAt = Time.time;

        public MainModule main => new MainModule(this);

        public bool IsAlive()
        {
            return Time.time - playedAt < duration;
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve startSizeX
            {
                get { return system.startSizeX; }
                set { system.startSizeX = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }
    }
}
