namespace EduUtils.Events
{
    /// <summary>
    /// Switches the mouse events on and off for the whole game.
    /// </summary>
    public class MouseEventProccessor
    {
        public static readonly MouseEventProccessor Instance = new MouseEventProccessor();

        public bool captureEvents = true;
        public bool captureMouseMouveEvents;
    }
}
