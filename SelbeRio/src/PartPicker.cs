/*
 * In Start, hooks mouse handlers onto the items, the colour buttons and the done button, and turns
 * their MouseUp events into PartSelected, ColorSelected and PartPickerDone. A clicked item's index
 * in items becomes selected. Each colour button can open one ColorPallet at a time, remembers
 * which button opened it, and tints that button with every colour picked. CleanUp destroys the
 * pallet that is open.
 */
using System;
using EduUtils.Events;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Part items to pick from (with firstIsEmpty the first item is the empty choice, reported as -1), colour buttons
/// that open a ColorPallet, and a done button.
/// </summary>
public class PartPicker : MonoBehaviour
{
    public GameObject[] items;
    public SpriteRenderer[] colorButtons;
    public GameObject doneButton;
    public ColorPallet colorPallet;
    public bool firstIsEmpty;
    public int selected;

    /// <summary>
    /// The pallet this picker opened; a Unity null check on it keeps only one open at a time.
    /// </summary>
    ColorPallet openPallet;
    /// <summary>
    /// The colour button that opened openPallet, so that it receives the picked colours.
    /// </summary>
    SpriteRenderer coloredButton;

    public event UnityAction<PartPicker> PartPickerDone;
    public event UnityAction<PartPicker, int> PartSelected;
    public event UnityAction<PartPicker> ColorSelected;

    void Start()
    {
        foreach (GameObject item in items)
        {
            item.AddComponent<MouseEventSystem>().MouseEvent += doItemClick;
        }
        foreach (SpriteRenderer button in colorButtons)
        {
            button.gameObject.AddComponent<SpriteMouseEvent>().MouseEvent += doColorButtonClick;
        }
        doneButton.AddComponent<MouseEventSystem>().MouseEvent += doDoneClick;
    }

    public void doSelect(int index)
    {
        selected = index;
    }

    public void CleanUp()
    {
        // Unity's bool conversion is false for a pallet that is unassigned or already destroyed.
        if (openPallet)
            Destroy(openPallet.gameObject);
    }

    void doItemClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUp)
        {
            // With firstIsEmpty set, items[0] gives -1 and items[3] gives 2; without it, the index
            // is used as it is.
            doSelect(Array.IndexOf(items, target) - (firstIsEmpty ? 1 : 0));
            if (PartSelected != null) PartSelected(this, selected);
        }
    }

    void doColorButtonClick(SpriteRenderer target, MouseEventType type)
    {
        // The !openPallet check stops a second pallet from opening while one is shown.
        if (type == MouseEventType.MouseUp && !openPallet)
        {
            coloredButton = target;
            openPallet = Instantiate(colorPallet);
            openPallet.ColorSelected += Pallet_ColorSelected;
        }
    }

    void Pallet_ColorSelected(Color color)
    {
        // Tints the button that opened the pallet, then tells listeners which picker changed.
        coloredButton.color = color;
        if (ColorSelected != null) ColorSelected(this);
    }

    void doDoneClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseUp && PartPickerDone != null)
            PartPickerDone(this);
    }
}
