/*
 * Wraps one card id and amount as a CardItemInfo holding a single color entry. The amount is
 * stored as exp, and level, level-up gold and required exp are fixed at zero. The indexer and the
 * enumerator expose only that entry. equippedPosition is -1, and grade comes from the static card
 * archive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class CardIncrements : CardItemInfo {
	private IndividualCardIncrements increments;

	public CardIncrements(CardId id, int amount) {
		// An id for a slot carries no amount, so the exp becomes 0.
		if (id.isSlot) {
			amount = 0;
		}

		increments = new IndividualCardIncrements(id, amount);
	}

	public IndividualCardInfo this[int color] {
		get {
			// Any color other than the wrapped one returns null.
			return color == increments.color ? increments : null;
		}
	}

	public int equippedPosition {
		get { return -1; }
	}
	
	public CardGrade grade {
		get { return StaticData.CardItemDataArchive.GetGrade(increments.type); }
	}
	
	public int type {
		get { return increments.type; }
	}

	public IEnumerator<IndividualCardInfo> GetEnumerator() {
		yield return increments;
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}

	private class IndividualCardIncrements : IndividualCardInfo {
		public IndividualCardIncrements (CardId id, int amount) {
			this.id = id.rawId;
			type = id.type;
			color = id.color;
			hasSlot = id.isSlot;
			this.exp = amount;
		}

		public string id { get; private set; }
		public int type { get; private set; }
		public int color { get; private set; }
		public int exp { get; private set; }
		public bool hasSlot { get; private set; }
		
		public int level {
			get { return 0; }
		}
		public int levelupGold {
			get { return 0; }
		}
		public int requireExp {
			get { return 0; }
		}
	}
}
