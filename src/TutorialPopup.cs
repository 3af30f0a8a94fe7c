/*
 * Base for tutorial popups whose children are the messages, shown one at a time. On Awake it
 * applies the ControlPanel font size, line spacing and balloon size to every label, and the dim
 * colour to matching sprites. Each enable hides all children and shows the first. Each Next call
 * hides the shown child and shows the following one, destroying the popup once none remain.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public abstract class TutorialPopup : MonoBehaviour {
	static readonly string[] excludeName = new []{
		"InputBlocker"
	};

	IEnumerator<GameObject> messages;
	
	void Awake() {
		UILabel[] labels = GetComponentsInChildren<UILabel>(true);
		foreach (UILabel label in labels)
			AdjustBalloonSize(label);
		
		Color dimColor = ControlPanel.Instance.dimColor;
		UISprite[] sprites = GetComponentsInChildren<UISprite>(true);
		foreach(UISprite sprite in sprites)
			AdjustDimColor(sprite, dimColor);
	}
	
	static void AdjustBalloonSize(UILabel label) {
		label.fontSize = ControlPanel.Instance.fontSize;
		label.spacingY = ControlPanel.Instance.lineSpacing;
		UIWidget sprite = FindBalloonSprite(label);
		if (sprite == null)
			return;
		int w = Mathf.FloorToInt(ControlPanel.Instance.balloonSize.x);
		int h = Mathf.FloorToInt(ControlPanel.Instance.balloonSize.y);
		// Keeps the padding between balloon and label: a 400-wide sprite with a 360-wide label and
		// a balloon width of 512 gives a 472-wide label. This must run before sprite.width
		// changes.
		label.width = w - (sprite.width - label.width);
		label.height = h;
		sprite.width = w;
		sprite.height = h;
	}
	
	static UIWidget FindBalloonSprite(UILabel label) {
		Transform parent = label.transform.parent;
		foreach(Transform t in parent) {
			if(t.name == "Balloon")
				return t.GetComponent<UIWidget>();
		}
		return null;
	}

	static void AdjustDimColor(UISprite sprite, Color newColor) {
		if (sprite.spriteName != "WhiteDim")
			return;
		if (Array.Exists(excludeName, name => sprite.name == name))
			return;
		sprite.color = newColor;
	}
	
	protected virtual void OnEnable() {
		foreach(Transform t in transform)
			t.gameObject.SetActive(false);
		messages = GetChildren();
		Next();
	}
	
	IEnumerator<GameObject> GetChildren() {
		Transform parent = transform;
		for(int i=0; i<parent.childCount; i++) {
			Transform child = parent.GetChild(i);
			yield return child.gameObject;
		}
	}
	
	public virtual void Next() {
		if(messages.Current != null) {
			messages.Current.SetActive(false);
		}
		if(messages.MoveNext() == false) {
			Destroy(gameObject);
		}
		if (messages.Current != null) {
			messages.Current.SetActive(true);
		}
	}
}
