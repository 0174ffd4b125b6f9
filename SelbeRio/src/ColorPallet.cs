using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Picking a swatch does not close the palette, so ColorSelected can fire many times. The palette
/// closes only through the back button, which destroys the whole object.
/// </summary>
public class ColorPallet : MonoBehaviour
{
    /// <summary>
    /// List of possible colors that can be chosen.
    /// </summary>
    public SpriteRenderer[] colors;

    /// <summary>
    /// Back button to allow for exit of the color selection.
    /// </summary>
    public GameObject backButton;

    /// <summary>
    /// Prevents the dialog from being closed multiple times if double-clicked.  This could lead to a crash.
    /// </summary>
    bool canClose = true;


    /// <summary>
    /// Event dispatched when a new color is selected.
    /// </summary>
    public event UnityAction<Color> ColorSelected;
    /// <summary>
    /// Event dispatched when the color picker is closed.
    /// </summary>
    public event UnityAction ColorPickerClosed;

    /// <summary>
    /// Click components are added here at runtime and never removed. They go away together with the
    /// palette when it is destroyed.
    /// </summary>
    void Start()
    {
        //Loop thru each color sprite and wire up a click event
        foreach (SpriteRenderer swatch in colors)
        {
            // The colour that gets reported is the swatch's SpriteRenderer tint. Retinting a
            // swatch in the scene changes the dye it offers.
            swatch.gameObject.AddComponent<SpriteMouseEvent>().MouseEvent += doColorClick;
        }

        //wire up the back button.
        backButton.AddComponent<MouseEventSystem>().MouseEvent += doBackButtonClick;
    }

    /// <summary>
    /// Perform cleanup for cancelling a color selection.
    /// </summary>
    /// <param name="target">The back button which was clicked</param>
    /// <param name="type">The event that occured (down, up, exit)</param>
    void doBackButtonClick(GameObject target, MouseEventType type)
    {
        //Only handle mouse up events.
        if (type == MouseEventType.MouseUp && canClose)
        {
            //Prevent a double-click event.
            canClose = false;

            //Tell the rest of the system that we've finished.
            if (ColorPickerClosed != null)
                ColorPickerClosed();

            //Destroy ourselves since we aren't needed anymore.
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Called when a dye has been selected by the user.
    /// </summary>
    /// <param name="target">The dye that was chosen.</param>
    /// <param name="type">The event that occured (down, exit, up)</param>
    void doColorClick(SpriteRenderer target, MouseEventType type)
    {
        //Only care about mouse up events.
        if (type == MouseEventType.MouseUp)
        {
            //Notify anyone listening we selected something - we let them decide what to do with the information.
            if (ColorSelected != null)
                ColorSelected(target.color);
        }
    }

}
