/*
 * Writes an int into a UILabel through the format from GetFormat, which defaults to "{0}",
 * optionally with group separators; the label is looked up on first use. SetValueForMaxLabel shows
 * "-" instead for zero or negative values.
 */
using UnityEngine;

public class NumberPresenter : BasePresenter
{
    public bool addThousandsSeparator;

    protected override string defaultFormat { get { return "{0}"; } }

    public void SetValue(int value)
    {
        if (label == null)
            label = GetComponent<UILabel>();

        var stringValue = ConvertToString(value);
        var format = GetFormat();
        label.text = string.Format(format, stringValue);
    }

    public void SetValueForMaxLabel(int value)
    {
        if (label == null)
            label = GetComponent<UILabel>();

        if (value > 0)
        {
            var stringValue = ConvertToString(value);
            var format = GetFormat();
            label.text = string.Format(format, stringValue);
        }
        else
        {
            label.text = "-";
        }
    }

    private string ConvertToString(int value)
    {
        if (addThousandsSeparator)
        {
            // "{0:n0}" uses the current culture's group separator and no decimals; 1234567 becomes
            // "1,234,567" under an English culture.
            return string.Format("{0:n0}", value);
        }
        else
        {
            return value.ToString();
        }
    }
}
