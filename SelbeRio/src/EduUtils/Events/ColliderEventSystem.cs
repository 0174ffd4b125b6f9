using UnityEngine;
using UnityEngine.Events;

namespace EduUtils.Events
{
    /// <summary>
    /// Raises TriggerEntered(this, other) when a collider enters one of its object's triggers.
    /// </summary>
    public class ColliderEventSystem : MonoBehaviour
    {
        public event UnityAction<ColliderEventSystem, Collider2D> TriggerEntered;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (TriggerEntered != null) TriggerEntered(this, other);
        }
    }
}
