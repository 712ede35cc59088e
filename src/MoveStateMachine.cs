/*
 * Ties the move animation's playback rate to the character's move_speed stat while this state
 * plays, dividing by 10000 so 12000 plays at 1.2. On exit it resets the speed to 1 when an owning
 * animator was found.
 */
using UnityEngine;

/// <summary>
/// 이동 애니메이션이 재생되는 동안 적용이 되야 하는 것. 
/// 팅기는 연출때문에 state로 만듬
/// </summary>
public class MoveStateMachine : StateMachineBehaviour
{
    CharAnimator _charAni;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_charAni == null)
        {
            // Searches the parents for a CharAnimator; failing that, the owner player of a
            // GuardianAI parent supplies the animator, and the result is cached.
            _charAni = animator.gameObject.transform.GetComponentInParent<CharAnimator>();
            if(_charAni == null)
            {
                GuardianAI guard = animator.gameObject.transform.GetComponentInParent<GuardianAI>();
                if (guard != null)
                {
                    PlayerData data = ObjectManager.instance.GetPlayer(guard.ownerPID);
                    if (data != null && data.objectData != null)
                    {
                        _charAni = data.objectData.animator;
                    }
                }
            }
        }
        if (_charAni && _charAni.objData != null)
        {
            animator.speed = _charAni.objData.status.move_speed / 10000f;
        }
    }
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		if (_charAni != null && _charAni.objData != null)
		{
			animator.speed = _charAni.objData.status.move_speed / 10000f;
		}
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Unity's bool check on _charAni is false for a destroyed component as well as for null.
        if (_charAni)
        {
            animator.speed = 1f;
        }
    }
}
