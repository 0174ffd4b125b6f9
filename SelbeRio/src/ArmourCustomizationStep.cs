/*
 * Drives the armour step of character creation, in which each equipment slot has its own part
 * picker that a category button opens. Awake builds the per-slot lists of part name prefixes.
 * Start then wires the buttons and pickers, and preselects each picker from the character's
 * current part and colours. Each pick or colour change becomes a PropValue and is sent through
 * dispatchChangeEvent, with the slot's SlotCategory cast to PropType. The pickers, pickerTypes and
 * buttons arrays are parallel, so entry i of each belongs to the same slot.
 */
using System.Collections.Generic;
using CharacterCreator2D;
using UnityEngine;

public class ArmourCustomizationStep : CharacterCreatorStep
{
    public PartPicker[] pickers;
    public SlotCategory[] pickerTypes;
    public GameObject[] buttons;

    public GameObject mainButtonsHolder;

    /// <summary>
    /// Maps each slot to its ordered part names, and a picker's part index selects from these
    /// arrays. A part index from a picker is only valid if that picker lists its parts in this
    /// order.
    /// </summary>
    Dictionary<SlotCategory, string[]> allParts;

    void Awake()
    {
        // Awake fills this before any Start runs, so the getPartIndex calls made from Start can
        // rely on it.
        allParts = new Dictionary<SlotCategory, string[]>();
        allParts.Add(SlotCategory.Helmet, new string[] { "Sci-Fi 00", "Sci-Fi 01", "Sci-Fi 02", "Sci-Fi 03", "Sci-Fi 04", "Sci-Fi 05", "Sci-Fi 06", "Sci-Fi 07", "Sci-Fi 08", "Sci-Fi 09", "Sci-Fi 10", "Sci-Fi 11", "Sci-Fi 12", "Sci-Fi 13", "Sci-Fi 14", "Sci-Fi 15", "Sci-Fi 16", "Sci-Fi 17", "Sci-Fi 18", "Sci-Fi 19", "Sci-Fi 20", "Sci-Fi 21", "Sci-Fi 22", "Sci-Fi Set 00", "Sci-Fi Set 01", "Sci-Fi Set 02", "Sci-Fi Set 03", "Sci-Fi Set 04", "Sci-Fi Set 05" });
        allParts.Add(SlotCategory.Armor, new string[] { "Sci-Fi 00", "Sci-Fi 01", "Sci-Fi 02", "Sci-Fi 03", "Sci-Fi 04", "Sci-Fi 05", "Sci-Fi Set 00", "Sci-Fi Set 01", "Sci-Fi Set 02", "Sci-Fi Set 03", "Sci-Fi Set 04", "Sci-Fi Set 05", "Sci-Fi Set 05" });
        allParts.Add(SlotCategory.Pants, new string[] { "Sci-Fi 00", "Sci-Fi 01", "Sci-Fi 02", "Sci-Fi 03", "Sci-Fi 04", "Sci-Fi 05", "Sci-Fi Set 00", "Sci-Fi Set 01", "Sci-Fi Set 02", "Sci-Fi Set 03", "Sci-Fi Set 04", "Sci-Fi Set 05", "Sci-Fi Set 05" });
        allParts.Add(SlotCategory.Gloves, new string[] { "Sci-Fi 00", "Sci-Fi 01", "Sci-Fi 02", "Sci-Fi 03", "Sci-Fi 04", "Sci-Fi 05", "Sci-Fi Set 00", "Sci-Fi Set 01", "Sci-Fi Set 02", "Sci-Fi Set 03", "Sci-Fi Set 04", "Sci-Fi Set 05" });
        allParts.Add(SlotCategory.Boots, new string[] { "Sci-Fi 00", "Sci-Fi 01", "Sci-Fi 02", "Sci-Fi 03", "Sci-Fi 04", "Sci-Fi 05", "Sci-Fi Set 00", "Sci-Fi Set 01", "Sci-Fi Set 02", "Sci-Fi Set 03", "Sci-Fi Set 04", "Sci-Fi Set 05" });
        allParts.Add(SlotCategory.Cape, new string[] { "Sci-Fi 00", "Sci-Fi 01", "Sci-Fi 02", "Sci-Fi 03" });
    }

    void Start()
    {
        //parts selected event listeners on each button
        foreach (GameObject btn in buttons)
        {
            btn.AddComponent<EduUtils.Events.MouseEventSystem>().MouseEvent += doPartCatClick;
        }
        //picker event listeners
        for (int i = 0; i < pickers.Length; i++)
        {
            PartPicker picker = pickers[i];
            picker.PartPickerDone += pickerDone;
            picker.PartSelected += partSelected;
            picker.ColorSelected += Picker_ColorSelected;
            //set as the picked piece from editcharacter
            CharacterCreator2D.Part currentlyAssigned = CharacterCreatorManager.getInstance().character.GetAssignedPart(pickerTypes[i]);
            if (currentlyAssigned != null)
            {
                // Finds the part by name prefix, and -1 means the part is not in this slot's list,
                // in which case nothing is preselected.
                int partIndex = getPartIndex(currentlyAssigned, pickerTypes[i]);
                if (partIndex != -1)
                {
                    picker.doSelect(partIndex);

                    for (int k = 0; k < picker.colorButtons.Length; k++)
                    {
                        // Copies the slot's stored colours into the picker's buttons, with button
                        // k taking colour k of the slot.
                        picker.colorButtons[k].color = CharacterCreatorManager.getInstance().character.slots.GetSlot(pickerTypes[i]).getColor(k);
                    }
                }

            }
            else
            {
                // With no part assigned, a picker whose first entry is the empty choice gets index
                // -1 selected.
                if (pickers[i].firstIsEmpty)
                {
                    pickers[i].doSelect(-1);
                }
            }
        }
    }

    private void Picker_ColorSelected(PartPicker target)
    {
        int index = System.Array.IndexOf(pickers, target);
		PropValue data = new PropValue();
        // The value "CURRENT" is sent in place of a part name, so that only the colours change.
        // Colour button counts outside 1 to 3 leave every colour unset.
        data.SetValue("CURRENT");

        if (target.colorButtons != null)
        {
            switch (target.colorButtons.Length)
            {
                case 1:
                    data.color1 = target.colorButtons[0].color;
                    break;
                case 2:
                    data.color1 = target.colorButtons[0].color;
                    data.color2 = target.colorButtons[1].color;
                    break;
                case 3:
                    data.color1 = target.colorButtons[0].color;
                    data.color2 = target.colorButtons[1].color;
                    data.color3 = target.colorButtons[2].color;
                    break;
            }
        }

        // The cast keeps the numeric enum value, so PropType must share its numbering with
        // SlotCategory.
        dispatchChangeEvent((PropType)pickerTypes[index], data);
    }

    void partSelected(PartPicker target, int partIndex)
    {
        int index = System.Array.IndexOf(pickers, target);

        PropValue data = new PropValue();


        string partToModify;

        // A part index of -1 is the empty choice and is sent as "NONE".
        if (partIndex != -1)
        {
            partToModify = allParts[pickerTypes[index]][partIndex];
        }
        else
        {
            //didn't pick this part
            partToModify = "NONE";
        }

        //only helmet and pants have male/female versions
        if (pickerTypes[index] == SlotCategory.Helmet || pickerTypes[index] == SlotCategory.Pants)
        {
            // The suffix is appended even to "NONE". For example, index 3 on Helmet gives "Sci-Fi
            // 03 " followed by the character's body type.
            partToModify += " " + CharacterCreatorManager.getInstance().character.bodyType;
            Debug.Log("Modified part to include gender: " + partToModify);
        }

        data.SetValue(partToModify);

        if (target.colorButtons != null)
        {
            //this is under the assumption that each prefab has at maximum 3 custom parts.
            switch (target.colorButtons.Length)
            {
                case 1:
                    data.color1 = target.colorButtons[0].color;
                    break;
                case 2:
                    data.color1 = target.colorButtons[0].color;
                    data.color2 = target.colorButtons[1].color;
                    break;
                case 3:
                    data.color1 = target.colorButtons[0].color;
                    data.color2 = target.colorButtons[1].color;
                    data.color3 = target.colorButtons[2].color;
                    break;
                // Zero buttons or more than three falls back to white in color1. When colorButtons
                // is null, color1 is black instead.
                default:
                    data.color1 = Color.white;
                    break;
            }
        }
        else
        {
            data.color1 = Color.black;
        }

        dispatchChangeEvent((PropType)pickerTypes[index], data);
    }

    void pickerDone(PartPicker target)
    {
        // Reverses doPartCatClick by showing the category buttons again and hiding the finished
        // picker.
        mainButtonsHolder.SetActive(true);
        target.gameObject.SetActive(false);
    }
    int getPartIndex(CharacterCreator2D.Part currentPart, CharacterCreator2D.SlotCategory category)
    {
        for (int i = 0; i < allParts[category].Length; i++)
        {
            string partName = allParts[category][i];
            // The first list entry that prefixes the part's name wins, so the list order decides
            // ties.
            if (currentPart.name.StartsWith(partName))
                return i;


        }
        return -1;
    }

    void doPartCatClick(GameObject target, EduUtils.Events.MouseEventType type)
    {
        // Only mouse-down opens a picker, and other mouse event types are ignored.
        if (type == EduUtils.Events.MouseEventType.MouseDown)
        {
            // The picker that opens is the one at the clicked button's index, which relies on the
            // two arrays being parallel.
            int index = System.Array.IndexOf(buttons, target);
            mainButtonsHolder.SetActive(false);
            pickers[index].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Resets and hides every picker and restores the category buttons, so the step reopens at its
    /// main menu.
    /// </summary>
    public override void CleanUp()
    {
        foreach (PartPicker picker in pickers)
        {
            picker.CleanUp();
            picker.gameObject.SetActive(false);
        }

        mainButtonsHolder.SetActive(true);
    }
}
