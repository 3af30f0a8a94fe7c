/*
 * A game-scene tutorial popup that relays input and turn-finish notifications to inspector events,
 * listening for turn finish only while enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class InGameTutorialPopup : TutorialPopup {
	public bool pauseGame;
	public UnityEvent onEveryInput;
	public UnityEvent onTurnFinish;

	protected override void OnEnable() {
		base.OnEnable();
		InGameEvents.onTurnFinish += OnTurnFinish;
	}

	void OnDisable() {
		InGameEvents.onTurnFinish -= OnTurnFinish;
	}

	public void UnpauseGame() {
		pauseGame = false;
	}

	public void OnEveryInput() {
		onEveryInput.Invoke ();
	}

	public void OnTurnFinish() {
		onTurnFinish.Invoke ();
	}
}
