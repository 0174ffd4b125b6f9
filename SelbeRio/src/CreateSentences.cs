/*
 * In edit mode, ticking reload rebuilds the sentence as child letters. The text is wrapped to
 * maxCharLine, each character is matched by name to a prefab in lettersPrefab and instantiated,
 * and ArrangeObject places it on the current line. Lines stack downward by each line's tallest
 * letter plus betweenLineDis. Characters with no prefab are skipped and reported together in a
 * single warning.
 */
using SelbeRio.Common;
using EduUtils.Linq;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class CreateSentences : MonoBehaviour
{
    private readonly string notFoundMessage = "Don't exist Prefab with name : ";
    public GameObject[] lettersPrefab;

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

            int col = 0;
            float offsetX = 0;
            float offsetY = 0;
            float tempOffsetY = 0;

            //clear child to be fresh
            foreach (var go in gameObject.transform.GetChildrenAsGameObjects())
            {
                // DestroyImmediate is used because the component also runs in edit mode, where
                // deferred Destroy is not allowed.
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
                    // Moving down by the tallest letter seen on the finished line keeps letters of
                    // mixed heights from overlapping the next line.
                    offsetY += tempOffsetY + betweenLineDis;
                    tempOffsetY = 0;

                    // A break forced by the column limit has not placed the current character, so
                    // the index steps back to handle it again on the new line. With maxCharLine 3,
                    // a fourth letter on one line triggers the break and then becomes the first
                    // letter of the next line.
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
                var obj = System.Array.Find(lettersPrefab, item => item.name == letterStr);
                if (obj != null)
                {
                    GameObject sentenceObject = Instantiate(obj, gameObject.transform.position, Quaternion.identity);
                    var prevScale = sentenceObject.transform.localScale;
                    sentenceObject.transform.SetParent(gameObject.transform);
                    // SetParent keeps the world scale by default and so rewrites localScale;
                    // restoring the prefab's own local scale keeps each letter at its authored
                    // size under a scaled parent.
                    sentenceObject.transform.localScale = prevScale;

                    sentenceObjects.Add(sentenceObject);
                    ArrangeObject(sentenceObject, ref offsetX, ref offsetY, ref tempOffsetY);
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

            reload = false;
        }
    }

    private void ArrangeObject(GameObject sentenceObject, ref float offsetX, ref float offsetY, ref float tempOffsetY)
    {
        //get objectSize
        var spriteRend = sentenceObject.GetComponent<SpriteRenderer>();

        if (spriteRend != null)
        {
            // Half the renderer's width, converted to this object's local units by dividing the
            // world-space bounds by its lossy scale.
            var letterWidth = spriteRend.bounds.extents.x / this.transform.lossyScale.x;
            var letterHeight = spriteRend.bounds.extents.y * 2 / this.transform.lossyScale.y;

            // tempOffsetY is still 0 only before the first letter of a line, so that letter sits
            // at the cursor. Each later letter is centred half its width plus lettersDis past the
            // previous right edge. With lettersDis 0.1, a letter of half width 0.5 goes to 0
            // (cursor 0.5), and then one of half width 0.3 goes to 0.9 (cursor 1.2).
            var newX = tempOffsetY == 0 ? offsetX : (offsetX + letterWidth + lettersDis);
            sentenceObject.transform.localPosition = new Vector3(newX, -offsetY, 0);
            offsetX = sentenceObject.transform.localPosition.x + letterWidth;

            if (letterHeight >= tempOffsetY)
            {
                tempOffsetY = letterHeight;
            }
        }
    }
}
