/*
 * Shows a current and a maximum value both as text and as a progress bar fill, with special
 * handling for a maximum of zero.
 */
using UnityEngine;

public class RatioPresenter : BasePresenter {

    public UIProgressBar bar;

    protected override string defaultFormat
    {
        get
        {
            return "{0} / {1}";
        }
    }
    void Init()
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }

        if (bar == null)
        {
            bar = GetComponent<UIProgressBar>();
        }
    }

    public void Set(float current, float max)
    {
        // Looks up components on this object only when neither field was assigned. If one was
        // assigned, the other stays null and its part is skipped.
        bool init = label == null && bar == null;
        if (init)
        {
            Init();
        }
        SetLabel(current, max);
        SetBar(current, max);
    }

    void SetLabel(float current, float max)
    {
        if (label == null)
        {
            return;
        }
        // A zero maximum prints Max in its place: with the default format, Set(3, 0) gives "3 /
        // Max".
        if (max == 0)
        {
            label.text = string.Format(GetFormat(), current, "Max");
        }
        else
        {
            label.text = string.Format(GetFormat(), current, max);
        }
    }

    public virtual void SetBar(float current, float max)
    {
        if (bar == null)
        {
            return;
        }
        // Avoids dividing by zero. Otherwise Set(3, 4) fills the bar to 0.75.
        if (max == 0)
        {
            bar.value = 0;
        }
        else
        {
            bar.value = current / max;
        }
    }
}
