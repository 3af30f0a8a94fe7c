/*
 * Label wrapper whose text setter cuts the input down to what fits the label's area, ending
 * overflowing text with an ellipsis.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TruncateText : MonoBehaviour
{
    UILabel target;

    void Awake()
    {
        if (target == null)
            target = GetComponent<UILabel>();
    }

    public string text
    {
        get
        {
            return target.text;
        }
        set
        {
            target.text = Truncate(value, target);
        }
    }

    static string Truncate(string text, UILabel target)
    {
        // Loads the label's font, size and dimensions into NGUIText's shared settings so that
        // WrapText measures against them.
        if (target.trueTypeFont != null)
            NGUIText.dynamicFont = target.trueTypeFont;
        else
            NGUIText.bitmapFont = target.bitmapFont;

        NGUIText.rectWidth = target.width;
        NGUIText.rectHeight = target.height;
        NGUIText.fontSize = target.fontSize;
        NGUIText.Update(false);

        string truncated;
        bool fits = NGUIText.WrapText(text, out truncated, false);

        // On overflow the last three kept characters are replaced, so a fitting part "Hello Wor"
        // becomes "Hello ...".
        if (fits == false && truncated.Length > 3)
        {
            truncated = truncated.Substring(0, truncated.Length - 3) + "...";
        }

        return truncated;
    }
}
