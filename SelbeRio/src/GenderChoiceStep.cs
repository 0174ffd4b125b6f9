using System;
using UnityEngine;
using EduUtils.Events;
using UnityEngine.Events;

/// <summary>
/// Sends a GENDER change whose string value is "male" or "female". No other state is kept.
/// </summary>
public class GenderChoiceStep : CharacterCreatorStep
{
    /// <summary>
    /// List of buttons to choose from - each button is a gender.
    /// </summary>
    public GameObject[] genderChoiceButtons;

    void Start()
    {
        //Wire each genderchoice button up to a handler.
        foreach(GameObject button in genderChoiceButtons)
        {
            // The position in genderChoiceButtons decides the gender, so the array order matters.
            button.AddComponent<MouseEventSystem>().MouseEvent += GenderClick;
        }
    }

    /// <summary>
    /// Handler to handle when the user clicks [button] and selects a gender.
    /// </summary>
    /// <param name="target">The button which was clicked.</param>
    /// <param name="type">The type of event to handle.</param>
    void GenderClick(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.MouseUp)
        {
            //Really only one more canned gender option.. male/female.
            int idx = Array.IndexOf(genderChoiceButtons, target);
            PropValue pv = new PropValue();
            // Index 0 is "male". Every other index is "female", including -1 when the target is
            // not in the array.
            pv.SetValue(idx == 0 ? "male" : "female");
            dispatchChangeEvent(PropType.GENDER, pv);
        }
    }

    public override void CleanUp()
    {
        //nothing to do
    }
}
