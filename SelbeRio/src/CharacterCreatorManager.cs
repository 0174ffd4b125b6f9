using CharacterCreator2D;
using UnityEngine;

/// <summary>
/// Owns the character being created and applies every change its steps report to it.
/// </summary>
public class CharacterCreatorManager : MonoBehaviour
{
    private static readonly string[] colorCodes = { "color_1", "color_2", "color_3" };
    private static CharacterCreatorManager instance;

    public CharacterViewer character;
    public CharacterCreatorStep[] steps;

    public static CharacterCreatorManager getInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        foreach (CharacterCreatorStep step in steps)
        {
            step.PropertyChanged += ApplyChange;
        }
    }

    void ApplyChange(CharacterCreatorStep.PropType type, CharacterCreatorStep.PropValue value)
    {
        string name = value.GetValue<string>();
        if (type == CharacterCreatorStep.PropType.GENDER)
        {
            character.bodyType = name == "male" ? BodyType.Male : BodyType.Female;
            return;
        }
        SlotCategory slot = (SlotCategory)type;
        // "NONE" (with or without a body-type suffix) finds no part, which empties the slot.
        if (name != "CURRENT")
            character.EquipPart(slot, PartList.Static.FindPart(name, (PartCategory)slot));
        int colors = CharacterCreatorStep.isMultiColor(type) ? 3 : 1;
        for (int i = 0; i < colors; i++)
        {
            character.SetPartColor(slot, colorCodes[i], value.getColor(i));
        }
    }
}
