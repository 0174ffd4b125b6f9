using System;
using CharacterCreator2D;
using UnityEngine;
using EduUtils.Events;
using UnityEngine.Events;

/// <summary>
/// pickers, buttons and categories are parallel arrays. buttons[i] opens pickers[i], and pickers[i]
/// edits categories[i], so all three must have the same length and order.
/// </summary>
public class HeadCustomizerStep : CharacterCreatorStep
{
    /// <summary>
    /// List of part pickers.
    /// </summary>
    public PartPicker[] pickers;

    /// <summary>
    /// Its alpha doubles as the enabled flag. Update dims it and doPartCatClick reads it, and its
    /// GameObject must also appear in buttons.
    /// </summary>
    public SpriteRenderer facialHairButton;

    /// <summary>
    /// Main buttons which show the category selection (eg: facial hair, hair, tattoo, etc).
    /// </summary>
    public GameObject mainButtonsHolder;

    /// <summary>
    /// List of (main) buttons.
    /// </summary>
    public GameObject[] buttons;

    /// <summary>
    /// Category of the (main) buttons.
    /// </summary>
    public PartCategory[] categories;

    /// <summary>
    /// List of all part packs for the step.
    /// </summary>
    public PartList allParts;

    void Start()
    {
        //Wire up the click handlers for all of the (main) part buttons.
        foreach (GameObject button in buttons)
        {
            button.AddComponent<MouseEventSystem>().MouseEvent += doPartCatClick;
        }

        //Loop thru all PartPickers.
        for (int x = 0; x < pickers.Length; x++)
        {
            //wire up events per picker (done, selection change, color change)
            PartPicker picker = pickers[x];
            picker.PartPickerDone += pickerDone;
            picker.PartSelected += partSelected;
            picker.ColorSelected += Picker_ColorSelected;

            //Default setup the current settings based on the character creator.
            var pack = getPack(categories[x]);
            // The cast to SlotCategory relies on PartCategory and SlotCategory sharing numbers.
            var match = CharacterCreatorManager.getInstance().character.GetAssignedPart((SlotCategory)categories[x]);
            if (match != null)
            {
                //if it's not null then set the pickers values.
                var partIndex = getPartIndex(match, pack);
                // If the assigned part's name is not in the pack, the picker keeps its own default
                // selection.
                if (partIndex != -1)
                {
                    picker.doSelect(partIndex);
                    // Every colour button gets the slot's color1, so a multi-colour part shows one
                    // colour on all of its buttons.
                    for (int k = 0; k < picker.colorButtons.Length; k++)
                    {
                        //Also set all proper colors for the part.
                        picker.colorButtons[k].color = CharacterCreatorManager.getInstance().character.slots.GetSlot((SlotCategory)categories[x]).color1;
                    }
                }
            }
            else if (match == null && categories[x] == PartCategory.FacialHair)
            {
                //for facial hair, null is a valid option - so treat it appropriately.
                picker.doSelect(-1);
            }
        }
    }

    /// <summary>
    /// Convenience method to obtain the index of a part in a pack.
    /// </summary>
    /// <param name="currrent"></param>
    /// <param name="pack"></param>
    /// <returns></returns>
    int getPartIndex(Part currrent, PartPack pack)
    {
        //Loop thru all parts in pack - find a match then return that index
        if (currrent != null)
        {
            // Parts are matched by name, and the first part with that name wins.
            for (int i = 0; i < pack.parts.Count; i++)
            {
                if (currrent.name == pack.parts[i].name)
                {
                    return i;
                }
            }
        }
        //if it isn't found simply return -1
        return -1;
    }

    /// <summary>
    /// Event triggered when a color is selected from a color picker.
    /// </summary>
    /// <param name="target"></param>
    void Picker_ColorSelected(PartPicker target)
    {
        PropValue pv = new PropValue();
        // A colour-only change carries "CURRENT" in the string value. partSelected sends a part
        // name or "NONE" instead.
        pv.SetValue("CURRENT");
        if (target.colorButtons != null)
        {
            // Lengths other than 1-3 leave all three colours at default, which is transparent
            // black. partSelected falls back to white in that case.
            switch (target.colorButtons.Length)
            {
                case 1:
                    {
                        pv.color1 = target.colorButtons[0].color;
                        break;
                    }
                case 2:
                    {
                        pv.color1 = target.colorButtons[0].color;
                        pv.color2 = target.colorButtons[1].color;
                        break;
                    }
                case 3:
                    {
                        pv.color1 = target.colorButtons[0].color;
                        pv.color2 = target.colorButtons[1].color;
                        pv.color3 = target.colorButtons[2].color;
                        break;
                    }
            }
        }
        // The picker's position picks its category, which is then cast to PropType by number.
        dispatchChangeEvent((PropType)categories[Array.IndexOf(pickers, target)], pv);
    }


    /// <summary>
    /// This runs every frame, so the dimming follows a body type change made elsewhere without
    /// needing an event.
    /// </summary>
    void Update()
    {
        //Female characters cannot use the facial hair selection.  This might change in the future so we need to control it by female/male.
        if (CharacterCreatorManager.getInstance().character.bodyType == BodyType.Female)
        {
            // An alpha of 0.3 is what doPartCatClick treats as disabled. Any alpha other than 1
            // blocks the click.
            facialHairButton.color = new Color(1f, 1f, 1f, .3f);
        }
        else
        {
            facialHairButton.color = Color.white;
        }
    }

    /// <summary>
    /// Event even dispatched when a new part is selected.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="partIndex"></param>
    void partSelected(PartPicker target, int partIndex)
    {
        //Find the matching pack
        var pack = getPack(categories[Array.IndexOf(pickers, target)]);
        //Create a new prop class
        var val = new PropValue();
        // -1 means no part is chosen, which facial hair allows. It is sent as "NONE".
        if (partIndex != -1)
        {
            val.SetValue(pack.parts[partIndex].name);
        }
        else
        {
            val.SetValue("NONE");
        }

        //Assign the color associated with the picker
        if (target.colorButtons != null)
        {
            switch (target.colorButtons.Length)
            {
                case 1:
                    {
                        val.color1 = target.colorButtons[0].color;
                        break;
                    }
                case 2:
                    {
                        val.color1 = target.colorButtons[0].color;
                        val.color2 = target.colorButtons[1].color;
                        break;
                    }
                case 3:
                    {
                        val.color1 = target.colorButtons[0].color;
                        val.color2 = target.colorButtons[1].color;
                        val.color3 = target.colorButtons[2].color;
                        break;
                    }
                // Zero buttons or more than three give white. A null array gives black instead.
                default:
                    {
                        val.color1 = Color.white;
                        break;
                    }
            }
        }
        else
        {
            //if we have no colors (just in case) black is our default.
            val.color1 = Color.black;
        }
        //notify listeners of an event
        dispatchChangeEvent((PropType)categories[Array.IndexOf(pickers, target)], val);
    }

    /// <summary>
    /// Called when the user is finished with the picker - the main buttons need to be shown again
    /// and the picker should be hidden.
    /// </summary>
    /// <param name="target"></param>
    void pickerDone(PartPicker target)
    {
        //Main buttons are shown again - and we are removed.
        mainButtonsHolder.SetActive(true);
        // The picker is only deactivated, not destroyed, so its selection and colours stay in
        // place for the next time it opens.
        target.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called when a user clicks on a main button (facial hair, hair, eyebrows, etc...)
    /// </summary>
    /// <param name="target"></param>
    /// <param name="type"></param>
    void doPartCatClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUp)
        {
            //The facial hair option is ignored while its button is dimmed.
            if (target == facialHairButton.gameObject && facialHairButton.color.a != 1)
            {
                return;
            }

            //Set the new picker to show
            int idx = Array.IndexOf(buttons, target);
            // The index of the clicked button chooses the picker at the same index.
            mainButtonsHolder.SetActive(false);
            pickers[idx].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Convenience method to obtain a part pack based on a category.
    /// </summary>
    /// <param name="category">The category to obtain.</param>
    /// <returns>The part pack if found - otherwise null.</returns>
    PartPack getPack(PartCategory category)
    {
        foreach (PartPack p in allParts.partPacks)
        {
            if (p.category == category)
            {
                return p;
            }
        }
        // Returns null when no pack has this category.
        return null;
    }



    /// <summary>
    /// Returns the step to its main-button view with every picker closed.
    /// </summary>
    public override void CleanUp()
    {
        foreach (PartPicker picker in this.pickers)
        {
            picker.CleanUp();
            picker.gameObject.SetActive(false);
        }
        mainButtonsHolder.SetActive(true);
    }
}
