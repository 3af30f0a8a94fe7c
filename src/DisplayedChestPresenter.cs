/*
 * Shows one shop chest's type, cost and arena index. With no popup assigned, a click opens the
 * chest directly through the lobby GUI; otherwise it shows the popup at a chosen position.
 */
using UnityEngine;

public class DisplayedChestPresenter : SimpleListElementPresenter< StaticData.ShopSaleList.ShopChest > 
{
	public ChestOpenPopup popup;
	public Transform popupPosition;
	public PresentIntValue presentItemType;
	public PresentIntValue presentPrice;
	public PresentIntValue presentArenaIndex;
	StaticData.ShopSaleList.ShopChest source;

	public override void Set (int index, StaticData.ShopSaleList.ShopChest source)
	{
		this.source = source;
		presentItemType.Invoke((int)source.type);
		presentPrice.Invoke(source.costToOpen);
		presentArenaIndex.Invoke(StaticData.ArenaArchive.GetIndex(source.arena));
	}

	public void OnButtonClicked()
	{
		if(popup == null)
		{
			LobbyGUIManager.Instance.OpenChest(source.id, source.costToOpen);
		}
		else
		{
			if(popupPosition == null)
			{
				// Falls back to this element's own transform and keeps it for later clicks.
				popupPosition = transform;
			}

			popup.Show(source, popupPosition.position);
		}
	}
}
