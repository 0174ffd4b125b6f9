/*
 * At start, equips hair part "06" from the static part list, tints its "color_1" channel white,
 * plays the "Run" animation and logs the part's package name; every frame, cVal drives the body
 * slider's x.
 */
using CharacterCreator2D;
using UnityEngine;

public class CharacterTester : MonoBehaviour
{
    public CharacterViewer character;
    public float cVal = 1f;


    void Start()
    {
        var partList = PartList.Static;
        Part hair = partList.FindPart("06", PartCategory.Hair);
        character.EquipPart(SlotCategory.Hair, hair);
        character.SetPartColor(SlotCategory.Hair, "color_1", Color.white);
        character.GetComponent<Animator>().Play("Run");
        Debug.Log(hair.packageName);
        
    }
    

    // Update is called once per frame
    void Update()
    {
        character.SetBodySlider(SegmentType.Body, new Vector2(cVal, 1));
    }
}
