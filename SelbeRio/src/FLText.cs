/*
 * Sets the string shown by the linked UI Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class FLText : MonoBehaviour
{
    public Text txt;

    public void SetText(string text)
    {
        txt.text = text;
    }

}
