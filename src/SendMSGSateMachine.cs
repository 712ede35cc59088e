/*
 * Animator state behaviour that, through FireEventStateMachine's Start and Finish hooks, invokes
 * named methods on the animated object's CharEvents and, when present, its SkillMotionEffect.
 * OnStateEnter refreshes both component references before the base class runs, and each hook
 * returns false when the base returns false or no CharEvents was found.
 */
using UnityEngine;

public class SendMSGSateMachine : FireEventStateMachine
{
    CharEvents events;
    SkillMotionEffect effect;

	public string startFuncName;
	public string endFuncName;

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        events = animator.gameObject.GetComponent<CharEvents>();
        effect = animator.gameObject.GetComponent<SkillMotionEffect>();

        base.OnStateEnter( animator, stateInfo, layerIndex );
    }

    override protected bool Start()
    {
        if( !base.Start() )
        {
            return false;
        }

        if( events == null )
        {
            return false;
        }

        if( !string.IsNullOrEmpty( startFuncName ) )
        {
            // The same name is sent to both components, so one startFuncName can reach a method
            // such as OnRecvCastingStart on SkillMotionEffect.
            events.Invoke( startFuncName, 0.0f );

            if( effect != null )
            {
                effect.Invoke( startFuncName, 0.0f );
            }
        }

        return true;
    }

    override protected bool Finish()
    {
        if( !base.Finish() )
        {
            return false;
        }

        if( events == null )
        {
            return false;
        }

        if( !string.IsNullOrEmpty( endFuncName ) )
        {
			events.Invoke( endFuncName, 0.0f );

            if( effect != null )
            {
                effect.Invoke( endFuncName, 0.0f );
            }
        }

        return true;
    }
}
