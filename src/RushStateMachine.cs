using UnityEngine;

/// <summary>
/// Starts a rush, or a backstep when isReverse is set, once the state has played for rushStartTime
/// seconds, and ends it when the state exits.
/// </summary>
public class RushStateMachine : StateMachineBehaviour
{
    CharAnimator _charAni;

    public float rushStartTime;
    public float rushTime;

    public float backStepDist;

    float _playTime;
    bool _isRushStart;

    public bool isReverse;

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        if( _charAni == null )
        {
            // Cached after the first entry; this behaviour is per Animator, so it always refers to
            // the same character.
            _charAni = animator.gameObject.transform.GetComponentInParent<CharAnimator>();
        }
	}

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        RushEnd();
    }

    private void RushStart()
    {
        _isRushStart = true;
        if( _charAni != null )
        {
            if( !isReverse )
            {
                _charAni.RunRush( rushTime );
            }
            else
            {
                _charAni.RunBackStep( rushTime, backStepDist );
            }
        }
    }

    private void RushEnd()
    {
        _isRushStart = false;
        _playTime = 0.0f;

        if( _charAni != null )
        {
            if( !isReverse )
            {
                _charAni.EndRush();
            }
            else
            {
                _charAni.EndBackStep();
            }
        }
    }

    // OnStateUpdate is called right after Animator.Update(), but right before Animator.OnAnimatorIK()
    override public void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        // The check uses the previous frame's time, so the rush starts one update after crossing
        // rushStartTime.
        if( !_isRushStart && _playTime > rushStartTime )
        {
            RushStart();
        }

        // Seconds played at the current speed; normalizedTime is not wrapped, so looping keeps the
        // count rising and the rush starts only once per entry.
        _playTime = stateInfo.normalizedTime * (stateInfo.length * animator.speed);
    }
}
