/*
 * Shared message popup, created on demand from a GUI prefab. Each static entry point sets up zero,
 * one or two buttons, fills the title and message keys, and shows the popup. It returns a Handle
 * that listens on onCloseCallback to report whether the popup closed and whether it ended through
 * Cancel. Every button plays the close-popup sound.
 */
using UnityEngine;

public class NotificationPopup : UIPopupBase
{
	private const string PREFAB_PATH = "GUI/";
	private const string PREFAB_NAME = "Notification Popup";

	private static NotificationPopup _instance;

	public GameObject oneButton;
	public UILocalize singleButtonLabel;
	public GameObject twoButtons;
	public UILocalize leftButtonLabel;
	public UILocalize rightButtonLabel;

	public UILocalizeWithParam message;
	public UILocalize title;

	public SelectedButton lastSelected
	{
		get;
		private set;
	}

	/// <summary>
	/// Created once and reused; FindOrCreate's result is deactivated right away so it stays hidden
	/// until a call shows it.
	/// </summary>
	private static NotificationPopup Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = NGUIHelper.FindOrCreate<NotificationPopup>(PREFAB_PATH, PREFAB_NAME);
				_instance.gameObject.SetActive(false);
			}
			return _instance;
		}
	}

	public static Handle PopupAndQuit(string messageKey, params object[] args)
	{
		NotificationPopup popup = Instance;
		popup.SetButtons(1, "Ok");
		// Adds Application.Quit to the close callbacks, so closing this popup quits the
		// application.
		popup.onCloseCallback += Application.Quit;
		popup.ShowMessage(messageKey, args);
		return new Handle(popup);
	}

	public static Handle PopupWithNoButton(string messageKey, params object[] args)
	{
		NotificationPopup popup = Instance;
		popup.SetButtons(0);
		popup.ShowMessage(messageKey, args);
		return new Handle(popup);
	}

	public static Handle Popup(string messageKey, params object[] args)
	{
		NotificationPopup popup = Instance;
		popup.SetButtons(1, "Ok");
		popup.ShowMessage(messageKey, args);
		return new Handle(popup);
	}

	public static Handle Confirm(string messageKey, params object[] args)
	{
		NotificationPopup popup = Instance;
		popup.SetButtons(2, "Ok", "Cancel");
		popup.ShowMessage(messageKey, args);
		return new Handle(popup);
	}

	private void ShowMessage(string messageKey, params object[] args)
	{
		ShowMessage(string.Empty, messageKey, args);
	}

	/// <summary>
	/// lastSelected resets to Ok on every showing; only Cancel sets it to Cancel, so any other way
	/// of closing counts as Ok.
	/// </summary>
	private void ShowMessage(string titleKey, string messageKey, params object[] args)
	{
		title.key = titleKey;
		lastSelected = SelectedButton.Ok;
		message.key = messageKey;
		message.SetParams(args);
		Open();
	}

	/// <summary>
	/// A count of 1 or 2 shows the matching button group, labels it from buttonTexts and allows
	/// cancelling. Any other count, such as 0, hides both groups and turns allowCancel off.
	/// </summary>
	private void SetButtons(int numButtons, params string[] buttonTexts)
	{
		switch (numButtons)
		{
			case 1:
				// 버튼 하나
				oneButton.SetActive(true);
				if (twoButtons != null)
					twoButtons.SetActive(false);
				singleButtonLabel.SetKey(buttonTexts[0]);
				this.allowCancel = true;
				break;
			case 2:
				// 버튼 두개
				if (oneButton != null)
					oneButton.SetActive(false);
				twoButtons.SetActive(true);
				leftButtonLabel.SetKey(buttonTexts[0]);
				rightButtonLabel.SetKey(buttonTexts[1]);
				this.allowCancel = true;
				break;
			default:
				// 버튼 없음
				if (oneButton != null)
					oneButton.SetActive(false);
				if (twoButtons != null)
					twoButtons.SetActive(false);
				this.allowCancel = false;
				break;
		}
	}

	private void Awake()
	{
		var buttons = this.GetComponentsInChildren<UIButton>(true);
		foreach (var button in buttons)
		{
			EventDelegate.Add(button.onClick, () =>
			{
				GenericSingleton<global::SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.closePopup, true);
			});
		}
	}

	private void OnDisable()
	{
		ClearCallbacks();
	}

	public override void Cancel()
	{
		lastSelected = SelectedButton.Cancel;
		base.Cancel();
	}

	public enum SelectedButton
	{
		Ok,
		Cancel,
	}

	/// <summary>
	/// Tracks one showing: when the close callback subscribed in the constructor runs, isCanceled
	/// is fixed from lastSelected and isClosed becomes true.
	/// </summary>
	public class Handle
	{
		private NotificationPopup popup;

		public Handle(NotificationPopup popup)
		{
			this.popup = popup;
			popup.onCloseCallback += OnClose;
		}

		/// <summary>
		/// Does nothing once the popup has reported closing.
		/// </summary>
		public void Close()
		{
			if (popup == null)
				return;

			popup.Close();
		}

		/// <summary>
		/// Adds the callback straight to the popup's close callbacks, next to the one this handle
		/// registered.
		/// </summary>
		public void AddCallback(System.Action callback)
		{
			popup.onCloseCallback += callback;
		}

		private void OnClose()
		{
			isCanceled = popup.lastSelected == SelectedButton.Cancel;
			popup = null;
		}

		public bool isClosed
		{
			get
			{
				return popup == null;
			}
		}

		public bool isCanceled
		{
			get;
			private set;
		}
	}
}
