/*
 * Animator state behaviour that calls CollectMotionComplete three seconds after the state is
 * entered. It looks up CharEvents on the animator's GameObject only while its cached copy is null.
 */
using UnityEngine;

public class CollectStateMachine : StateMachineBehaviour
{
    private float playTime;
    private CharEvents _charEvents;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        if (_charEvents == null)
        {
            _charEvents = animator.GetComponent<CharEvents>();
        }

        playTime = 0;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        // Time.deltaTime sums real frame time, not animation time. Once playTime reaches 3 it
        // stops growing, so the callback fires once per entry.
        if(playTime < 3)
        {
            playTime += Time.deltaTime;
            if (playTime >= 3f)
            {
                if (_charEvents != null)
                {
                    _charEvents.CollectMotionComplete(); 
                }
            }
        }
    }
}
