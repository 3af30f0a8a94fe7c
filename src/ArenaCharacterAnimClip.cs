/*
 * Randomly fires the animator's "Next" trigger when a state is entered, so a character's idle loop
 * sometimes moves on to another clip.
 */
using UnityEngine;

public class ArenaCharacterAnimClip : StateMachineBehaviour 
{
	static float probabilityOfTransition = 0.5f;
	static int nextHash = Animator.StringToHash("Next");
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Random.value is in [0,1], so with 0.5 about half of the entries fire the trigger.
		if( UnityEngine.Random.value < probabilityOfTransition) 
		{
			animator.SetTrigger (nextHash);
		}
	}
}
