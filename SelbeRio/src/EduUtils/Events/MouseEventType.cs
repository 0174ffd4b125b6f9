/*
 * The kinds of mouse event that MouseEventSystem raises; CLICK comes from OnMouseUpAsButton.
 */
namespace EduUtils.Events
{
    public enum MouseEventType
    {
        MouseDown,
        MouseUp,
        CLICK
    }
}
