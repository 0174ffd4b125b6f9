/*
 * At start, spawns one sprite swatch for each colour of every palette, tinted with that colour and
 * scaled to 0.4, in a grid of 18 swatches per row.
 */
using CharacterCreator2D.UI;
using UnityEngine;

public class ColorPalletTester : MonoBehaviour
{
    public ColorPalette[] pallets;
    public Sprite baseSprite;


    // Start is called before the first frame update
    void Start()
    {
        Vector3 basePos = new Vector3(-8.5f, 4.41f);
        float xBetweenColors = 0.5f;
        float yBetweenColors = -0.7f;
        int yStep = 0;
        int xStep = 0;
        int colorsInRow = 18;
        foreach (var pallet in pallets)
        {
            foreach (var color in pallet.colors)
            {
                GameObject go = new GameObject();
                // The step counters carry on from one palette to the next without a row break, so
                // overall colour number k sits at x = -8.5 + 0.5*(k mod 18), y = 4.41 - 0.7*(k div
                // 18); k = 18 lands at (-8.5, 3.71).
                go.transform.position = basePos + new Vector3(xBetweenColors * xStep, yBetweenColors * yStep);
                xStep++;
                if (xStep >= colorsInRow)
                {
                    xStep = 0;
                    yStep++;
                }
                SpriteRenderer swatch = go.AddComponent<SpriteRenderer>();
                swatch.sprite = baseSprite;
                swatch.color = color;
                go.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
