/*
 * Shows one InventoryItem as a UIToggle. Set binds the item, reports its type and gives market
 * buttons fixed slot names. A toggle change activates or deactivates the item, redraws through the
 * onActive, onBlock and onUse events, and, if the change came from a press on this button, plays a
 * sound and sends OnButtonClicked up from the parent. UpdateButtonStatus lets the presenter pull
 * the item's status back into the toggle.
 */
using UnityEngine;

[SelectionBase]
public class ItemButton : SimpleListElementPresenter<InventoryItem>
{
	[SerializeField] UIToggle button;

	InventoryItem item;

	public PresentIntValue presentItemType;
	public ToggleEvent onActive;
	public ToggleEvent onBlock;
	public PresentEvent onUse;

	void Awake()
	{
		// The change handler is attached in Awake, before any toggle change can arrive.
		EventDelegate.Add(button.onChange, OnToggleChange);
	}
	public override void Set(int index, InventoryItem item)
	{
		this.item = item;
		Present(item.type);

		// Market items of the six listed types are renamed Slot1 to Slot6; card items and other
		// types keep their names.
		if (item.isCardItem == false)
		{
			if (item.type == (int)MarketType.Bomb_item_1)
				gameObject.name = "Slot1";
			
			if (item.type == (int)MarketType.Cut_Off)
				gameObject.name = "Slot2";

			if (item.type == (int)MarketType.Bomb_item_2)
				gameObject.name = "Slot3";

			if (item.type == (int)MarketType.Freeze)
				gameObject.name = "Slot4";

			if (item.type == (int)MarketType.Bomb_item_3)
				gameObject.name = "Slot5";

			if (item.type == (int)MarketType.Growth)
				gameObject.name = "Slot6";	
		}
	}

	void Present(int type)
	{
		presentItemType.Invoke(type);
	}

	void OnToggleChange()
	{
		// The toggle can change before Set binds an item; that change is ignored.
		if (item == null)		{ return; }

		// Activate can refuse a Blocked or Disabled item, so the redraw reads the item's status
		// rather than the toggle value.
		item.Activate(button.value);
		UpdateButtonStatus(item.status);

		NotifyToParent();
	}

	/// <summary>
	/// Goes on only when the current touch pressed this very toggle, so value changes made from
	/// code do not send OnButtonClicked or play a sound.
	/// </summary>
	void NotifyToParent()
	{
		var mouse = UICamera.currentTouch;
		if (mouse == null) { return; }
		var pressed = mouse.pressed;

		bool hasPressEvent = pressed != null && pressed == button.gameObject;
		if (hasPressEvent == false) { return; }

		PlayButtonSound(button.value);

		transform.parent.SendMessageUpwards("OnButtonClicked");
	}

	public void UpdateButtonStatus()
	{
		// After the Disabled case turns this component off, later calls return here, so onUse
		// fires only once.
		if (isActiveAndEnabled == false) { return; }

		InventoryItem.Status status = item.status;

		bool itemActive = status == InventoryItem.Status.Active;
		bool isSameStatus = itemActive == button.value;
		bool invalidState = button.isActiveAndEnabled && isSameStatus == false;

		// When the enabled toggle disagrees with the item, setting its value lets the toggle's
		// change handling redraw through OnToggleChange; otherwise the redraw happens directly.
		if (invalidState) { button.value = itemActive; }
		else { UpdateButtonStatus(status); }
	}

	void UpdateButtonStatus(InventoryItem.Status newStatus)
	{
		switch (newStatus)
		{
			case InventoryItem.Status.Idle:
				onActive.Invoke(false);
				onBlock.Invoke(false);
				break;
			case InventoryItem.Status.Active:
				onActive.Invoke(true);
				onBlock.Invoke(false);
				break;
			case InventoryItem.Status.Blocked:
				onActive.Invoke(false);
				onBlock.Invoke(true);
				break;
			case InventoryItem.Status.Disabled:
				onUse.Invoke();
				// Turning the component off makes later UpdateButtonStatus calls return early.
				enabled = false;
				break;
		}
	}

	void PlayButtonSound(bool toEnable)
	{
		// Plays the select sound when the toggle turns on and the cancel sound when it turns off.
		string sfx = toEnable ? StaticData.SoundArchive.Instance.selectItem
		                      : StaticData.SoundArchive.Instance.cancelSelectItem;
		GenericSingleton<SoundManager>.Instance.PlaySoundEffect(sfx, true);
	}
}
