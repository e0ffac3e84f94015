/*
 * Loads the localized string table once, in Awake, from a Resources text asset chosen by device
 * language, and exposes it as a name-to-text dictionary. Because IsTaiwan always returns false,
 * the choice rests on Application.systemLanguage alone. The XML goes through
 * LocalizedContent.Parse, and in each entry the two characters backslash and n become a real line
 * break.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Xml.Serialization;

public class ContentManager : TaiwanLanguage {
    public Dictionary<string, string> strings;

    private void Awake ()
    {
        string content = null;
        if (IsTaiwan())
        {
            // A missing asset makes Load return null and .text throw, so every path here must
            // exist under a Resources folder.
            content = Resources.Load<TextAsset>("Texts/Taiwan/Localizable").text;
        }
        else
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Polish:
                    content = Resources.Load<TextAsset>("Texts/pl/Localizable").text;
                    break;
                case SystemLanguage.English:
                    content = Resources.Load<TextAsset>("Texts/en/Localizable").text;
                    break;
                case SystemLanguage.Spanish:
                    content = Resources.Load<TextAsset>("Texts/es/Localizable").text;
                    break;
                case SystemLanguage.French:
                    content = Resources.Load<TextAsset>("Texts/fr/Localizable").text;
                    break;
                case SystemLanguage.German:
                    content = Resources.Load<TextAsset>("Texts/de/Localizable").text;
                    break;
                case SystemLanguage.Korean:
                    content = Resources.Load<TextAsset>("Texts/ko/Localizable").text;
                    break;
                case SystemLanguage.Japanese:
                    content = Resources.Load<TextAsset>("Texts/ja/Localizable").text;
                    break;

                // Any system language not listed above falls back to the English texts.
                default:
                    content = Resources.Load<TextAsset>("Texts/en/Localizable").text;
                    break;
            }
        }

        LocalizedContent localizedContent = LocalizedContent.Parse(content);
        strings = new Dictionary<string, string>();

        foreach (LocalizedContent.LocalizedString s in localizedContent.strings)
        {
            // Dictionary.Add throws on a repeated key, so each name may appear only once in a
            // file.
            strings.Add(s.name, s.value.Replace("\\n", "\n"));
        }
    }
}
