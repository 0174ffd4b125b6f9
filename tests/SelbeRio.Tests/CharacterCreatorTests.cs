using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CharacterCreator2D;
using CharacterCreator2D.UI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using PropType = CharacterCreatorStep.PropType;
using static Scene;

public class CharacterCreatorTests
{
    /// <summary>
    /// Items become children named Item0 onwards, and each colour button is a child with its own
    /// SpriteRenderer. Tests click items[i] or colorButtons[i].gameObject, and set a button's color
    /// to the colour a pick should carry.
    /// </summary>
    private static PartPicker Picker(int items, int colours, bool firstIsEmpty = false)
    {
        PartPicker picker = new GameObject("Picker").AddComponent<PartPicker>();
        picker.items = Enumerable.Range(0, items).Select(i => Child(picker.gameObject, "Item" + i)).ToArray();
        picker.colorButtons = Enumerable.Range(0, colours).Select(i => Child(picker.gameObject, "Colour" + i).AddComponent<SpriteRenderer>()).ToArray();
        picker.doneButton = Child(picker.gameObject, "Done");
        picker.firstIsEmpty = firstIsEmpty;
        return picker;
    }

    /// <summary>
    /// Builds one Part per name, in the order given, all in the one category.
    /// </summary>
    private static PartPack Pack(PartCategory category, params string[] names)
    {
        return new PartPack { category = category, parts = names.Select(n => new Part { name = n }).ToList() };
    }

    /// <summary>
    /// buttons get one object per type, in the order of types, and callers pass pickers in that
    /// same order.
    /// </summary>
    private static ArmourCustomizationStep Armour(PartPicker[] pickers, params SlotCategory[] types)
    {
        var step = new GameObject("Armour").AddComponent<ArmourCustomizationStep>();
        step.pickers = pickers;
        step.pickerTypes = types;
        step.buttons = types.Select(t => new GameObject(t + "Button")).ToArray();
        step.mainButtonsHolder = new GameObject("Main");
        return step;
    }

    private static GenderChoiceStep Gender()
    {
        var step = new GameObject("Gender").AddComponent<GenderChoiceStep>();
        step.genderChoiceButtons = new[] { new GameObject("Male"), new GameObject("Female"), new GameObject("Other") };
        return step;
    }

    /// <summary>
    /// PartList.Static is replaced before the manager is built, so any packs a test wants in it
    /// must be added after this call, as the test at 795 does.
    /// </summary>
    private static CharacterViewer Creator(params CharacterCreatorStep[] steps)
    {
        PartList.Static = new PartList();
        var manager = new GameObject("Creator").AddComponent<CharacterCreatorManager>();
        manager.character = new GameObject("Character").AddComponent<CharacterViewer>();
        manager.steps = steps;
        return manager.character;
    }

    /// <summary>
    /// Only events raised after the subscription are kept. Each entry holds the type, the value
    /// read as a string, and color1, so the tests compare only the first colour.
    /// </summary>
    private static List<(PropType type, string name, Color color)> Record(CharacterCreatorStep step)
    {
        var sent = new List<(PropType, string, Color)>();
        step.PropertyChanged += (t, v) => sent.Add((t, v.GetValue<string>(), v.color1));
        return sent;
    }

    /// <summary>
    /// The helmet picker has three items, the first of them empty, and one colour button set to
    /// red. Gloves have two items and pants nine, and neither has colour buttons. With a Female
    /// body, the asserts expect the Female suffix on the helmet picks, including NONE, and on pants
    /// but not on gloves. They expect red on the helmet and white elsewhere, with Color compared
    /// exactly through Equals.
    /// </summary>
    [Fact]
    public void ArmourStepSendsPartsWithBodySuffixAndColours()
    {
        Engine.Reset();
        PartPicker helmet = Picker(3, 1, true), gloves = Picker(2, 0), pants = Picker(9, 0);
        var step = Armour(new[] { helmet, gloves, pants }, SlotCategory.Helmet, SlotCategory.Gloves, SlotCategory.Pants);
        Creator(step).bodyType = BodyType.Female;
        var sent = Record(step);
        helmet.colorButtons[0].color = Color.red;
        Engine.Frame();
        Engine.Click(helmet.items[2]);
        Engine.Click(helmet.items[0]);
        Engine.Click(gloves.items[1]);
        Engine.Click(pants.items[8]);
        Assert.Equal((PropType.HELMET, "Sci-Fi 01 Female", Color.red), sent[0]);
        Assert.Equal("NONE Female", sent[1].name);
        Assert.Equal((PropType.GLOVES, "Sci-Fi 01", Color.white), sent[2]);
        Assert.Equal((PropType.PANTS, "Sci-Fi Set 02 Female", Color.white), sent[3]);
    }

    /// <summary>
    /// The drag moves the slider to x 0.5, with minX set to -1. The tuple asserts, exactly, one
    /// SliderChanged, a ValueChanged value of 0.75, the handle at x 0.5, and one BodySlidersDone
    /// after the back button.
    /// </summary>
    [Fact]
    public void BodySliderManagerRaisesSliderAndBackEvents()
    {
        Engine.Reset();
        var manager = new GameObject("Sliders").AddComponent<BodySliderManager>();
        SliderHandle slider = new GameObject("Slider").AddComponent<SliderHandle>();
        slider.minX = -1f;
        manager.sliders = new[] { slider };
        manager.backBtn = new GameObject("Back");
        int changed = 0, done = 0;
        float value = 0f;
        manager.SliderChanged += () => changed++;
        manager.BodySlidersDone += () => done++;
        slider.ValueChanged += v => value = v;
        Engine.Frame();
        Engine.Drag(slider.gameObject, new Vector3(0.5f, 3f));
        Engine.Click(manager.backBtn);
        Assert.Equal((1, 1, 0.75f, 0.5f), (changed, done, value, slider.transform.position.x));
    }

    /// <summary>
    /// The BodyTypeItem sits on a child of the group and is clicked without a frame having run. The
    /// group's character must then carry the item's body type.
    /// </summary>
    [Fact]
    public void BodyTypeItemClickSelectsThroughGroup()
    {
        Engine.Reset();
        var group = new GameObject("Group").AddComponent<BodyTypeGroup>();
        group.character = new GameObject("Character").AddComponent<CharacterViewer>();
        GameObject female = Child(group.gameObject, "Female");
        female.AddComponent<BodyTypeItem>().bodyType = BodyType.Female;
        Engine.Click(female);
        Assert.Equal(BodyType.Female, group.character.bodyType);
    }

    /// <summary>
    /// The Animator is passed to the constructor, so it exists before the tester is added. With
    /// hair packs 05 and 06 and cVal 0.7, one frame should equip hair 06 in white, put the animator
    /// in Run, and set the Body slider to exactly (0.7, 1).
    /// </summary>
    [Fact]
    public void CharacterTesterEquipsColoursRunsAndReshapes()
    {
        Engine.Reset();
        PartList.Static = new PartList();
        PartList.Static.partPacks.Add(Pack(PartCategory.Hair, "05", "06"));
        var go = new GameObject("Character", typeof(Animator));
        var tester = go.AddComponent<CharacterTester>();
        tester.character = go.AddComponent<CharacterViewer>();
        tester.cVal = 0.7f;
        Engine.Frame();
        Assert.Equal("06", tester.character.GetAssignedPart(SlotCategory.Hair).name);
        Assert.Equal(Color.white, tester.character.slots.GetSlot(SlotCategory.Hair).color1);
        Assert.True(go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Run"));
        Assert.Equal(new Vector2(0.7f, 1f), tester.character.bodySliders[(int)SegmentType.Body]);
    }

    /// <summary>
    /// There are two palettes of ten shades, with red set to i/20 for i from 0 to 9 and from 10 to
    /// 19. The asserts expect 20 swatches and shade 19 at (-8, 3.71). They use == because the
    /// stub's Vector3 == allows a small error, while Assert.Equal needs exact floats.
    /// </summary>
    [Fact]
    public void ColorPalletTesterLaysColoursOnTheGrid()
    {
        Engine.Reset();
        var tester = new GameObject("Tester").AddComponent<ColorPalletTester>();
        Color Shade(int i) => new Color(i / 20f, 0f, 0f);
        tester.pallets = new[] { 0, 10 }.Select(s => new ColorPalette { colors = Enumerable.Range(s, 10).Select(Shade).ToArray() }).ToArray();
        Engine.Frame();
        SpriteRenderer[] swatches = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>();
        Assert.Equal(20, swatches.Length);
        Assert.True(swatches.Single(s => s.color == Shade(19)).transform.position == new Vector3(-8f, 3.71f));
    }

    /// <summary>
    /// The description is Base64 of UTF-8 JSON holding body type 1 and one part of category 7,
    /// named 06, with one red colour. The asserts expect a Female body with hair 06 in red.
    /// </summary>
    [Fact]
    public void CostumizedCharacterRendersItsDescription()
    {
        Engine.Reset();
        PartList.Static = new PartList();
        PartList.Static.partPacks.Add(Pack(PartCategory.Hair, "06"));
        string json = "{\"bodyType\":1,\"parts\":[{\"category\":7,\"name\":\"06\",\"colors\":[{\"r\":1,\"g\":0,\"b\":0,\"a\":1}]}]}";
        var costumized = new GameObject("Character").AddComponent<CostumizedCharacter>();
        costumized.characterViewer = costumized.GetComponent<CharacterViewer>();
        costumized.charDesc = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        Engine.Frame();
        Assert.Equal(BodyType.Female, costumized.characterViewer.bodyType);
        Assert.Equal("06", costumized.characterViewer.GetAssignedPart(SlotCategory.Hair).name);
        Assert.Equal(Color.red, costumized.characterViewer.slots.GetSlot(SlotCategory.Hair).color1);
    }

    /// <summary>
    /// Buttons 0 and 2 are clicked, and the test expects them to send male and then female.
    /// </summary>
    [Fact]
    public void GenderChoiceFirstButtonIsMale()
    {
        Engine.Reset();
        GenderChoiceStep step = Gender();
        var sent = Record(step);
        Engine.Frame();
        Engine.Click(step.genderChoiceButtons[0]);
        Engine.Click(step.genderChoiceButtons[2]);
        Assert.Equal(new[] { (PropType.GENDER, "male"), (PropType.GENDER, "female") }, sent.Select(s => (s.type, s.name)));
    }

    /// <summary>
    /// Both pickers start inactive, and a frame runs after each category button before its item is
    /// clicked. The expected picks are hair item 1 as Long in red, and beard item 0, the empty
    /// first item, as NONE. After the body turns Female, the beard button should leave the beard
    /// picker inactive and set facialHairButton's alpha to 0.3, to three decimals.
    /// </summary>
    [Fact]
    public void HeadStepSendsPicksAndBlocksFacialHairForFemale()
    {
        Engine.Reset();
        PartPicker hair = Picker(2, 1), beard = Picker(2, 1, true);
        var step = new GameObject("Head").AddComponent<HeadCustomizerStep>();
        step.pickers = new[] { hair, beard };
        step.categories = new[] { PartCategory.Hair, PartCategory.FacialHair };
        step.buttons = new[] { new GameObject("HairButton"), new GameObject("BeardButton") };
        step.facialHairButton = step.buttons[1].AddComponent<SpriteRenderer>();
        step.mainButtonsHolder = new GameObject("Main");
        step.allParts = new PartList();
        step.allParts.partPacks.AddRange(new[] { Pack(PartCategory.Hair, "Short", "Long"), Pack(PartCategory.FacialHair, "Beard") });
        CharacterViewer character = Creator(step);
        var sent = Record(step);
        hair.gameObject.SetActive(false);
        beard.gameObject.SetActive(false);
        hair.colorButtons[0].color = Color.red;
        Engine.Frame();
        Engine.Click(step.buttons[0]);
        Engine.Frame();
        Engine.Click(hair.items[1]);
        Engine.Click(step.buttons[1]);
        Engine.Frame();
        Engine.Click(beard.items[0]);
        Assert.Equal(new[] { (PropType.HAIR, "Long", Color.red), (PropType.FACIAL_HAIR, "NONE", Color.white) }, sent);
        character.bodyType = BodyType.Female;
        beard.gameObject.SetActive(false);
        Engine.Frame();
        Engine.Click(step.buttons[1]);
        Assert.False(beard.gameObject.activeSelf);
        Assert.Equal(0.3f, step.facialHairButton.color.a, 3);
    }

    /// <summary>
    /// The pallet template sits under an inactive holder. Picking item 1 and then colouring slot 0
    /// from the pallet's yellow swatch should give the colours yellow, white and red, with red
    /// coming from colour button 2. Colour button 0 should also turn yellow. After gender button 1,
    /// the empty item should clear the helmet. Done should hide the picker, and CleanUp followed by
    /// a frame should leave no ColorPallet to find.
    /// </summary>
    [Fact]
    public void StepChangesReachTheCharacterThroughTheManager()
    {
        Engine.Reset();
        PartPicker helmet = Picker(2, 3, true);
        GameObject holder = new GameObject("Prefabs");
        holder.SetActive(false);
        helmet.colorPallet = Child(holder, "Pallet").AddComponent<ColorPallet>();
        helmet.colorPallet.colors = new[] { Child(helmet.colorPallet.gameObject, "Swatch").AddComponent<SpriteRenderer>() };
        helmet.colorPallet.colors[0].color = Color.yellow;
        helmet.colorPallet.backButton = Child(helmet.colorPallet.gameObject, "Back");
        var armour = Armour(new[] { helmet }, SlotCategory.Helmet);
        GenderChoiceStep gender = Gender();
        CharacterViewer character = Creator(armour, gender);
        PartList.Static.partPacks.Add(Pack(PartCategory.Helmet, "Sci-Fi 00 Male"));
        helmet.colorButtons[2].color = Color.red;
        Engine.Frame();
        Engine.Click(helmet.items[1]);
        Engine.Click(helmet.colorButtons[0].gameObject);
        Engine.Frame();
        Engine.Click(UnityEngine.Object.FindObjectOfType<ColorPallet>().colors[0].gameObject);
        Assert.Equal("Sci-Fi 00 Male", character.GetAssignedPart(SlotCategory.Helmet).name);
        Assert.Equal(new[] { Color.yellow, Color.white, Color.red }, character.slots.GetSlot(SlotCategory.Helmet).colors);
        Assert.Equal(Color.yellow, helmet.colorButtons[0].color);
        Engine.Click(gender.genderChoiceButtons[1]);
        Engine.Click(helmet.items[0]);
        Assert.Equal(BodyType.Female, character.bodyType);
        Assert.Null(character.GetAssignedPart(SlotCategory.Helmet));
        Engine.Click(helmet.doneButton);
        Assert.False(helmet.gameObject.activeSelf);
        armour.CleanUp();
        Engine.Frame();
        Assert.Null(UnityEngine.Object.FindObjectOfType<ColorPallet>());
    }

    /// <summary>
    /// In xUnit, Assert.Throws passes only when the exception is exactly of type Exception, not a
    /// subtype. The test expects a value set as a float to refuse an int, getColor(2) to return
    /// color3, getColor(3) to throw, and CLOAK but not HAIR to be multi-colour.
    /// </summary>
    [Fact]
    public void PropValueKeepsTypedValuesAndOnlyEquipmentIsMultiColour()
    {
        var value = new CharacterCreatorStep.PropValue();
        value.SetValue(2.5f);
        value.color3 = Color.red;
        Assert.Equal(2.5f, value.GetValue<float>());
        Assert.Equal(Color.red, value.getColor(2));
        Assert.Throws<Exception>(() => value.SetValue(3));
        Assert.Throws<Exception>(() => value.getColor(3));
        Assert.True(CharacterCreatorStep.isMultiColor(PropType.CLOAK));
        Assert.False(CharacterCreatorStep.isMultiColor(PropType.HAIR));
    }
}
