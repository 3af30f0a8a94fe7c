/*
 * Moves a block to its board cell as a one-dimensional fall: position is the remaining distance to
 * the target along a fixed direction, advanced each physics step under constant gravity. On
 * reaching the target it plays the bounce sound. If it was still falling faster than
 * stopThreshold, it bounces back with a fraction of its speed and falls again; otherwise it snaps
 * onto the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DropAnim : MonoBehaviour, EffectAnimation
{
    static readonly YieldInstruction waitForFixedUpdate = new WaitForFixedUpdate();

    public float initialVelocity;
    public float gravity = -15;
    public float stopThreshold = -5;
    public float bounciness = 0.1f;

    Transform cachedTransform;
    Vector3 end;

    public Animator animator;

    public static DropAnim Init(GameObject subject, BoardCoordinate destination)
    {
        var anim = subject.GetComponent<DropAnim>();
        if (anim == null)
        {
            anim = subject.AddComponent<DropAnim>();
        }
        anim.Init(destination);
        return anim;
    }

    public void Init(BoardCoordinate destination)
    {
        this.cachedTransform = this.transform;
        this.end = destination.ToWorld(true);
    }

    public IEnumerator Play()
    {
        // Stops any drop still running on this component, so two loops never drive the same
        // transform.
        this.StopAllCoroutines();
        var direction = this.end - this.cachedTransform.position;
        var distance = direction.magnitude;
        if (distance < float.Epsilon)
        {
            yield break;
        }
        direction = direction.normalized;
        yield return this.StartCoroutine(AnimLoop(distance, this.initialVelocity, direction, this.end));
    }

    IEnumerator AnimLoop(float initPosition, float initVelocity, Vector3 direction, Vector3 end)
    {
        float elapsedTime = 0;
        float velocity = initVelocity;
        float position = initPosition;

        while (position > 0)
        {
            cachedTransform.position = end - position * direction;
            yield return waitForFixedUpdate;
            elapsedTime += Time.fixedDeltaTime;
            velocity = initVelocity + gravity * elapsedTime;
            // Position is computed in closed form rather than accumulated. From distance 1 with
            // initialVelocity 0 and gravity -15, position reaches 0 after about 0.37 seconds at a
            // velocity near -5.5. That is below the default threshold of -5, so a bounce starts
            // upward at about 0.55 units per second. The bounce ends far slower than the threshold
            // and snaps to the target.
            position = initPosition + initVelocity * elapsedTime + gravity * elapsedTime * elapsedTime * 0.5f;
        }

        GenericSingleton<EffectManager>.Instance.PlaySoundEffectInstantly(StaticData.SoundArchive.Instance.bounce);

        if (velocity < stopThreshold)
        {
            if (this.animator != null)
            {
                this.animator.SetTrigger("Play");
            }
            // Negating position and the scaled velocity restarts the loop with the overshoot as
            // the new distance and an upward speed.
            yield return this.StartCoroutine(AnimLoop(-position, -velocity * bounciness, direction, end));
        }
        else
        {
            cachedTransform.position = end;
        }
    }
}
