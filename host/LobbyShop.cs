// The host's lobby part for chests, cards and the shop (see LobbyScene.cs): the chest lists and popups,
// the card inventory with its popups, the shop shelves (chests, deal cards, gold, gems, market items)
// and the ad and card-request buttons. They hang under LobbyGUIManager, whose Refresh reaches them.
// List templates start inactive (PresenterList activates its copies). Where a field's type is used by
// several objects of the scene (buttons, labels, card sprites), it is set here, so that the builder
// does not point it at another part's object.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Scenes
	{
		static partial void LobbyShop(SceneBuilder b)
		{
			var gui = lobbyGui;

			// chests: free, block and reward chests, the chest popup, the shop's chests
			Labels(Template<FreeChestPresenter>(b, b.Make<FreeChestListPresenter>("FreeChests", gui), t => t.OnButtonClicked));
			Labels(Template<BlockChestPresenter>(b, b.Make<BlockChestListPresenter>("BlockChest", gui), t => t.OnButtonClicked));
			var chestPopup = Popup<ChestOpenPopup>(b, "ChestOpenPopup", gui);
			chestPopup.activateButton = Trigger("ActivateChestToUnlock", chestPopup);
			chestPopup.openButton = Trigger("OpenChestWithGem", chestPopup);
			chestPopup.adButton = Btn("AdsChestDecrease", chestPopup.AdsChestDecrease, chestPopup);
			Labels(Template<RewardChestPresenter>(b, b.Make<RewardChestListPresenter>("RewardChests", gui), t => t.OnButtonClicked)).popup = chestPopup;
			Labels(Template<DisplayedChestPresenter>(b, b.Make<ChestShelf>("ChestShelf", gui), t => t.OnButtonClicked));
			Rewards(b, gui);

			// cards: the deck, the card list and the card popups
			var inventory = b.Make<LobbyCardInventoryPresenter>("CardInventory", gui);
			inventory.deck = b.Make<CardDeckPresenter>("Deck", inventory);
			DeckCard(Labels(Template<CardInDeck>(b, inventory.deck, t => t.OnButtonClicked)));
			inventory.wholeCards = b.Make<CardItemListPresenter>("Cards", inventory);
			inventory.wholeCards.cardItemTemplate = Labels(Template<CardItemPresenter>(b, inventory.wholeCards, t => t.OnButtonClicked));
			inventory.wholeCards.cardItemTemplate.sprite = Labels(inventory.wholeCards.cardItemTemplate.gameObject.AddComponent<CardItemSprite>());
			inventory.cardInfoPopup = Popup<CardItemInfoPopup>(b, "CardItemInfoPopup", gui);
			Btn("ShowLevelUpInfo", inventory.cardInfoPopup.ShowLevelUpInfo, inventory.cardInfoPopup);
			var info = inventory.cardInfoPopup.presenter = b.Make<CardItemInfoPresenter>("presenter", inventory.cardInfoPopup);
			info.equipButton = Btn("Equip", null, info);
			info.cardSprite = Labels(Child<CardItemSprite>("card", info));
			info.IndividualCardPresenterTemplate = Labels(Template<IndividualCardPresenter>(b, info, t => t.OnButtonClicked));
			var levelInfo = inventory.cardInfoPopup.levelUpInfoPopup = Popup<CardLevelUpInfoPopup>(b, "CardLevelUpInfoPopup", gui);
			levelInfo.prevButton = Btn("PrevLevel", levelInfo.PrevLevel, levelInfo);
			levelInfo.nextButton = Btn("NextLevel", levelInfo.NextLevel, levelInfo);
			levelInfo.level = Child<UILabel>("level", levelInfo);
			var levelUp = Popup<CardLevelUpPopup>(b, "CardLevelUpPopup", gui);
			Btn("LevelUp", levelUp.OnButtonClicked, levelUp);
			inventory.equipCardPopup = SelectPopup(b, "EquipCardPopup", gui);
			inventory.selectSlotPopup = SelectPopup(b, "SelectSlotPopup", gui);
			Popup<PlayerLevelUpPopup>(b, "PlayerLevelUpPopup", gui);
			var arenaCard = Popup<ArenaCardItemInfoPopup>(b, "ArenaCardItemInfoPopup", gui);
			arenaCard.presenter = Labels(Child<CardItemSprite>("card", arenaCard));
			// The arena lists' card (CardListPresenter's template) tells its ArenaCardItem the type it shows.
			lobbyAfterFinish.Add(() =>
			{
				foreach (var list in gui.GetComponentsInChildren<CardListPresenter>(true))
				{
					var card = (CardItemSprite)typeof(CardListPresenter).GetField("template", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
					if (card == null || card.GetComponent<ArenaCardItem>() != null)
						continue;
					var arena = card.gameObject.AddComponent<ArenaCardItem>();
					arena.popup = arenaCard;
					card.presentType.AddListener(arena.SetType);
					Click(arena, arena.OnClickEvent);
				}
			});
			var request = b.Make<RequestCardButton>("RequestCardButton", gui);
			request.popup = SelectPopup(b, "RequestCardPopup", gui);
			request.onRequest = Labels(Child<CardRequestPresenter>("request", request));

			// shop: deal cards, gold, gems, market items, the ad for gems
			var cards = b.Make<CardShelf>("CardShelf", gui);
			Labels(cards);
			Btn("CardShelf.OnShow", cards.OnShow, gui);
			Labels(Template<DisplayedCardPresenter>(b, cards, t => t.OnButtonClicked));
			cards.popup = Popup<CardPurchasePopup>(b, "CardPurchasePopup", gui);
			Labels(cards.popup.GetComponent<DisplayedCardPresenter>());
			cards.popup.purchaseButtons = new[] { PurchaseButton(b, cards.popup, "BuyOne", 1), PurchaseButton(b, cards.popup, "BuyAll", 0) };
			cards.newCount = Child<NewCount>("newCount", cards);
			cards.newCount.countLabel = cards.newCount.gameObject.AddComponent<UILabel>();
			cards.newCount.enableObj = cards.newCount.gameObject;
			var enough = Popup<EnoughGoldPopup>(b, "EnoughGoldPopup", gui);
			enough.amountLabel = Child<UILabel>("amount", enough);
			enough.amount = enough.amountLabel.gameObject.AddComponent<NumberPresenter>();
			Btn("ConfirmBuy", enough.ConfirmBuy, enough);
			var money = Popup<MoneyPurchasePopup>(b, "MoneyPurchasePopup", gui);
			money.stringPrice = Child<UILabel>("stringPrice", money);
			Btn("Buy", money.OnClickBuyButton, money);
			foreach (var shelf in new MonoBehaviour[] { b.Make<GoldShelf>("GoldShelf", gui), b.Make<GemShelf>("GemShelf", gui) })
			{
				var bundle = Labels(Template<DisplayedMoneyBundlePresenter>(b, shelf, t => t.OnButtonClicked));
				bundle.popup = money;
				bundle.stringPrice = Child<UILabel>("stringPrice", bundle);
			}
			Btn("GemShelf.OnShow", gui.GetComponentInChildren<GemShelf>().OnShow, gui);
			var market = gui.marketItemList = b.Make<MarketItemListPresenter>("marketItemList", gui);
			market.focuser = Child<ScrollViewFocuser>("focuser", market);
			market.focuser.targets = new GameObject[] { market.gameObject, null };
			var item = Labels(Template<MarketItemPresenter>(b, market));
			item.autoPurchase = Child<UIToggle>("autoPurchase", item);
			item.purchase = Trigger("purchase", item);
			var itemPurchase = Popup<MarketItemPurchasePopup>(b, "MarketItemPurchasePopup", gui);
			Btn("Buy", itemPurchase.OnClickBuyButton, itemPurchase);
			if (Object.FindObjectOfType<AdsManager>() == null)   // kept from an earlier scene when one was made there
				b.Make<AdsManager>("AdsManager").transform.SetParent(null);
			var ad = b.Make<AdGemPresenter>("AdGem", gui);
			ad.presentAmount = Num("amount", ad);
			ad.adButton = Btn("AdsShow", ad.OnButtonClicked, ad);
		}

		/// <summary>The popup showing an opened chest's rewards (the lobby's and GameScene's): gold, gems and the card template.</summary>
		static RewardPopup Rewards(SceneBuilder b, Component parent)
		{
			var reward = Popup<RewardPopup>(b, "RewardPopup", parent);
			reward.golds = Labels(Child<CurrencyRewardPresenter>("golds", reward));
			reward.gems = Labels(Child<CurrencyRewardPresenter>("gems", reward));
			reward.cardTemplate = Labels(Child<CardRewardPresenter>("card", reward));
			reward.cardTemplate.presentCardInfo = Labels(Child<CardItemInfoPresenter>("info", reward.cardTemplate));
			reward.cardTemplate.presentCardInfo.cardSprite = Labels(reward.cardTemplate.presentCardInfo.gameObject.AddComponent<CardItemSprite>());
			reward.cardTemplate.gameObject.SetActive(false);
			return reward;
		}

		static CardInDeck DeckCard(CardInDeck c)
		{
			c.sprite = Labels(c.gameObject.AddComponent<CardItemSprite>());
			return c;
		}

		/// <summary>A popup (inactive until opened) with its events shown as labels and a close button.</summary>
		static T Popup<T>(SceneBuilder b, string name, Component parent) where T : MonoBehaviour
		{
			var p = Labels(b.Make<T>(name, parent));
			Btn("CloseButton", p.GetComponent<UIPopupBase>().Close, p);
			return p;
		}

		static SelectCardPopup SelectPopup(SceneBuilder b, string name, Component parent)
		{
			var popup = Popup<SelectCardPopup>(b, name, parent);
			var card = Labels(Child<SelectableCard>("card", popup));
			card.gameObject.AddComponent<BoxCollider>();
			Click(card, card.OnButtonClicked);
			card.itemImage = DeckCard(Labels(card.gameObject.AddComponent<CardInDeck>()));
			card.gameObject.SetActive(false);
			popup.buttonTemplate = card;
			return popup;
		}

		static CardPurchaseButton PurchaseButton(SceneBuilder b, CardPurchasePopup popup, string name, int maxAmount)
		{
			var button = Labels(Child<CardPurchaseButton>(name, popup));
			button.maxAmount = maxAmount;
			button.popup = popup;
			Click(button, button.OnButtonClicked);
			return button;
		}

		static UIEventTrigger Trigger(string name, Component parent) => Child<UIEventTrigger>(name, parent);

		/// <summary>Every empty event field of c gets a child label (named after the field) that shows the values it passes,
		/// as the scene wires these events to its widgets.</summary>
		static T Labels<T>(T c) where T : Component
		{
			foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (!typeof(UnityEventBase).IsAssignableFrom(f.FieldType) || f.GetValue(c) != null)
					continue;
				var ev = Activator.CreateInstance(f.FieldType);
				f.SetValue(c, ev);
				var add = f.FieldType.GetMethod("AddListener");
				var go = Child(f.Name, c);
				go.AddComponent<UILabel>();
				var d = Delegate.CreateDelegate(add.GetParameters()[0].ParameterType, go.AddComponent<ShownValue>(), "Show", false, false);
				if (d != null)
					add.Invoke(ev, new object[] { d });
			}
			return c;
		}
	}

	/// <summary>Host only: a label showing the last value a presenter's event passed.</summary>
	public class ShownValue : MonoBehaviour
	{
		void Set(string text) => GetComponent<UILabel>().text = text;
		public void Show() => Set("shown");
		public void Show(int v) => Set(v.ToString());
		public void Show(string v) => Set(v);
		public void Show(bool v) => Set(v ? "on" : "off");
		public void Show(float v, float max) => Set(v + "/" + max);
		public void Show(TimeSpan v) => Set((int)v.TotalHours + ":" + v.Minutes.ToString("00") + ":" + v.Seconds.ToString("00"));
	}
}
