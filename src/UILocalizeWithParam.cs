/*
 * Localization component that formats the localized string with stored arguments before applying
 * it to a label's text or a sprite's name.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class UILocalizeWithParam : UILocalize{
    object[] myParams;

    public override string value
    {
        set
        {
            // Empty localized values leave the widget unchanged.
            if (!string.IsNullOrEmpty(value)) {
                var widget = GetComponent<UIWidget>();

                var label = widget as UILabel;
                var sprite = widget as UISprite;

                if (label != null)
                {
                    var input = NGUITools.FindInParents<UIInput>(label.gameObject);
                    // A label that is the display label of a parent UIInput receives the value as
                    // the input's default text, with no arguments applied.
                    if (input != null && input.label == label)
                        input.defaultText = value;
                    else
                        label.text = ApplyParams(value);
                }
                else if (sprite != null)
                {
                    sprite.spriteName = ApplyParams(value);
                    // MakePixelPerfect resizes the sprite to match the newly named sprite.
                    sprite.MakePixelPerfect();
                }
            }
        }
    }

    string ApplyParams(string value)
    {
        // With no arguments, or with a template that string.Format rejects, the template is
        // returned unchanged. For example, "{0} wins" with 3 gives "3 wins".
        if (myParams == null)
            return value;

        try
        {
            return string.Format(value, myParams);
        }
        catch (System.FormatException)
        {
            return value;
        }
    }

    public void SetParams(params object[] newParams)
    {
        // The stored arguments apply to every value assigned after this call.
        myParams = newParams;

        InvalidateTarget();
    }
}
