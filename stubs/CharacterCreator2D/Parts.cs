// Stand-in for Character Creator 2D's parts: the categories, the parts, their packs and the part list.
using System.Collections.Generic;
using UnityEngine;

namespace CharacterCreator2D
{
    public enum BodyType
    {
        Male,
        Female
    }

    public enum SegmentType
    {
        Body
    }

    // The numbers equal CharacterCreatorStep.PropType's, which the game casts to and from.
    public enum PartCategory
    {
        Armor = 0,
        Boots = 1,
        Eyebrows = 3,
        Eyes = 4,
        FacialHair = 5,
        Gloves = 6,
        Hair = 7,
        Helmet = 8,
        Mouth = 9,
        Nose = 10,
        Pants = 11,
        SkinDetails = 12,
        Cape = 15
    }

    public enum SlotCategory
    {
        Armor = 0,
        Boots = 1,
        Eyebrows = 3,
        Eyes = 4,
        FacialHair = 5,
        Gloves = 6,
        Hair = 7,
        Helmet = 8,
        Mouth = 9,
        Nose = 10,
        Pants = 11,
        SkinDetails = 12,
        Cape = 15
    }

    public class Part : Object
    {
        public string packageName;
    }

    public class PartPack
    {
        public PartCategory category;
        public List<Part> parts = new List<Part>();
    }

    public class PartList : Object
    {
        public static PartList Static = new PartList();

        public List<PartPack> partPacks = new List<PartPack>();

        public Part FindPart(string name, PartCategory category)
        {
            foreach (PartPack pack in partPacks)
            {
                if (pack.category != category) continue;
                Part part = pack.parts.Find(p => p.name == name);
                if (part != null) return part;
            }
            return null;
        }
    }
}
