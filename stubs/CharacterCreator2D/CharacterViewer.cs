// Stand-in for Character Creator 2D's CharacterViewer and CharacterData: it records the body type, the part and
// colours in each slot and the body sliders instead of drawing them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CharacterCreator2D
{
    [Serializable]
    public class PartData
    {
        public SlotCategory category;
        public string name;
        public Color[] colors = new Color[3];
    }

    [Serializable]
    public class CharacterData
    {
        public BodyType bodyType;
        public List<PartData> parts = new List<PartData>();
    }

    [Serializable]
    public class PartSlot
    {
        public SlotCategory category;
        public Part assignedPart;
        public Color[] colors = new Color[3];

        public Color color1 => colors[0];

        public Color getColor(int index)
        {
            return colors[index];
        }
    }

    [Serializable]
    public class SlotList
    {
        public List<PartSlot> list = new List<PartSlot>();

        public PartSlot GetSlot(SlotCategory category)
        {
            PartSlot slot = list.Find(s => s.category == category);
            if (slot == null)
            {
                slot = new PartSlot { category = category };
                list.Add(slot);
            }
            return slot;
        }
    }

    public class CharacterViewer : MonoBehaviour
    {
        private static readonly string[] colorCodes = { "color_1", "color_2", "color_3" };

        public BodyType bodyType;
        public SlotList slots = new SlotList();
        public Vector2[] bodySliders = new Vector2[Enum.GetNames(typeof(SegmentType)).Length];
        private CharacterData data;

        public void EquipPart(SlotCategory category, Part part)
        {
            slots.GetSlot(category).assignedPart = part;
        }

        public Part GetAssignedPart(SlotCategory category)
        {
            return slots.GetSlot(category).assignedPart;
        }

        public void SetPartColor(SlotCategory category, string colorCode, Color color)
        {
            slots.GetSlot(category).colors[Array.IndexOf(colorCodes, colorCode)] = color;
        }

        public void SetBodySlider(SegmentType segment, Vector2 value)
        {
            bodySliders[(int)segment] = value;
        }

        public void AssignCharacterData(CharacterData data)
        {
            this.data = data;
        }

        // Builds the character from the assigned data, finding each part in PartList.Static.
        public void Initialize()
        {
            bodyType = data.bodyType;
            slots.list.Clear();
            foreach (PartData p in data.parts)
            {
                EquipPart(p.category, PartList.Static.FindPart(p.name, (PartCategory)p.category));
                p.colors.CopyTo(slots.GetSlot(p.category).colors, 0);
            }
        }
    }
}
