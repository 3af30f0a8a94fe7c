/*
 * Plays an effect as an enumerator that can be stepped as a coroutine.
 */
using System.Collections;


public interface EffectAnimation
{
    IEnumerator Play();
}
