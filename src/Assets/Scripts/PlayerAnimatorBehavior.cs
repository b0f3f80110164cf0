/*
 * Animator state callback that calls PlayerControl.Land on entering the Land state and keeps
 * PlayerControl.walking true only while the Walk state is active.
 */
using UnityEngine;

public class PlayerAnimatorBehavior : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.IsName("Land"))
		{
			animator.GetComponentInParent<PlayerControl>().Land();
		}
		else if (stateInfo.IsName("Walk"))
		{
			animator.GetComponentInParent<PlayerControl>().walking = true;
		}
    }
    
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.IsName("Walk"))
		{
			animator.GetComponentInParent<PlayerControl>().walking = false;
		}
	}
}
