/*
 * Shows how many market-reward ads the local player can still watch, and starts such an ad when
 * clicked. The button is disabled once the used count reaches the maximum.
 */
using UnityEngine;

public class AdGemPresenter : MonoBehaviour
{
    public NumberPresenter presentAmount;
    public UIButton adButton;
    public UILocalizeWithParam adCount;
    int count;

    void Start()
    {
        presentAmount.SetValue(10);
    }

    public void Refresh()
    {
        int count = PassiveSingleton<LocalPlayerController>.Instance.adCount[(int)ADS_REWARD_TYPE.MARKET];

        int maxCount = LocalPropertyManager.GetAdsMaxCount(ADS_REWARD_TYPE.MARKET);
        // The parameters are the remaining count, then the maximum. With a maximum of 5 and 2
        // used, they are 3 and 5.
        adCount.SetParams(maxCount - count, maxCount);
        // The button is only ever disabled here and is never re-enabled.
        if (count == maxCount)
            adButton.isEnabled = false;
    }

    public void OnButtonClicked()
    {
        GenericSingleton<AdsManager>.Instance.AdsShow(LocalPropertyManager.GetAdsType(), ADS_REWARD_TYPE.MARKET);
    }
}
