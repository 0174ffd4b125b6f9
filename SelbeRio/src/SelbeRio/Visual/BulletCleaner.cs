using UnityEngine;

namespace SelbeRio.Visual
{
    /// <summary>
    /// Destroys its object maxLifeTime seconds after it starts.
    /// </summary>
    public class BulletCleaner : MonoBehaviour
    {
        public float maxLifeTime;

        private void Start()
        {
            Destroy(gameObject, maxLifeTime);
        }
    }
}
