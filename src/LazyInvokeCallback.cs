/*
 * Defers a callback through a coroutine on the singleton: one frame for a zero delay, otherwise
 * WaitForSeconds, which uses scaled time and stalls while Time.timeScale is 0.
 */
using System.Collections;
using UnityEngine;

public class LazyInvokeCallback : GenericSingleton<LazyInvokeCallback>{
    public Coroutine Call(System.Action callback)
    {
        return Call(callback, 0);
    }

    public Coroutine Call(System.Action callback,float delay)
    {
        return StartCoroutine(DelayCall(callback, delay));
    }

    private IEnumerator DelayCall(System.Action callback,float delay)
    {
        if (delay == 0){
            yield return null;
        }
        else
        {
            yield return new WaitForSeconds(delay);
        }

        callback();
    }
   
}
