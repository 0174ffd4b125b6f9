using UnityEngine;
using UnityEngine.Events;

namespace EduUtils.Events
{
    /// <summary>
    /// Raises MouseEvent(target, type) from the engine's mouse messages while MouseEventProccessor captures events;
    /// T is the target the listeners receive.
    /// </summary>
    public abstract class MouseEventSystem<T> : MonoBehaviour
    {
        public event UnityAction<T, MouseEventType> MouseEvent;

        protected abstract T Target { get; }

        private void OnMouseDown()
        {
            Raise(MouseEventType.MouseDown);
        }

        private void OnMouseUp()
        {
            Raise(MouseEventType.MouseUp);
        }

        private void OnMouseUpAsButton()
        {
            Raise(MouseEventType.CLICK);
        }

        private void Raise(MouseEventType type)
        {
            if (MouseEvent != null && MouseEventProccessor.Instance.captureEvents) MouseEvent(Target, type);
        }
    }

    public class MouseEventSystem : MouseEventSystem<GameObject>
    {
        protected override GameObject Target => gameObject;
    }
}
