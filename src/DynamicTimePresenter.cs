/*
 * Turns a TimeSpan into localized text such as hours, minutes and seconds and passes it to
 * presentValue. It can optionally wrap the text in a localized format with {0}. Either only a
 * rounded-up hour count is shown, or up to maxComponent units, from largest to smallest.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class DynamicTimePresenter : MonoBehaviour 
{
	const string hours = "Hours";
	const string minutes = "Minutes";
	const string seconds = "Seconds";

	struct Value
	{
		public readonly int value;
		public readonly string suffix;

		public Value(int value, string suffix) {
			this.value = value;
			// The suffix given is a localization key, and the stored text is already translated.
			this.suffix = Localization.Get (suffix);
		}
	}
	
	public string localizationKey;
	public PresentStringValue presentValue;
	public bool onlyHours;
	/// <summary>
	/// How many units are shown when onlyHours is off.
	/// </summary>
	public int maxComponent = 1;

	public void Set (TimeSpan duration)
	{
		var text = BuildText (duration);
		text = ApplyFormat (text);
		presentValue.Invoke (text);
	}

	string BuildText (TimeSpan duration)
	{
		var builder = new StringBuilder ();
		if (onlyHours) {
			var h = (int)duration.TotalHours;
			var m = duration.Minutes;
			var s = duration.Seconds;
			// Any leftover minutes or seconds round up, so 1 h 30 m shows 2 hours and 2 h exactly
			// stays 2.
			if(m>0 || s>0) 
				h++;
			var value = new Value(h, hours);
			builder.Append (value.value);
			builder.Append (value.suffix);
		} else {
			var componentCount = maxComponent;
			var values = GetValues (duration);
			// Takes units until maxComponent is used up or none are left. With 1 h 5 m 3 s and
			// maxComponent 2 it shows hours then minutes.
			while (componentCount-- > 0 && values.MoveNext ()) {
				var value = values.Current;
				builder.Append (value.value);
				builder.Append (value.suffix);
			}
		}
		return builder.ToString ();
	}
	
	string ApplyFormat (string text)
	{
		if(string.IsNullOrEmpty(localizationKey))
			return text;
		// A missing or unknown key leaves the bare text.
		if (!Localization.Exists(localizationKey))
			return text;
		var format = Localization.Get (localizationKey);
		return string.Format (format, text);
	}

	/// <summary>
	/// Hours and minutes appear only when above zero, but seconds always come last. So 2 h 0 m 7 s
	/// gives hours then seconds, and zero gives "0" seconds.
	/// </summary>
	IEnumerator<Value> GetValues (TimeSpan duration)
	{
		var totalHours = (int)duration.TotalHours;
		if(totalHours > 0) {
			yield return new Value (totalHours, hours);
		}
		var min = duration.Minutes;
		if(min > 0) {
			yield return new Value (min, minutes);
		}		
		yield return new Value (duration.Seconds, seconds);
	}
}
