using UnityEngine;

namespace EduUtils.Events
{
    /// <summary>
    /// MouseEvent with the object's SpriteRenderer as the target.
    /// </summary>
    public class SpriteMouseEvent : MouseEventSystem<SpriteRenderer>
    {
        protected override SpriteRenderer Target => GetComponent<SpriteRenderer>();
    }
}
