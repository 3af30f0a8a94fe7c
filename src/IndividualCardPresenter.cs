/*
 * Shows one colored individual card of a card item: its image, slot state, level, experience bar,
 * level-up price and button, and a level-up effect. Set wraps the card, which may be null, in a
 * struct that supplies defaults, and draws the bar at exp minus increment. It also sets
 * isCounting, so the next Update starts a coroutine that steps the bar up to the real exp.
 * Clicking checks whether the card can level up and whether the player has enough gold before it
 * opens the confirmation popup.
 */
using System.Collections;
using UnityEngine;

[SelectionBase]
public class IndividualCardPresenter : MonoBehaviour
{
	struct IndividualCardInfoWrapper : IndividualCardInfo
	{
		int _color;
		IndividualCardInfo source;
		int levelBackup;
		
		public IndividualCardInfoWrapper(int color, IndividualCardInfo source)
		{
			this._color = color;
			this.source = source;
			// This is the level recorded when the wrapper is made. isLevelup compares against it
			// and then replaces it.
			levelBackup = (source != null) ? source.level : 0;
		}

		public int color {
			get {
				// With no source, the color passed to Set is used.
				if (source == null) return _color;
				return source.color;
			}
		}

		public int exp {
			get {
				if (source == null) return 0;
				return source.exp;
			}
		}

		public bool hasSlot {
			get {
				if (source == null)	return false;
				return source.hasSlot;
			}
		}

		public string id {
			get {
				if (source == null)
					return null;
				return source.id;
			}
		}

		public int level {
			get {
				if (source == null)
					return 0;
				return source.level;
			}
		}

		public int levelupGold {
			get {
				if (source == null)
					return int.MaxValue;

				return source.levelupGold;
			}
		}

		public int requireExp {
			get {
				// Without a slot this returns 0, which also makes canLevelup false.
				if (hasSlot)
					return source.requireExp;
				else
					return 0;
			}
		}

		public int type {
			get {
				if (source == null)
					return 0;
				return source.type;
			}
		}

		/// <summary>
		/// Example: with a slot, exp 120 and requireExp 100, the result is true; with requireExp 0
		/// the result is false whatever the exp.
		/// </summary>
		public bool canLevelup
		{
			get {
				if (hasSlot == false)
					return false;

				if (requireExp <= 0)
					return false;

				return exp >= requireExp;
			}
		}

		/// <summary>
		/// It reports a rise only once. After a true result the stored level matches, so the next
		/// call returns false until the level rises again.
		/// </summary>
		public bool isLevelup()
		{
			bool result = (level > levelBackup);
			levelBackup = level;
			return result;
		}
	}

	/// <summary>
	/// This is a non-readonly field, so the levelBackup update made by isLevelup persists.
	/// </summary>
	IndividualCardInfoWrapper card;

	public PresentIntValue presentCardImage;
	public ToggleEvent presentHasSlot;
	public PresentIntValue presentLevel;
	public PresentRatioValue presentExp;
	public PresentIntValue presentPrice;

	public ToggleEvent showLevelupButton;
	public ToggleEvent onEvenIndex;

	public CardLevelUpPopup popup;
	public ToggleEvent levelup;
	public Animator levelupEffectAnim;

	void Start()
	{
		DualDragScrollView.CopyFromParent(this.gameObject);
	}
	
	bool isCounting = false;
	int increment = 0;
	public void Update()
	{
		if (isCounting) {
			// Update runs only while the object is active and enabled, so the count starts once it
			// is.
			StartCoroutine(Counting());
			isCounting = false;
		}
	}
	
	IEnumerator Counting()
	{
		if (increment <= 0) yield break;
		
		// The step is 3% of the increment, and at least 1. Example: increment 250 gives step 7, so
		// the bar moves from exp-250 in steps of 7. Increment 20 gives 0.6, which truncates to 0,
		// so the step becomes 1.
		int diff = (int)(increment * 0.03f);
		diff = diff > 0 ? diff : 1;
		
		for (int i = card.exp-increment; i < card.exp; i+= diff) {
			presentExp.Invoke(i, card.requireExp);
			yield return null;
		}
		
		// The loop can stop short of exp, so this final call lands exactly on it.
		presentExp.Invoke(card.exp, card.requireExp);
	}
	
	public void Set(int color, IndividualCardInfo card)
	{
		Set(color, card, 0);
	}
	
	public void Set(int color, IndividualCardInfo card, int increment)
	{
		// Exp 증가
		this.increment = increment;
		// A Set with increment 0 also sets this flag, but Counting then exits immediately.
		isCounting = true;
		this.card = new IndividualCardInfoWrapper(color, card);

		presentCardImage.Invoke(color);

		// Even colors such as 0, 2 and 4 give true.
		onEvenIndex.Invoke((color & 1) == 0);

		RefreshGUI();
	}

	void RefreshGUI()
	{
		presentLevel.Invoke(card.level);
		// The bar starts at the value before the gain, and Counting animates the rest.
		presentExp.Invoke(card.exp - increment, card.requireExp);
		// The slot indicator follows level > 0, not hasSlot.
		presentHasSlot.Invoke(card.level > 0);
		presentPrice.Invoke(card.levelupGold);

		showLevelupButton.Invoke(card.canLevelup);
		var isLevelup = card.isLevelup();
		levelup.Invoke(isLevelup);
		if(isLevelup)
			levelupEffectAnim.SetTrigger("Levelup");
	}

	public void OnButtonClicked()
	{
		if (!card.canLevelup)
		{
			GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.cardLevelupFail, true);
			return;
		}

		if (LocalPlayer.Lobby.golds < card.levelupGold) 
		{
			LobbyError.NotEnoughGolds();
			return;
		}

		// The wrapper is boxed as IndividualCardInfo, so the popup reads through the same null
		// defaults.
		popup.Show(card);
	}

	IEnumerator LevelupCardAux()
	{
		using (var _ = GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
		{
			yield return PassiveSingleton<LocalPlayerController>.Instance.LevelupCard(this.card.type, this.card.color);
			GenericSingleton<LobbyGUIManager>.Instance.Refresh();
		}
	}
}
