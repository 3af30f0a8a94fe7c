using System.Collections.Generic;
using UnityEngine;

public class BackButtonProcessor : MonoBehaviour
{
	public string defaultProcess;
	public GameObject defaultReceiver;
	/// <summary>
	/// The top of the stack is the most recently opened popup, and Back cancels it.
	/// </summary>
	private Stack<UIPopupBase> popupStack = new Stack<UIPopupBase>();

	private void Awake()
	{
		// The last BackButtonProcessor to wake becomes the one popups report to.
		UIPopupBase.manager = this;
		if (defaultReceiver == null)
			defaultReceiver = this.gameObject;
	}

	private void OnDestroy()
	{
		// Only the current manager clears it, so destroying an older processor does not unhook a
		// newer one.
		if (UIPopupBase.manager == this)
			UIPopupBase.manager = null;
	}

	/// <summary>
	/// 팝업 UI가 Alive(=모든 처리가 끝난 Active상태)가 되면 호출된다.
	/// Back버튼을 눌렀을 때, 선두에 있는 팝업이 Cancel 처리 되어야 하므로,
	/// 선두에 추가되어 있어야 한다.
	/// </summary>
	/// <param name="popup">UIPopupBase</param>
	public void PopupOpened(UIPopupBase popup)
	{
		popupStack.Push(popup);
	}

	public int PopupCount()
	{
		return popupStack.Count;
	}

	/// <summary>
	/// OnDisable이 불릴 때 호출.
	/// 팝업이 스택의 중간에 있을 수 있으므로,
	/// 중간에 소실 된 경우 Popup까지 Stack을 Pop한다.
	/// </summary>
	/// <param name="popup"></param>
	public void PopupClosed(UIPopupBase popup)
	{
		// Unknown or already-removed popups are ignored, so a double close is harmless.
		if (popupStack.Contains(popup) == false)
			return;

		UIPopupBase top = popupStack.Peek();
		if (top != popup)
		{
			Stack<UIPopupBase> stack = new Stack<UIPopupBase>();
			// Popups above the closed one are lifted off and then pushed back, so their order is
			// kept. The Contains check guarantees the loop ends before the stack empties.
			while (top != popup)
			{
				stack.Push(top);
				popupStack.Pop();
				top = popupStack.Peek();
			}
			popupStack.Pop();
			while (stack.Count > 0)
			{
				popupStack.Push(stack.Peek());
				stack.Pop();
			}
		}
		else
			popupStack.Pop();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			OnBackButtonPressed();
	}

	private void OnBackButtonPressed()
	{
		if (popupStack.Count > 0)
		{
			CancelPopupWindowOnTop();
		}
		else
		{
			DoDefaultBackButtonProcess();
		}
	}

	private void CancelPopupWindowOnTop()
	{
		UIPopupBase popup = popupStack.Peek();
		popup.Cancel();
	}

	private void DoDefaultBackButtonProcess()
	{
		if (string.IsNullOrEmpty(defaultProcess))
			return;
		// SendMessage needs a method with that exact name on the receiver, or Unity logs an error.
		defaultReceiver.SendMessage(defaultProcess);
	}

	private string DumpStack()
	{
		string stackInfo = string.Empty;
		foreach (var popup in popupStack)
			stackInfo += popup.name + "\n";
		stackInfo += "----- bottom -----";
		return stackInfo;
	}
}
