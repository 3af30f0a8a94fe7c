/*
 * Base for label presenters: it holds the target label and works out the format string to show
 * values with. Subclasses supply defaultFormat.
 */
using UnityEngine;

public abstract class BasePresenter : MonoBehaviour 
{
	[SerializeField]
	protected UILabel label;
	
	[SerializeField]
	bool useLocalizedFormat;
	
	[SerializeField]
	string format;
	
	/// <summary>
	/// Unity editor reset: takes the UILabel on this object and the subclass default.
	/// </summary>
	void Reset()
	{
		label = GetComponent<UILabel>();
		format = defaultFormat;	
	}
	
	/// <summary>
	/// An empty format falls back to the default. With useLocalizedFormat the stored format is used
	/// as a localization key rather than as the text itself.
	/// </summary>
	protected string GetFormat()
	{
		if(string.IsNullOrEmpty(format))
			return defaultFormat;
		if(useLocalizedFormat)
			return Localization.Get(format);
		return format;
	}
	
	protected abstract string defaultFormat {get;}
}
