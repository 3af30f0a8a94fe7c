/*
 * Copies a text asset into a label on Start, when both are assigned.
 */
using UnityEngine;

public class TermText : MonoBehaviour
{
	public UILabel textArea;
	public TextAsset textAsset;
	
	void Start ()
	{
		if(textArea != null && textAsset != null)
			textArea.text = textAsset.text;
	}
}
