/*
 * Sets an Animator's playback speed from a parent CharAnimator's attack_speed while a state plays,
 * and resets it to 1 on exit; OnStateEnter finds and caches the CharAnimator that OnStateUpdate
 * reads.
 */
using UnityEngine;
using LantaRex;

public class AniStateMachine : StateMachineBehaviour
{
    private CharAnimator _charAni = null;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _charAni = animator.gameObject.transform.GetComponentInParent<CharAnimator>();

        if (_charAni != null && _charAni.objData != null)
        {
            // Scaled by 0.0001, so an attack_speed of 10000 plays at 1.0 and 15000 at 1.5.
            animator.speed = _charAni.objData.status.attack_speed * 0.0001f;
        }
    }

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        if (_charAni != null && _charAni.objData != null)
        {
            // Reapplied each update so a change to attack_speed during the state takes effect at
            // once.
            animator.speed = _charAni.objData.status.attack_speed * 0.0001f;
        }
    }

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        animator.speed = 1.0f;
	}
}
