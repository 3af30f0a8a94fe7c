/*
 * Draws a highlight frame over a target button found by path, and can first show a text toggle for
 * a configured time. Each frame it re-centres and resizes its widget to the target collider's
 * bounds. On click it can forward the click to that collider before invoking its own event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

[RequireComponent(typeof(UIWidget), typeof(BoxCollider))]
public class TutorialGuide : MonoBehaviour {
	Collider button;
	UIWidget widget;
	public int margin;
	public string targetPath;
	public UIToggle toggle;
	public UnityEvent onClick;
	public bool forwardTouchEvent = true;

	void Awake () {		
		widget = GetComponent<UIWidget> ();
		if(!string.IsNullOrEmpty(targetPath)) {
			Transform target = Util.FindObjectByPath (targetPath);
			button = target.GetComponentInChildren<Collider> ();
		}
	}

	IEnumerator Start() {
		if (toggle != null) {
			toggle.value = true;
			yield return new WaitForSeconds (ControlPanel.Instance.timeToShowText);
			toggle.value = false;
		}
		if (button == null)
			yield break;
		while (true) {
			HighlightTarget ();
			yield return null;
		}
	}

	void HighlightTarget() {
		Collider button = this.button;
		Bounds bounds = button.bounds;
		transform.position = bounds.center;
	
		// Bounds are in world space, so the size is converted into this transform's local space;
		// for example, a local width of 100.3 with a margin of 20 gives floor(120.8) = 120.
		Vector3 localSize = transform.InverseTransformVector (bounds.size);
		widget.width = Mathf.FloorToInt( localSize.x + margin + 0.5f );
		widget.height = Mathf.FloorToInt ( localSize.y + margin + 0.5f );
		widget.pivot = UIWidget.Pivot.Center;
		widget.MakePixelPerfect ();
	}

	void OnClick() {
        bool requirePropagation = forwardTouchEvent && button != null;
        if (requirePropagation) {
            button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        onClick.Invoke(); 
	}
}
