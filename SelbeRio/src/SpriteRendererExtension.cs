/*
 * Extension that sets one color on a SpriteRenderer's own GameObject and all descendant
 * SpriteRenderers, including inactive ones.
 */
using UnityEngine;

public static class SpriteRendererExtension
{
    public static void SetColorWithChildren(this SpriteRenderer sRenderer, Color c)
    {
        SpriteRenderer[] children = sRenderer.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        foreach(SpriteRenderer child in children)
        {
            child.color = c;
        }
    }
}
