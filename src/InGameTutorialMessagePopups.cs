/*
 * Steps through an array of popup prefabs, spawning the next one under the in-game GUI root on
 * each ShowMessage call and forwarding input to the current popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameTutorialMessagePopups {
	IEnumerator<InGameTutorialPopup> iterator;
	InGameTutorialPopup instance;
	readonly WaitWhile wait;

	public InGameTutorialMessagePopups(InGameTutorialPopup[] source) {
		iterator = ((IEnumerable<InGameTutorialPopup>)source).GetEnumerator();
		wait = new WaitWhile(DoesGamePaused);
	}

	void MoveNext() {
		if(iterator.MoveNext() == false) {
			instance = null;
			return;
		}
		GameObject root = GenericSingleton<InGameGUIManager>.Instance.gameObject;
		GameObject prefab = iterator.Current.gameObject;
		GameObject newObj = NGUITools.AddChild(root, prefab);
		instance = newObj.GetComponent<InGameTutorialPopup>();
	}

	public bool DoesGamePaused() {
		const bool isGamePaused = true;
		return instance != null && instance.pauseGame == isGamePaused;
	}

	/// <summary>
	/// Callers yield the returned instruction, which keeps waiting while the current popup has
	/// pauseGame set; once the array runs out, instance is null and it finishes at once.
	/// </summary>
	public CustomYieldInstruction ShowMessage() {
		MoveNext();
		return wait;
	}

	public void OnEveryInput() {
		if(instance == null)
			return;
		instance.OnEveryInput();
	}
}
