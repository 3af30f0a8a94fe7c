/*
 * Builds the item slots once in Start: the first initSlotCount are unlocked and the rest are
 * labeled with an unlock level. Each OnEnable waits for Start to finish and snaps every slot to
 * its starting face. It then flips the locked slots one after another with a level-up effect.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// 슬롯 연출이 필요한 경우 슬롯 컴포넌트에 CardFlipAnimation 이 필요함!
/// </summary>
[ForceDeactivateGameObjectOnStartup]
[RequireComponent(typeof(UIPopupBase))]
public class PlayerExpInfoPopup : MonoBehaviour
{
    public SelectableCard slotTemplate;
    public GameObject childRoot;
    PresenterList<SelectableCard> slot;
    bool isInit;
    
    public int initSlotCount = 2;
    List<CardFlipAnimation> slotFlipAnim = new List<CardFlipAnimation>();

	void Start ()
    {
        // Six fixed slots with fixed item codes; any slot beyond the code list would get -1
        // values.
        int slotCount = 6;
        int[] itemArr = new int[] {1100007, 1100014, 1100008, 1100019, 1100006, 1100023};
        int count = -1;
        if (slot == null)
            slot = new PresenterList<SelectableCard>(slotTemplate, childRoot);
        slot.Resize(slotCount);

        for (int i = 0; i < slotCount; i++)
        {
            if (i < itemArr.Length)
            {
                slot[i].Set(i, itemArr[i], count);
                // The unlock level is i - initSlotCount + 2. With the default of 2, slot 2 shows
                // level 2 and slot 5 shows level 5.
                if (i >= initSlotCount)
                {
                    slot[i].itemImage.presentUnlockLevel.Invoke(i - initSlotCount + 2);
                }
            }
            else
                slot[i].Set(i, -1, -1);
            // Each slot needs a CardFlipAnimation, stored in the same order as the slots.
            slotFlipAnim.Add(slot[i].gameObject.GetComponent<CardFlipAnimation>());
        }

        isInit = true;
	}

    void OnEnable()
    {
        StartCoroutine(PlaySlotAnimation());
    }

    /// <summary>
    /// 아이템 슬롯이 일정 갯수 이상인 경우 순차적으로 슬롯 연출을 실행 하게 끔 셋팅 해줌!
    /// </summary>
    /// <returns></returns>
    IEnumerator PlaySlotAnimation()
    {
        // OnEnable can run before Start, so the sequence waits until the slots exist.
        while (!isInit)
        {
            yield return null;
        }

        if (slotFlipAnim != null)
        {
            SlotInit();

            for (int i = 0; i < slotFlipAnim.Count; i++)
            {
                // Each locked slot gets the level-up effect, flips backward 0.6 s later, and then
                // 0.3 s passes before the next slot, about 0.9 s per slot.
                if (i >= initSlotCount)
                {
                    var anim = slotFlipAnim[i];
                    anim.GetComponent<SelectableCard>().itemImage.levelUp.Invoke(true);
                    yield return new WaitForSeconds(0.6f);
                    anim.PlayBackward();
                    yield return new WaitForSeconds(0.3f);
                }
            }
        }
    }

    void SlotInit()
    {
        for (int i = 0; i < slotFlipAnim.Count; i++)
        {
            var anim = slotFlipAnim[i];

            if (i < initSlotCount)
            {
                anim.NonAnimationFlip(false);
            }
            else
            {
                anim.NonAnimationFlip(true);
                anim.GetComponent<SelectableCard>().itemImage.levelUp.Invoke(false);
            }
        }
    }
}
