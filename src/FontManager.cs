/*
 * On Awake, points one shared NGUI UIFont at the dynamic font and material for the current
 * language. When no entry matches that language, it falls back to a fixed list entry.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct FontData
{
    public SystemLanguage language;
    public Font font;

    public FontData(SystemLanguage language, Font font)
    {
        this.language = language;
        this.font = font;
    }
}

public class FontManager : GenericSingleton<FontManager> {

    public UIFont font;

    public List<FontData> languageFontList;

    private void Awake()
    {
        SetFontType(LocalPropertyManager.GetCurrentLanguage());
    }

    public void SetFontType(SystemLanguage language)
    {
        // The fallback is always element 1, so the list needs at least two entries; element 0
        // serves only an exact language match.
        FontData defaultLanguageData = languageFontList[1];

        int findFont = languageFontList.FindIndex((data) =>
        {
            return data.language == language;
        });

        if (findFont < 0)
        {
            font.dynamicFont = defaultLanguageData.font;
            font.material = font.dynamicFont.material;
        }
        else
        {
            font.dynamicFont = languageFontList[findFont].font;
            font.material = font.dynamicFont.material;
        }
    }
}
