/*
 * Animator state behaviour that fires the Play trigger after a random delay between the two
 * interval bounds each time its state is entered. The call is scheduled on a MonoBehaviour found
 * on the animator's object, and an empty one is added if none exists.
 */
using UnityEngine;

public class OccasionalAnim : StateMachineBehaviour
{
	MonoBehaviour behaviour;
	static readonly int play = Animator.StringToHash("Play");

	public float minInterval, maxInterval;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (behaviour == null)
		{
			// Found once per behaviour instance and reused on later entries.
			behaviour = FindOrCreateBehaviour(animator);
		}

		float delay = Random.Range(minInterval, maxInterval);
		behaviour.Invoke(() => animator.SetTrigger(play), delay);
	}

	static MonoBehaviour FindOrCreateBehaviour(Animator animator)
	{
		var obj = animator.gameObject;
		var behaviour = obj.GetComponent<MonoBehaviour>();
		if (behaviour != null)
		{
			return behaviour;
		}

		obj.AddComponent<MonoBehaviourOnly>();
		// After the empty component is added, this lookup returns it, because no other
		// MonoBehaviour was present.
		return obj.GetComponent<MonoBehaviour>();
	}
}
