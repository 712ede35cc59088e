/*
 * On state entry, takes the clip info of the entered state and checks each event of its first clip
 * against the time the state has already played.
 */
using UnityEngine;

public class EventStateMachine : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AnimatorClipInfo[] animatorClipInfo = null;

        // During a transition the entered state may be the next one rather than the current one;
        // if neither hash matches, nothing is read.
        if (animator.GetCurrentAnimatorStateInfo(layerIndex).fullPathHash == stateInfo.fullPathHash)
        {
            animatorClipInfo = animator.GetCurrentAnimatorClipInfo(layerIndex);
        }
        else if (animator.GetNextAnimatorStateInfo(layerIndex).fullPathHash == stateInfo.fullPathHash)
        {
            animatorClipInfo = animator.GetNextAnimatorClipInfo(layerIndex);
        }

        if (animatorClipInfo != null && animatorClipInfo.Length>0)
        {
            for (int i = 0; i < animatorClipInfo[0].clip.events.Length; i++)
            {
                AnimationEvent evt = animatorClipInfo[0].clip.events[i];
                // Elapsed seconds = normalizedTime × length × speed, e.g. 0.5 × 2 × 1 = 1.
                if (evt.time < stateInfo.normalizedTime *(stateInfo.length*animator.speed))
                {
                    //中途启动状态机，忽略动画事件
                    continue;
                }
            }
        }
    }
}
