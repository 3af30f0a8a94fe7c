/*
 * Draws one deck slot from an int. The locked marker shows the unlock level looked up for the slot
 * index. The empty marker turns on the empty state. Any other value is a card type: its sprite is
 * set, and the levelUp toggle reports whether any owned card of that type has enough experience.
 * Button clicks are passed to the parent deck presenter's OnClick.
 */
using UnityEngine;

public class CardInDeck : SimpleListElementPresenter<int> {

	public CardItemSprite sprite;
	public ToggleEvent onEmpty;

	public PresentIntValue presentUnlockLevel;

    public ToggleEvent newSlot;
    public ToggleEvent levelUp;

	public const int empty = 0;
	public const int locked = -1;

	public void NewSlot() {
		newSlot.Invoke(true);
	}

    public override void Set(int index, int cardType) {
		
		if(cardType == locked) {
			PresentAsLocked(index);
			return;
		}

		var isEmpty = cardType == empty;
		onEmpty.Invoke(isEmpty);
		if(isEmpty) {
			return;
		}
		
		if(sprite == null) {
			sprite = GetComponent<CardItemSprite>();
		}

		sprite.Set(cardType);

        var levelUpAvailable = false;

        var card = LocalPlayerController.Instance.cardItems.Find(data => data.type == cardType);

        if(card != null) {
            foreach(var slot in card) {
                // Entries with requireExp of zero or less never count, so they cannot turn the
                // levelUp toggle on.
                if(slot.requireExp > 0 && slot.exp >= slot.requireExp) {
                    levelUpAvailable = true;
                    break;
                }
            }

            // Only called when an owned card of this type exists, so otherwise the toggle keeps
            // its previous state.
            levelUp.Invoke(levelUpAvailable);
        }
    }

	private void PresentAsLocked(int index) {
		onEmpty.Invoke(true);
		var level = StaticData.DeckSizeTable.GetUnlockLevel(index);
		presentUnlockLevel.Invoke(level);
	}

	public void OnButtonClicked() {
		var presenter = GetComponentInParent<CardDeckPresenter>();
		if(presenter == null) {
			return;
		}

		presenter.OnClick(this);
	}
}
