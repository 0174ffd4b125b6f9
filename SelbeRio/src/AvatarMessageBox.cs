using System;
using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Only one question can be open at a time. Each Show returns an ID, and the answer event echoes
/// that ID back.
/// </summary>
public class AvatarMessageBox : MonoBehaviour
{
    /// <summary>
    /// The text renderer for the message.
    /// </summary>
    public EDUTextRenderer textRenderer;

    /// <summary>
    /// A list of buttons available for display.
    /// </summary>
    public GameObject[] buttons;

    /// <summary>
    /// Request ID
    /// </summary>
    int requestID = -1;

    /// <summary>
    /// List of possible buttons to show in the messagebox.
    /// </summary>
    public enum MessageBoxButton
    {
        /// <summary>
        /// The order must match the buttons array, because values are cast to indices in both
        /// directions: YES is buttons[0], OK is buttons[1] and NO is buttons[2].
        /// </summary>
        YES,
        OK,
        NO
    }

    /// <summary>
    /// Event dispatched when the MessageBox is answered.
    /// </summary>
    public event UnityAction<MessageBoxButton, int> MessageBoxAnswered;

    void Start()
    {
        //register for click handlers for all buttons.
        foreach (GameObject button in buttons)
        {
            button.AddComponent<MouseEventSystem>().MouseEvent += AvatarMessageBox_MouseEvent;
        }
    }

    /// <summary>
    /// Basic click handler to determine which button was pressed and dispatch.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="type"></param>
    void AvatarMessageBox_MouseEvent(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUp)
        {
            // The clicked button's index is cast back to MessageBoxButton, so the array order
            // defines the answer.
            int idx = Array.IndexOf(buttons, target);
            if (MessageBoxAnswered != null)
                MessageBoxAnswered((MessageBoxButton)idx, this.requestID);

            // The box hides itself after any answer, which is what allows the next Show call.
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Show a message using the language from TextProvider.
    /// </summary>
    /// <param name="text">The TextKey (corresponding from the json input) to lookup the text to display</param>
    /// <param name="buttonsToShow">The array of buttons to show.  The resulting int is the buttons index.</param>
    /// <returns>An integer corrsponding to the request ID.</returns>
    public int Show(TextKey text, MessageBoxButton[] buttonsToShow)
    {
        return Show(TextProvider.getInstance().allText[text], buttonsToShow);
    }

    /// <summary>
    /// Show a message box.
    /// </summary>
    /// <param name="text">The text to display on the message box.</param>
    /// <param name="buttonsToShow">The array of buttons to show.  The resulting int is the buttons index.</param>
    /// <returns>An Integer corresponding to the RequestID supplied by Show.</returns>
    public int Show(string text, MessageBoxButton[] buttonsToShow)
    {
        // Calling Show while the box is visible throws. Callers must wait for MessageBoxAnswered
        // first.
        if (this.gameObject.activeSelf)
            throw new Exception("MsgBox is already showing, cannot have 2 active messageboxes");
        this.gameObject.SetActive(true);
        textRenderer.sentence = text;
        textRenderer.reload = true;
        foreach (GameObject button in buttons)
            button.SetActive(false);
        // Duplicate entries are harmless. An empty array shows no buttons, so the player has
        // nothing to click to answer.
        foreach (MessageBoxButton buttonToShow in buttonsToShow)
        {
            buttons[(int)buttonToShow].SetActive(true);
        }

        // IDs start at -1 and are incremented before being returned: the first call returns 0,
        // then 1, 2 and so on. Listeners compare the ID to match an answer to its question.
        this.requestID++;
        return this.requestID;
    }
}
