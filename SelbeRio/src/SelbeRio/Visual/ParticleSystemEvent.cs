/*
 * Base component for ParticleSystemDone; subclasses raise it through RaiseParticleSystemDone,
 * which skips the call when nobody subscribes.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SelbeRio.Visual
{
    public class ParticleSystemEvent : MonoBehaviour
    {
        public event UnityAction<ParticleSystemEvent> ParticleSystemDone;

        protected void RaiseParticleSystemDone()
        {
            if (ParticleSystemDone != null) ParticleSystemDone(this);
        }
    }
}
