/*
 * Formats a duration into its UILabel, optionally through a localized format key.
 */
using System;
using UnityEngine;

/// <summary>
/// Presents 'TimeSpan' as a format string. 
/// default format = "{0}h {1}m";
/// </summary>

[RequireComponent(typeof(UILabel))]
public class TimePresenter : MonoBehaviour
{
    public bool useLocaleFormat;
    public string format = "{0}h {1}m";

    public void Set(TimeSpan duration)
    {
        var format = GetFormat();
        // The arguments are truncated total hours, the minute part and the second part. 26 h 5 min
        // 40 s gives "26h 5m" with the default format, which ignores seconds.
        var text = string.Format(format, (int)duration.TotalHours, duration.Minutes, duration.Seconds);
        GetComponent<UILabel>().text = text;
    }

    string GetFormat()
    {
        if (useLocaleFormat)
            return Localization.Get(format);
        else
            return format;
    }
}
