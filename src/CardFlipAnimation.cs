/*
 * Flips a card by shrinking the visible face's local x scale to zero, swapping the active face,
 * and growing the other face back to full scale. Play and PlayCoroutine stop any running flip
 * first, pop the root in when flipCount exceeds one, and run callback after the last flip;
 * NonAnimationFlip does the swap instantly. With isNonstopPlay set, enabling the object starts an
 * endless back-and-forth loop, and disabling it stops every coroutine.
 */
using UnityEngine;
using System.Collections;

public class CardFlipAnimation : MonoBehaviour
{
    public Transform root;
    public Transform front;
    public Transform back;
    public GameObject[] hideObj;
    public float duration;
    public System.Action callback;
    public bool isNonstopPlay;
    public int flipCount = 1;
    public float nonstopPlayWaitTime = 1f;

    readonly static Vector3 one = Vector3.one;
	/// <summary>
	/// Zero x with y and z at one puts a face edge-on, which is the midpoint of each flip.
	/// </summary>
	readonly static Vector3 edgeOn = new Vector3(0, 1, 1);

    [ContextMenu("PlayForward")]
    public void PlayForward()
    {
        Play(true);
    }

    [ContextMenu("PlayBackward")]
    public void PlayBackward()
    {
        Play(false);
    }

    void OnEnable()
    {
        if(isNonstopPlay)
            StartCoroutine(NonstopPlay(nonstopPlayWaitTime, true));
       
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void SetHideObj(bool isHide)
    {
        if (hideObj == null)
            return;
        
        for (int i = 0; i < hideObj.Length; ++i)
        {
            if (hideObj[i] != null)
                hideObj[i].SetActive(!isHide);
        }
    }
    
    public void Play(bool forward)
    {
        // Stopping first keeps an earlier flip or the nonstop loop from writing the same scales at
        // the same time.
        StopAllCoroutines();

        // This is started without waiting, so the root pop runs alongside the face flip.
        if(root!=null && flipCount>1)
            StartCoroutine(PlayRootAnim(root));

        if (forward)
        {
            StartCoroutine(PlayAnim(front, back));
        }
        else
        {
            StartCoroutine(PlayAnim(back, front));
        }
    }

    public IEnumerator PlayCoroutine(bool forward)
    {
        StopAllCoroutines();

        if (root != null && flipCount > 1)
            StartCoroutine(PlayRootAnim(root));

        if (forward)
        {
            yield return StartCoroutine(PlayAnim(front, back));
        }
        else
        {
            yield return StartCoroutine(PlayAnim(back, front));
        }
    }

    IEnumerator PlayAnim(Transform first, Transform second)
    {
        // Each half-flip lasts a quarter of duration divided by flipCount. With duration 2 and
        // flipCount 2, each half takes 0.25 seconds and the whole flip takes 1 second.
        float halfDuration = duration *.25f;

        SetHideObj(true);

        int count = flipCount;
        while (count > 0)
        {
            // Only the final pass hides first and shows second, so the card ends on second.
            if (count > 1)
            {
                first.gameObject.SetActive(true);
                second.gameObject.SetActive(false);
                yield return StartCoroutine(Flip(CardFlipAnimation.one, edgeOn, first, halfDuration/flipCount));
                yield return StartCoroutine(Flip(edgeOn, CardFlipAnimation.one, second, halfDuration/flipCount));

            }
            else
            {
                first.gameObject.SetActive(true);
                second.gameObject.SetActive(false);
                yield return StartCoroutine(Flip(CardFlipAnimation.one, edgeOn, first, halfDuration/flipCount));
                first.gameObject.SetActive(false);
                second.gameObject.SetActive(true);
                yield return StartCoroutine(Flip(edgeOn, CardFlipAnimation.one, second, halfDuration/flipCount));
            }
            --count;
        }
        
        SetHideObj(false);
        if (callback != null)
            callback();
    }

    IEnumerator PlayRootAnim(Transform target)
    {
        // The root grows from zero to 1.2 over 80% of duration and settles to 1 over the last 20%.
        yield return StartCoroutine(Flip(Vector3.zero, new Vector3(1.2f, 1.2f, 1.2f), target, duration*0.8f));
        yield return StartCoroutine(Flip(new Vector3(1.2f, 1.2f, 1.2f), Vector3.one, target, duration*0.2f));
    }

    static IEnumerator Flip(Vector3 source, Vector3 dest, Transform target, float duration)
    {
        var iter = Util.InterpolateTime(duration);
        while (iter.MoveNext())
        {
            target.localScale = Vector3.Lerp(source, dest, iter.Current);
            yield return null;
        }
    }

    public void NonAnimationFlip(bool forward)
    {
        if (forward)
        {
            PlayNonAnimaion(front, back);
        }
        else
        {
            PlayNonAnimaion(back, front);
        }
    }

    /// <summary>
    /// Unlike the animated path, this leaves the hideObj objects hidden afterwards.
    /// </summary>
    void PlayNonAnimaion(Transform first, Transform second)
    {
        first.gameObject.SetActive(false);
        second.localScale = Vector3.one;
        second.gameObject.SetActive(true);
        SetHideObj(true);
        
        if (callback != null)
            callback();
    }

    public IEnumerator NonstopPlay(float waitTime, bool startIsForward)
    {
        // The instant flip puts first at full scale and fires callback. With startIsForward true,
        // the loop then shows front, flips to back and returns to front on each cycle.
        NonAnimationFlip(!startIsForward);
        Transform first = !startIsForward ? back : front;
        Transform second = !startIsForward ? front : back;

        float halfDuration = duration*.25f;
        SetHideObj(true);
        first.gameObject.SetActive(true);
        second.gameObject.SetActive(false);
        // Runs until StopAllCoroutines is called from OnDisable, Play or PlayCoroutine.
        while (true)
        {
            yield return new WaitForSeconds(waitTime);
            first.gameObject.SetActive(true);
            second.gameObject.SetActive(false);
            yield return StartCoroutine(Flip(CardFlipAnimation.one, edgeOn, first, halfDuration/flipCount));
            first.gameObject.SetActive(false);
            second.gameObject.SetActive(true);
            yield return StartCoroutine(Flip(edgeOn, CardFlipAnimation.one, second, halfDuration/flipCount));
            yield return new WaitForSeconds(waitTime);
            yield return StartCoroutine(Flip(CardFlipAnimation.one, edgeOn, second, halfDuration/flipCount));
            first.gameObject.SetActive(true);
            second.gameObject.SetActive(false);
            yield return StartCoroutine(Flip(edgeOn, CardFlipAnimation.one, first, halfDuration/flipCount));

        }
    }
}
