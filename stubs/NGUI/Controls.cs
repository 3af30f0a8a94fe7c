// Stand-in replacing NGUI's controls (UIButton, UIButtonScale, UIToggle, UIEventTrigger, UIInput,
// UIPopupList, UIProgressBar, UITextList). They keep their value and run their EventDelegate lists
// when the engine delivers OnClick / OnPress / OnDrag... to their object (see UICamera for the feed).
using System.Collections.Generic;
using UnityEngine;

static class NGUIControl
{
	/// <summary>A control reacts only while its object is active and its collider (if any) is on.</summary>
	public static bool Reachable(Component c)
	{
		if (c == null || !c.gameObject.activeInHierarchy) return false;
		var col = c.GetComponent<Collider>();
		return col == null || col.enabled;
	}
}

/// <summary>
/// Unlike NGUI's UIButton, which tints its target on hover and press, this stub changes no colours;
/// it only runs onClick.
/// </summary>
public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;

	/// <summary>Off also turns the collider off, as NGUI does, so the button ignores touches.</summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			var col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled || !gameObject.activeInHierarchy) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

/// <summary>Scales tweenTarget to `pressed` while pressed and back to its own scale on release.</summary>
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

	Transform mTarget;
	Vector3 mScale;

	/// <summary>
	/// The scale is set at once here, where NGUI tweens it over a short duration.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		var t = tweenTarget != null ? tweenTarget : transform;
		if (t != mTarget) { mTarget = t; mScale = t.localScale; }
		t.localScale = isPressed ? Vector3.Scale(mScale, pressed) : mScale;
	}
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mStarted;

	/// <summary>Before Start it only changes the starting state; afterwards it switches and notifies.</summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone || !gameObject.activeInHierarchy) Set(value, true);
		}
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive, true);
	}

	void OnClick()
	{
		if (enabled && NGUIControl.Reachable(this) && mStarted) value = !value;
	}

	public void Set(bool state, bool notify = true)
	{
		if (!mStarted) { startsActive = state; return; }
		if (mIsActive == state) return;
		// Turning one on turns the others of its group off first.
		if (state && group != 0)
			foreach (var other in list.ToArray())
				if (other != this && other != null && other.group == group && other.mIsActive) other.Set(false, notify);
		mIsActive = state;
		// The active sprite's alpha jumps straight to 1 or 0; NGUI fades it with a tween unless
		// the toggle is set to switch instantly.
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (!notify) return;
		var previous = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = previous; }
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();

	void Run(List<EventDelegate> list)
	{
		if (current != null || !NGUIControl.Reachable(this)) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}

	void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }
	void OnClick() { Run(onClick); }
	void OnDragStart() { Run(onDragStart); }
}

/// <summary>
/// No keyboard input reaches this stub, unlike NGUI's UIInput; value changes only through the value
/// and text setters, and the class itself never runs onSubmit.
/// </summary>
public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	string mDefaultText;

	/// <summary>Shown on the label while the value is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText ?? (label != null ? label.text : ""); }
		set { mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set
		{
			if (mDefaultText == null && label != null && string.IsNullOrEmpty(mValue)) mDefaultText = label.text;
			value = value ?? "";
			if (value == mValue) { UpdateLabel(); return; }
			mValue = value;
			UpdateLabel();
			Notify(onChange);
		}
	}

	public string text { get { return value; } set { this.value = value; } }

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value) selection = this;
			else if (selection == this) selection = null;
		}
	}

	void Notify(List<EventDelegate> list)
	{
		var previous = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = previous; }
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? (mDefaultText ?? label.text) : mValue;
	}
}

/// <summary>
/// Clicking opens no list here, unlike NGUI's UIPopupList; the choice changes only by setting
/// value.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public UILabel textLabel;
	public bool isLocalized;

	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = isLocalized && value != null ? Localization.Get(value) : value;
			var previous = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = previous; }
		}
	}

	/// <summary>The data object added with the selected item.</summary>
	public object data
	{
		get
		{
			int index = items.IndexOf(mSelectedItem);
			return index >= 0 && index < itemData.Count ? itemData[index] : null;
		}
	}

	public void Clear() { items.Clear(); itemData.Clear(); }

	public void AddItem(string text) { AddItem(text, null); }

	public void AddItem(string text, object data)
	{
		items.Add(text);
		itemData.Add(data);
	}
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>
	/// No foreground widget is filled or resized from this value, as NGUI's bar does; only onChange
	/// sees it.
	/// </summary>
	[SerializeField] float mValue = 1f;

	/// <summary>0..1; a change runs onChange.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			var previous = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = previous; }
		}
	}
}

/// <summary>Keeps the added lines (at most paragraphHistory) and shows them on textLabel.</summary>
public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	public int paragraphHistory = 100;

	readonly List<string> mParagraphs = new List<string>();

	public void Add(string text)
	{
		mParagraphs.Add(text);
		if (mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
		if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
	}
}
