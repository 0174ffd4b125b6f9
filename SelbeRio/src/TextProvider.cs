/*
 * Loads the texts asset on the first getInstance() call, copies one string per TextKey into
 * allText and returns the same instance afterwards.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The game's texts by TextKey, read once from the shipped Resources/texts.json.
/// </summary>
public class TextProvider
{
    private static TextProvider instance;

    public readonly Dictionary<TextKey, string> allText = new Dictionary<TextKey, string>();

    private TextProvider()
    {
        JSONNode texts = JSON.Parse(Resources.Load<TextAsset>("texts").text);
        foreach (TextKey key in Enum.GetValues(typeof(TextKey)))
        {
            // Each member is looked up by its exact name, so the enum names must match the JSON
            // keys.
            allText[key] = texts[key.ToString()].Value;
        }
    }

    public static TextProvider getInstance()
    {
        if (instance == null) instance = new TextProvider();
        return instance;
    }
}
