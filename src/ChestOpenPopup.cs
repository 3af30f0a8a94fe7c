/*
 * Drives the chest details popup. Either Show overload moves the window near the tapped point and
 * fills in chest type, arena, gold and card grades through PresentChestInfo. It then sets up the
 * buttons for a reward-slot chest or a shop chest and opens the UIPopupBase. PresentChestInfo
 * stores the chest in target, which the activate, gem-open and ad handlers use later. Open caches
 * the popup those handlers close, so a Show call must come first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[ForceDeactivateGameObjectOnStartup]
[RequireComponent(typeof(UIPopupBase))]
public class ChestOpenPopup : MonoBehaviour
{
    public AdditionalChestContent template;
    public GameObject childRoot;
    public UIWidget window;
    public Transform tip;
    public UIEventTrigger activateButton;
    public UIEventTrigger openButton;
    public UIGrid rewardGrid;
    public GameObject[] cardGroup;
    public NumberPresenter[] cardAmount;

    public ToggleEvent onAnyChestInProgress;
    public ToggleEvent onOtherInProgress;
    public PresentIntValue presentChestType;
    public PresentIntValue presentArenaIndex;
    public PresentStringValue presentGoldRange;
    public PresentIntValue presentCost;
    public PresentTimeSpanValue presentRequireToOpen;

    public GameObject shopBtnContext;
    public GameObject rewardBtnContext;
    public UIButton adButton;
    public UILocalizeWithParam adCount;

    ChestInfo target;
    PresenterList<AdditionalChestContent> otherList;
    UIPopupBase popup;

    /// <summary>
    /// Caches the required UIPopupBase on first use; the Close calls in the handlers depend on this
    /// having run.
    /// </summary>
    WaitUntil Open()
    {
        if (popup == null)
            popup = GetComponent<UIPopupBase>();

        return popup.Open();
    }

    void Awake()
    {
        EventDelegate.Add(openButton.onClick, OpenChestWithGem);
        EventDelegate.Add(activateButton.onClick, ActivateChestToUnlock);
    }


    /// <summary>
    /// Returns the first non-null reward chest that is activated and still counting down, or null
    /// when there is none.
    /// </summary>
    static RewardChestInfo FindChestInProgress()
    {
        foreach (RewardChestInfo chest in LocalPlayer.Lobby.rewardChests)
        {
            if (chest == null)
                continue;

            bool bIsInProgress = chest.isActivated && chest.timeToOpen > System.TimeSpan.Zero;

            if (bIsInProgress)
                return chest;
        }

        return null;
    }

    public WaitUntil Show(RewardChestInfo chest, Vector3 worldPosition)
    {
        PlaceWindow(worldPosition);
        PresentChestInfo(chest);

        // 광고 갯수 표시하기 (임시)
        int count = PassiveSingleton<LocalPlayerController>.Instance.adCount[(int)ADS_REWARD_TYPE.CHEST];
        int ChestCount = LocalPropertyManager.GetAdsMaxCount(ADS_REWARD_TYPE.CHEST);
        // Remaining views are max minus used. For example, max 3 with 1 used shows 2 of 3, and the
        // button disables once used equals max.
        adCount.SetParams(ChestCount - count, ChestCount);
        adButton.isEnabled = count != ChestCount;

        RewardChestInfo chestInProgress = FindChestInProgress();

        openButton.transform.localPosition = new Vector3(622, -480, 0);

        // While any chest is unlocking, the reward buttons show. The ad button appears only when
        // that chest is this one, and onOtherInProgress flags a different chest.
        if (chestInProgress != null)
        {
            onAnyChestInProgress.Invoke(true);
            shopBtnContext.SetActive(false);
            rewardBtnContext.SetActive(true);
            adButton.gameObject.SetActive(chestInProgress == target);
            onOtherInProgress.Invoke(!(chestInProgress == target));

            // The tutorial chest is shown as free here and also skips the gem check in
            // OpenChestAux.
            if (chest.type == ChestType.Tutorial_Step1)
                presentCost.Invoke(0);
            else
                presentCost.Invoke(chest.costToOpen);
        }
        else
        {
            // With nothing unlocking, only the unlock duration is shown so the chest can be
            // activated.
            adButton.gameObject.SetActive(false);
            onAnyChestInProgress.Invoke(false);
            presentRequireToOpen.Invoke(chest.requireToOpen);
        }

        return Open();
    }

    public WaitUntil Show(StaticData.ShopSaleList.ShopChest chest, Vector3 worldPosition)
    {
        PlaceWindow(worldPosition);
        PresentChestInfo(chest);

        onAnyChestInProgress.Invoke(true);
        shopBtnContext.SetActive(true);
        openButton.transform.localPosition = new Vector3(330, -480, 0);
        rewardBtnContext.SetActive(false);
        onOtherInProgress.Invoke(false);
        adButton.gameObject.SetActive(false);
        presentCost.Invoke(chest.costToOpen);

        return Open();
    }


    /// <summary>
    /// Skips all placement when there is no window, and skips the tip when there is no tip
    /// transform.
    /// </summary>
    void PlaceWindow(Vector3 position)
    {
        if (window == null)
            return;

        Move(window.transform, position, window.height, false);

        if (tip == null)
            return;

        Move(tip, position, 0, true);
    }

    /// <summary>
    /// Converts the world point into the target parent's space and changes only one axis.
    /// Vertically y = min(-minValue, clicked y): with height 300, a tap at y -100 places the window
    /// at -300, and a tap at -500 places it at -500. Horizontally x = max(minValue, clicked x).
    /// </summary>
    static void Move(Transform target, Vector3 worldPosition, float minValue, bool moveHorizontally)
    {
        Vector3 contextClicked = target.parent.InverseTransformPoint(worldPosition);
        Vector3 position = target.localPosition;

        if (moveHorizontally)
            position.x = Mathf.Max(minValue, contextClicked.x);
        else
            position.y = Mathf.Min(-minValue, contextClicked.y);

        target.localPosition = position;
    }

    void PresentChestInfo(ChestInfo chest)
    {
        target = chest;

        presentChestType.Invoke((int)chest.type);
        presentArenaIndex.Invoke(StaticData.ArenaArchive.GetIndex(chest.arena));

        var reward = chest.rewards;

        presentGoldRange.Invoke(reward.golds.ToString());

        SetCardAmounts(reward.cards);
        presentDetails(reward.cards, reward.slot);
    }

    /// <summary>
    /// Treats index i as CardGrade value i, so cardGroup and cardAmount must be parallel and
    /// ordered like the enum. Grades missing from the dictionary hide their group.
    /// </summary>
    void SetCardAmounts(IDictionary<CardGrade, int> cards)
    {
        for (int i = 0; i < cardGroup.Length; i++)
        {
            var grade = (CardGrade)i;

            if (cards.ContainsKey(grade))
            {
                cardAmount[i].SetValue(cards[grade]);
                cardGroup[i].SetActive(true);
            }
            else
            {
                cardGroup[i].SetActive(false);
            }
        }
    }

    static int GetCardAmounts(IDictionary<CardGrade, int> cards)
    {
        if (cards == null)
            return 0;

        int amount = 0;

        foreach (var pair in cards)
        {
            amount += pair.Value;
        }

        return amount;
    }

    struct AdditionalContent
    {
        public readonly string name;
        public readonly int amount;

        public AdditionalContent(string name, int amount)
        {
            this.name = name;
            this.amount = amount;
        }
    }

    /// <summary>
    /// Builds one row per card grade plus an optional Slot row, sized Count + 1 to fit it. It then
    /// resizes the lazily created presenter list and fills the rows in order. Returns early when
    /// there is no template or card dictionary; childRoot falls back to this object.
    /// </summary>
    void presentDetails(IDictionary<CardGrade, int> cards, bool includeSlot)
    {
        if (template == null)
            return;

        if (cards == null)
            return;

        if (childRoot == null)
            childRoot = gameObject;

        var list = new List<AdditionalContent>(cards.Count + 1);

        foreach (var pair in cards)
        {
            var content = new AdditionalContent(pair.Key.ToString(), pair.Value);
            list.Add(content);
        }

        if (includeSlot)
        {
            var slot = new AdditionalContent("Slot", 1);
            list.Add(slot);
        }

        if (otherList == null)
            otherList = new PresenterList<AdditionalChestContent>(template, childRoot);

        otherList.Resize(list.Count);

        for (int i = 0; i < list.Count; i++)
        {
            var content = list[i];
            otherList[i].Set(content.name, content.amount);
        }
    }

    public void ActivateChestToUnlock()
    {
        StartCoroutine(ActivateChestToUnlockAux());
    }

    /// <summary>
    /// Serial call.. 
    /// </summary>
    IEnumerator ActivateChestToUnlockAux()
    {
        // Leaving the using block releases input blocking after the server activation finishes,
        // before the popup closes.
        using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
        {
            yield return PassiveSingleton<LocalPlayerController>.Instance.ActivateChest(target.id);
        }

        popup.Close();
    }

    public void OpenChestWithGem()
    {
        StartCoroutine(OpenChestAux());
    }

    IEnumerator OpenChestAux()
    {
        // The same cost that is checked against gems here is passed to OpenChest together with the
        // chest id.
        int requireToOpen = target.costToOpen;

        if (target.type != ChestType.Tutorial_Step1 && requireToOpen > LocalPlayer.Lobby.gems)//소모 잼이 현재 잼보다 많으면 에러처리
        {
            LobbyError.NotEnoughGems();
        }
        else
        {
            popup.Close();
            GenericSingleton<LobbyGUIManager>.Instance.OpenChest(target.id, requireToOpen);
        }

        yield break;
    }

    void OnEnable()
    {
        // 상자 리워드의 카드가 UIGrid 포지션 문제로 인해 약간 이동하는 오류를 막기 위해 넣었음.
        rewardGrid.Reposition();
    }

    /// <summary>
    /// Starts a chest ad for the target id and closes the popup at once, without waiting for the ad
    /// result.
    /// </summary>
    public void AdsChestDecrease()
    {
        AdsManager.Instance.AdsShow(LocalPropertyManager.GetAdsType(), ADS_REWARD_TYPE.CHEST, target.id);
        popup.Close();
    }
}
