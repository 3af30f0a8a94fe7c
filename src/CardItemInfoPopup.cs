/*
 * Shows one card's details and handles the presenter's equip callback. It closes the popup, then
 * either opens the slot list for a card already in a slot or starts equipping by type.
 */
using UnityEngine;

[SelectionBase]
public class CardItemInfoPopup : UIPopupBase {

	public LobbyCardInventoryPresenter list;
	public CardItemInfoPresenter presenter;

    public CardLevelUpInfoPopup levelUpInfoPopup;

	CardItemInfo info;

	private void Awake() {
		// Subscribed once in Awake, so each Show reuses the same handler.
		presenter.onEquipCallback += OnEquip;
	}

	public void Show(CardItemInfo item) {
		info = item;
		presenter.Set(item);
		Open();
	}

	private void OnEquip(CardItemInfo item) {

		if(list == null) {
			return;
		}

		Close();

		// 슬롯에 이미 들어있는 카드라면
		if(item.equippedPosition >= 0) {
			// OnEmptyDeckClicked는 해당 덱 파라매터를 받아
			// 장착중인 리스트를 보여준다.
			list.OnEmptyDeckClicked(item.equippedPosition);
		} else {
			list.OnEquipButtonClicked(item.type);
		}

		SoundManager.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.equipCardButton, true);
	}

    public void ShowLevelUpInfo() {

        if (info != null) {
            // Does nothing until Show has stored a card.
            levelUpInfoPopup.Show(info, 1);
        }
        
    }
}
