/*
 * Sets Enabled for animLength minus finishDelay, clears it, waits finishDelay, then removes
 * itself. With an animLength of 1, Enabled stays on for 0.833 seconds and off for 0.167.
 */
using System.Collections;
using UnityEngine;

public class SequencedDurationAnim : SequencedDestroyAnim
{
    public static readonly int Enabled = Animator.StringToHash("Enabled");

    public Animator anim;
    public float finishDelay = .167f;

    public override IEnumerator Play()
    {
        anim.SetBool(Enabled, true);

        yield return new WaitForSeconds(animLength - finishDelay);
        anim.SetBool(Enabled, false);

        yield return new WaitForSeconds(finishDelay);
        RemoveSelf();
    }
}
