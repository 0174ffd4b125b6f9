/*
 * Builds a character's look from charDesc, a Base64 string decoded to JSON for CharacterData, then
 * hands it to the viewer.
 */
using UnityEngine;
using SelbeRio.Common;
using CharacterCreator2D;

[RequireComponent(typeof(CharacterViewer))]
public class CostumizedCharacter : MonoBehaviour
{
    public string charDesc;
    public CharacterViewer characterViewer;

    void Start()
    {
        RenderCharacter();
    }

    protected void RenderCharacter()
    {


        CharacterData data = JsonUtility.FromJson<CharacterData>(
           StringUtils.Base64Decode(charDesc));

        // The data is assigned before Initialize so the viewer renders this character.
        characterViewer.AssignCharacterData(data);
        characterViewer.Initialize();
    }
}
