/*
 * Shows a currency reward. Set displays the gain and the amount before it, and Counting then
 * animates the total up to the final value, one frame per step.
 */
using System.Collections;
using UnityEngine;

public class CurrencyRewardPresenter : MonoBehaviour
{
    public PresentIntValue presentIncrements;
    public PresentIntValue presentCurrentAmount;
    public CardFlipAnimation flipAnimaion;

    int increment;
    int current;

    public void Set(int increment, int currentAmount)
    {
        this.increment = increment;
        this.current = currentAmount;

        presentIncrements.Invoke(increment);
        presentCurrentAmount.Invoke(currentAmount - increment);
    }

    public void Counting()
    {
        StartCoroutine(CountingAux());
    }

    IEnumerator CountingAux()
    {
        // The step is about 3.3% of the gain and at least 1. A gain of 100 gives 3, or roughly 34
        // frames; a gain of 20 truncates to 0 and becomes 1.
        var diff = (int)(increment * 0.033f);
        diff = diff > 0 ? diff : 1;

        for (int i = current - increment; i < current; i += diff)
        {
            presentCurrentAmount.Invoke(i);
            yield return null;
        }

        presentCurrentAmount.Invoke(current);
    }
}
