// Stand-in for Character Creator 2D's colour palette: a named list of colours.
using UnityEngine;

namespace CharacterCreator2D.UI
{
    public class ColorPalette : Object
    {
        public Color[] colors = new Color[0];
    }
}
