/*
 * Fills a text list from a text asset on Start, one entry per line split at '\n'.
 */
using UnityEngine;

public class TermTextList : MonoBehaviour
{
	public UITextList textList;
	public TextAsset textFile;
	
	void Start ()
	{
		if(textList != null && textFile != null)
		{
			string text = textFile.text;
			string[] texts = text.Split(new char[]{'\n'});
			
			for(int i= 0; i < texts.Length; ++i)
				textList.Add(texts[i]);
		}
	}
}
