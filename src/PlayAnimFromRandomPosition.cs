/*
 * Starts a chosen animator state at a random normalized time each time the object is enabled, so
 * copies don't animate in lockstep.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PlayAnimFromRandomPosition : MonoBehaviour
{
    Animator anim;

    public string targetStateName;
    int stateNameHash;

    void Awake()
    {
        anim = GetComponent<Animator>();
        stateNameHash = Animator.StringToHash(targetStateName);
    }

    void OnEnable()
    {
        if (anim == null)
        {
            return;
        }

        float normalizedRandomPosition = PassiveSingleton<RandomManager>.Instance.GetUnmanaged(0f, 1f);
        // Layer -1 plays the first state found with this hash.
        anim.Play(stateNameHash, -1, normalizedRandomPosition);
    }
}
