/*
 * Steps an IEnumerator only when its callback is called, not every frame. Start passes the
 * callback to the trigger, then runs to the first yield. When a yielded value is an IEnumerator,
 * that one is advanced before its parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public static class CustomCoroutine
{
    public delegate void MoveNextTrigger();
    public delegate IEnumerator StartTrigger(MoveNextTrigger moveNext);
    public const object WaitForResponse = null;

    public static void Start(StartTrigger trigger)
    {
        IEnumerator coroutine = null;

        MoveNextTrigger moveNext = () => {
            MoveNext(coroutine);
        };

        // The lambda captures the variable, so a call made inside trigger would still see null.
        coroutine = trigger(moveNext);

        moveNext();
    }

    public static IEnumerator StartSub(IEnumerator sub)
    {
        sub.MoveNext();
        return sub;
    }

    static bool MoveNext(IEnumerator coroutine)
    {
        // coroutine の現在実行時の位置で待機中なら
        if (coroutine.Current == null)
        {
            // 次の位置まで実行して coroutine 自身に制御を戻す
            return coroutine.MoveNext();
        }

        // coroutine が別の IEnumerator で待機しているかどうか
        IEnumerator current = coroutine.Current as IEnumerator;
        // The parent resumes only once the nested one has finished.
        if (current != null)
        {
            // current の実行位置を 1つ進める。
            if (MoveNext(current) == true)
                return true;
        }

        // 次の位置まで実行して coroutine 自身に制御を戻す
        return coroutine.MoveNext();
    }
}
