using UnityEngine;

namespace SelbeRio.Visual
{
    /// <summary>
    /// Raises ParticleSystemDone and destroys its object once its particles are done.
    /// </summary>
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleSystemCleaner : ParticleSystemEvent
    {
        private void Update()
        {
            if (!GetComponent<ParticleSystem>().IsAlive())
            {
                RaiseParticleSystemDone();
                Destroy(gameObject);
            }
        }
    }
}
