/*
 * Holds one card type's entries in a dictionary keyed by color, built either from a JSON node or
 * by copying another CardItemInfo. Add merges another item's entries by color: it adds exp to
 * existing entries and inserts new colors. Each IndividualCardInfoImpl derives its level from
 * level, exp and slot flag, then looks up required exp and level-up gold, so changes to level or
 * exp go through SetLevelDatas to keep those values in step. Sort orders by grade, then by type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class CardItemInfoImpl: CardItemInfo {
	public CardItemInfoImpl() 
	{
	}

	public int type { get; private set; }
	public int equippedPosition { get; private set; }
	public CardGrade grade { get; private set; }

	public IndividualCardInfoImpl this[int color] {
		get {
			if (!forEachColors.ContainsKey(color))
				return null;

			return forEachColors[color];
		}
	}
	
	IndividualCardInfo CardItemInfo.this [int color] {
		get { return this[color]; }
	}

	public IEnumerator<IndividualCardInfo> GetEnumerator() {
		foreach(var card in forEachColors) {
			yield return card.Value;
		}
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}

	public void Add(CardItemInfo increaments) {
		// An item of a different type is ignored entirely.
		if (this.type != increaments.type)
			return;
		
		foreach(var increament in increaments) {
			var color = increament.color;
			var card = this[color];
			if (card == null) {
				// When the increment is already an IndividualCardInfoImpl, Convert stores that
				// same object rather than a new one.
				forEachColors[color] = Convert(increament);
				continue;
			}
			
			// For an existing color, the exp is summed and the slot flag is ORed.
			card.Add(increament);
		}
	}

	private IDictionary<int, IndividualCardInfoImpl> forEachColors;

	public static CardItemInfoImpl Convert(CardItemInfo source) {
		// A source that is already a CardItemInfoImpl is returned as is, not rebuilt.
		CardItemInfoImpl cast = source as CardItemInfoImpl;
		if (cast != null)
			return cast;

		cast = new CardItemInfoImpl();
		cast.type = source.type;
		cast.grade = source.grade;
		cast.forEachColors = CopyIndividualCardInfos(source);
		cast.equippedPosition = VerifyEquipPosition(source.type, source.equippedPosition);
		return cast;
	}

	static IDictionary<int, IndividualCardInfoImpl> CopyIndividualCardInfos(IEnumerable<IndividualCardInfo> source) {
		var copies = new Dictionary<int, IndividualCardInfoImpl>();
		foreach(var card in source) {
			// Dictionary.Add throws if the source yields the same color twice.
			copies.Add(card.color, Convert(card));
		}
		return copies;
	}

	public static IndividualCardInfoImpl Convert(IndividualCardInfo source) {
		var cast = source as IndividualCardInfoImpl;
		if (cast != null)
			return cast;
		
		return new IndividualCardInfoImpl(source);
	}

	public static CardItemInfoImpl Convert(object jsonNode) {
		var jsonObject = jsonNode as Dictionary<string, object>;
		if (jsonObject == null)
			return null;
		int type;
		// Without a readable item_type, no card is built.
		if (!JsonUtil.GetIntValue(jsonObject, "item_type", out type))
			return null;

		CardItemInfoImpl card = new CardItemInfoImpl();
		card.type = type;
		card.grade = StaticData.CardItemDataArchive.GetGrade(type);
		card.forEachColors = ConvertIndividualCardInfos(type, jsonObject);

		var equippedPosition = -1;
		// equipped_position is read only when HasAnySlot reports true; otherwise the card stays at
		// -1.
		if (CardItemInfoPresenter.HasAnySlot(card))
		    equippedPosition = JsonUtil.GetIntValue(jsonObject, "equipped_position", -1);
		card.equippedPosition = VerifyEquipPosition(type, equippedPosition);

		// A type that is not active returns null, even though the card was fully built.
		if (!StaticData.CardItemDataArchive.IsActivateCard(type))
			return null;

		return card;
	}

	static int VerifyEquipPosition(int type, int equipPosition) {
		// A negative position such as -1 passes through unchanged.
		if (equipPosition < 0)
			return equipPosition;

		// A position of zero or more for a type that is not in ItemArchive becomes -1.
		if (!StaticData.ItemArchive.Exist(type))
			return -1;

		var combat = LocalPlayer.Lobby.combat;
		if (combat == null)
			return equipPosition;

		return equipPosition;
	}

	public void Equip(int position) {
		equippedPosition = VerifyEquipPosition(type, position);
	}

	static IDictionary<int, IndividualCardInfoImpl> ConvertIndividualCardInfos(int type, Dictionary<string, object> jsonObject) {
		// The list index is the color, and null entries are skipped, so [a, null, b] yields colors
		// 0 and 2 only.
		var optional = JsonUtil.GetJsonNode<List<object>>(jsonObject, "for_each_color");
		var cards = new Dictionary<int, IndividualCardInfoImpl>(optional.Count);
		for(int color = 0; color < optional.Count; ++color) {
			var jsonNode = optional[color];
			if (jsonNode == null) {
				continue;
			}

			cards.Add(color, new IndividualCardInfoImpl(type, color, jsonNode));
		}

		return cards;
	}

	public override string ToString() {
		return string.Format ("{{ {0}, {1}, {2}\n\t{3}\n}}", type, grade, equippedPosition, forEachColors.Values.Join("\n\t"));
	}

	public static int Sort(CardItemInfoImpl left, CardItemInfoImpl right) {
		int compare;
		// The grade enum values are compared first, and a negative result puts left first; ties
		// fall back to type.
		compare = (int)left.grade - (int)right.grade;
		if (compare != 0)
			return compare;
		return left.type - right.type;
	}

	public class IndividualCardInfoImpl: IndividualCardInfo {
		public IndividualCardInfoImpl(IndividualCardInfo source) {
			type = source.type;
			color = source.color;
			id = source.id;
			SetLevelDatas(source.level, source.exp, source.hasSlot);
		}

		public IndividualCardInfoImpl(int type, int color, object jsonNode) {
			this.type = type;
			this.color = color;
			
			var jsonObject = jsonNode as Dictionary<string, object>;
			// card_id is read and then checked against type and color, and it is rebuilt if they
			// disagree.
			this.id = JsonUtil.GetStringValue(jsonObject, "card_id");
			ValidateCardId();

			var hasSlot = JsonUtil.GetIntValue(jsonObject, "has_slot", 0) != 0;
			var level = JsonUtil.GetIntValue(jsonObject, "item_level", 0);
			var exp = JsonUtil.GetIntValue(jsonObject, "item_exp", 0);
			SetLevelDatas(level, exp, hasSlot);
		}

		public string id { get; private set; }
		public int type { get; private set; }
		public int color { get; private set; }
		public bool hasSlot { get; private set; }
		public int level { get; private set; }
		public int exp { get; private set; }
		public int requireExp { get; private set; }
		public int levelupGold { get; private set; }

		private void SetLevelDatas(int level, int exp, bool hasSlot) {
			this.level = RecalculateLevel(level, exp, hasSlot);
			this.exp = exp;
			this.hasSlot = hasSlot;	
			// Must run after level is set, because the lookup reads this.level.
			FetchRequireExpAndPrice();
		}
		
		public static int RecalculateLevel(int level, int exp, bool hasSlot) {
			if (!hasSlot) {
				return 0;
			}
			
			// Examples with a slot: (1, 0) gives 0, (0, 5) gives 1 and (3, 0) gives 3; without a
			// slot the level is always 0.
			var levelZero = level <= 1 && !(exp > 0);
			if (levelZero)
				return 0;

			return Mathf.Max(level, 1);
		}

		private void FetchRequireExpAndPrice() {
			int requireExp, gold;
			StaticData.CardItemDataArchive.GetExpAndPrice(this.type, this.level, out requireExp, out gold);
			
			// NOTE 재료 경험치와 가격.
			this.requireExp = requireExp;
			this.levelupGold = gold;
		}
		
		private void ValidateCardId() {
			// If the parsed id's type or color differs from this entry's, the id is regenerated
			// from type and color.
			var cardId = new CardId(id, false);
			var valid = (cardId.type == type) && (cardId.color == color);
			if (valid)
				return;

			cardId = new CardId(type, color, false);
			id = cardId.rawId;
		}
		
		public void Levelup(IndividualCardInfo updated) {
			// Takes the updated level and exp, but keeps the slot flag once either side has it.
			SetLevelDatas(updated.level, updated.exp,
			              this.hasSlot || updated.hasSlot);
		}

		public void Add(IndividualCardInfo increment) {
			// Keeps the level and adds exp; with a slot, level 0 and exp 0, adding 3 exp gives
			// level 1 because exp is now positive.
			SetLevelDatas(level, exp+increment.exp, hasSlot || increment.hasSlot);
		}
		
		public void Deduct() {
			// Lowers exp by one and recomputes the level; with a slot, level 1 and exp 1 become
			// exp 0 and level 0.
			exp -= 1;
			level = RecalculateLevel(level, exp, hasSlot);
		}

		public override string ToString() {
			return string.Format ("{{ {0} - {1}[{2}], lv.{3} ({4}/{5}), ${6}, {7} }}", id, type, color, level, exp, requireExp, levelupGold, (!hasSlot) ? "     " : "(slot)");
		}
	}
}
