/*
 * Renders the sentence from sprites rather than prefabs. A table maps sprite names and punctuation
 * signs to sprites, and the text is wrapped to maxCharLine. Each character becomes a child
 * SpriteRenderer tinted with sentenceObjectColor, scaled by sentenceObjectScale and drawn with the
 * SortingGroup's layer and order. ArrangeObject lays letters out left to right and lines downward,
 * aligning each line's start to the widest punctuation sprite. Update runs DoRender once each time
 * reload is ticked.
 */
using SelbeRio.Common;
using EduUtils.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using static EDUTextRenderer;

[ExecuteInEditMode]
[RequireComponent(typeof(SortingGroup))]
public class EDUTextRenderer : MonoBehaviour
{
    private readonly string notFoundMessage = "Don't exist Prefab with name : ";
    public Vector3 sentenceObjectScale = Vector3.one;
    public Color sentenceObjectColor = Color.black;
    public PunctuationDefinition[] punctation;
    public Sprite[] Sprites;

    private SortingGroup sortingGroup;


    [Serializable]
    public struct PunctuationDefinition
    {
        public PunctuationDefinition(string sign,Sprite sprite)
        {
            this.sign = sign;
            this.sprite = sprite;
        }
        public string sign;
        public Sprite sprite;
    }
  

    [HideInInspector]
    public List<GameObject> sentenceObjects;

    [TextArea]
    public string sentence;
    public bool reload = false;
    public float lettersDis;
    public float spaceDis;
    public float betweenLineDis;
    public int maxCharLine;


    private void Update()
    {
        if (reload)
        {
            DoRender();
            reload = false;
        }
    }

    public void DoRender()
    {
        Dictionary<string, Sprite> spriteDic = new Dictionary<string, Sprite>();
        foreach (Sprite sprite in Sprites)
        {
            // Keys are sprite names, so a sprite named "a" draws the character 'a'. Punctuation
            // entries are added afterwards and replace any sprite with the same key.
            spriteDic[sprite.name] = sprite;
        }

        //Add Punctation
        foreach (PunctuationDefinition punct in punctation)
        {
            spriteDic[punct.sign] = punct.sprite;

        }


        // An empty sentence returns before the old children are destroyed, so the previous text
        // stays in place.
        if (sentence.Length == 0)
        {
            reload = false;
            return;
        }

        if (maxCharLine <= 0)
        {
            reload = false;
            Debug.LogWarning($"MaxCharLine cannot be less or equal to 0!");
            return;
        }

        // Its sorting layer and order are copied onto every letter renderer created below.
        sortingGroup = gameObject.GetOrAddComponent<SortingGroup>();

        int col = 0;
        float largerSpirte = 0;

        //get the largerSprite
        foreach (PunctuationDefinition punct in punctation)
        {
            // largerSpirte ends as the largest half width among the punctuation sprites, or 0 when
            // there are none; ArrangeObject uses it to line up the start of every line.
            if (punct.sprite.bounds.extents.x >= largerSpirte)
            {
                largerSpirte = punct.sprite.bounds.extents.x;
            }
        }

        float offsetX = 0;
        float offsetY = 0;
        float tempOffsetY = 0;

        //clear child to be fresh
        foreach (var go in gameObject.transform.GetChildrenAsGameObjects())
        {
            DestroyImmediate(go);
        }

        sentenceObjects.Clear();

        var notFoundObjectsKey = new List<string>();

        var letterStr = "";

        var splitedSentence = StringUtils.WordWrap(sentence, maxCharLine, "\n").ToArray();
        var joinedChars = string.Join("\n", splitedSentence);

        var chars = joinedChars.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            //if char is equal \n the player go to new line ,if the maxChar count per line > maxCharLine then go to new line
            if (chars[i] == '\n' || col >= maxCharLine)
            {
                //go to new line
                offsetX = 0;
                offsetY += tempOffsetY + betweenLineDis;
                tempOffsetY = 0;

                // As with the column check in CreateSentences, an overflowing character is not
                // consumed; stepping back reprocesses it as the first letter of the new line.
                if (col >= maxCharLine && chars[i] != '\n')
                {
                    //go back to char that we dont have enought space on the last line
                    i--;
                }
                col = 0;
                continue;
            }
            else if (chars[i] == ' ')
            {
                col += 1;
                //space
                offsetX += spaceDis;
                continue;
            }

            letterStr = chars[i].ToString();
            //instantiate to scene
            Sprite sprite = null;
            try
            {
                // A character with no table entry throws here. The error is logged and the whole
                // render stops, keeping the letters built so far. A key mapped to a null sprite
                // instead falls through to the not-found list.
                sprite = spriteDic[letterStr];
            }
            catch(Exception)
            {
                Debug.LogError("Dindt find sprite:" + letterStr); 
                return;
            }

           
            if (sprite != null)
            {
                GameObject sentenceObject = new GameObject(letterStr);
                var spriteRenderer = sentenceObject.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = sprite;
                spriteRenderer.color = sentenceObjectColor;
                spriteRenderer.sortingLayerName = sortingGroup.sortingLayerName;
                spriteRenderer.sortingOrder = sortingGroup.sortingOrder;
                sentenceObject.transform.SetParent(gameObject.transform);
                sentenceObject.transform.localScale = sentenceObjectScale;
                sentenceObjects.Add(sentenceObject);
                ArrangeObject(sentenceObject, ref offsetX, ref offsetY, ref tempOffsetY, ref largerSpirte);
            }
            else
            {
                notFoundObjectsKey.Add(letterStr);
            }

            col += 1;
        }

        if (notFoundObjectsKey.Count != 0)
        {
            var sortedKeys = notFoundObjectsKey.OrderBy(item => item, System.StringComparer.Ordinal);
            Debug.LogWarning(notFoundMessage + string.Join(" ,", sortedKeys.ToArray()));
        }


    }

    private void ArrangeObject(GameObject sentenceObject, ref float offsetX, ref float offsetY, ref float tempOffsetY, ref float largerSpirte)
    {
        //get objectSize
        var spriteRend = sentenceObject.GetComponent<SpriteRenderer>();

        if (spriteRend != null)
        {
            // offsetX is 0 at the start of a line unless the line begins with a space. The cursor
            // is shifted so this letter's left edge falls at minus largerSpirte. With largerSpirte
            // 0.4 and a half width of 0.25, the letter is centred at -0.15 with its left edge at
            // -0.4, so lines share one left margin.
            if( offsetX == 0)
            {
                offsetX = spriteRend.bounds.extents.x-largerSpirte ;
            }


            var letterWidth = spriteRend.bounds.extents.x / this.transform.lossyScale.x;
            var letterHeight = spriteRend.bounds.extents.y * 2 / this.transform.lossyScale.y;

            // The first letter of a line (tempOffsetY still 0) sits at the cursor. Each later
            // letter is centred half its width plus lettersDis after the previous right edge, and
            // the cursor then moves to its own right edge.
            var newX = tempOffsetY == 0 ? offsetX : (offsetX + letterWidth + lettersDis);
            sentenceObject.transform.localPosition = new Vector3(newX, -offsetY, 0);
            offsetX = sentenceObject.transform.localPosition.x + letterWidth;

            // tempOffsetY holds the tallest full letter height on the current line; DoRender adds
            // it plus betweenLineDis to offsetY at the next break.
            if (letterHeight >= tempOffsetY)
            {
                tempOffsetY = letterHeight;
            }
        }
    }
}
