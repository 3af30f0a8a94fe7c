using System;
using UnityEngine;

/// <summary>
/// A popup window: Open shows the object and reports it to the BackButtonProcessor, Close hides it,
/// reports it and fires onCloseCallback. The Back key cancels the popup on top through Cancel.
/// Used as a base class, or as a component beside a popup script (RequireComponent).
/// </summary>
public class UIPopupBase : MonoBehaviour
{
	/// <summary>
	/// Set by the BackButtonProcessor that woke last; null when the scene holds none.
	/// </summary>
	public static BackButtonProcessor manager;

	/// <summary>
	/// Whether Back (Cancel) may close the popup.
	/// </summary>
	public bool allowCancel = true;

	/// <summary>
	/// Fires on every Close. It is not cleared by closing, so handlers added once (in Start) stay;
	/// ClearCallbacks removes them.
	/// </summary>
	public Action onCloseCallback;

	/// <summary>
	/// Shows the popup. The returned WaitUntil ends when the popup is closed (hidden or destroyed).
	/// </summary>
	public WaitUntil Open()
	{
		gameObject.SetActive(true);
		if (manager != null)
		{
			// A popup opened again moves to the top instead of standing twice in the stack.
			manager.PopupClosed(this);
			manager.PopupOpened(this);
		}
		return new WaitUntil(IsClosed);
	}

	/// <summary>
	/// Another name for Open.
	/// </summary>
	public WaitUntil OpenPopup()
	{
		return Open();
	}

	/// <summary>
	/// Closing a popup that is already hidden does nothing.
	/// </summary>
	public void Close()
	{
		if (gameObject.activeSelf == false)
			return;
		// The handlers are taken before hiding, because a popup may clear them in OnDisable
		// (NotificationPopup); they still fire for this close.
		Action callback = onCloseCallback;
		gameObject.SetActive(false);
		if (manager != null)
			manager.PopupClosed(this);
		if (callback != null)
			callback();
	}

	/// <summary>
	/// Called by the Back key on the popup on top.
	/// </summary>
	public virtual void Cancel()
	{
		if (allowCancel)
			Close();
	}

	public void ClearCallbacks()
	{
		onCloseCallback = null;
	}

	private bool IsClosed()
	{
		return this == null || gameObject.activeSelf == false;
	}

	private void OnDisable()
	{
		// A popup hidden without Close (or with its parent) leaves the Back stack too. Subclasses
		// with their own OnDisable go through Close for this.
		if (manager != null)
			manager.PopupClosed(this);
	}
}
