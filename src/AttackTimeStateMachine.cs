/*
 * Sets the Skill_Finish trigger once time spent in an animator state passes a skill's casting loop
 * time from the skill table. OnStateEnter computes that time and clears the trigger and flag;
 * OnStateUpdate sets the trigger at most once per entry.
 */
using UnityEngine;
using LantaRex;

public class AttackTimeStateMachine : StateMachineBehaviour
{
    public int skillIndex;

    private float _attackTime;
    private float _playTime;
    private bool _isFinish;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Only looked up while still zero, so the table is read once and cached; with no matching
        // skillIndex it stays zero and the trigger never fires.
        if (_attackTime == 0)
        {
			LantaRex.XML_Skill_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
			XML_Skill tableData = table.skill.Find(s => s.index == skillIndex);

			if (tableData != null)
			{
                CharAnimator player = animator.gameObject.GetComponentInParent<CharAnimator>();

                if (player != null && player.playerData != null)
                {
                    // Example: casting_loop_time 20000 minus a decrease of 5000 gives 1.5.
                    _attackTime = (tableData.casting_loop_time - player.playerData.skill_cast_time_decrease) * 0.0001f;
                }
                else
                {
                    _attackTime = tableData.casting_loop_time * 0.0001f;
                }
            }
		}

        animator.ResetTrigger("Skill_Finish");
        _isFinish = false;
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        animator.ResetTrigger("Skill_Finish");
        _isFinish = false;
    }

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        if (_isFinish)
        {
            return;
        }

        // Example: normalizedTime 2.5 on a 0.8 length at speed 1 gives 2.0.
        _playTime = stateInfo.normalizedTime * (stateInfo.length * animator.speed);

        if (_attackTime > 0 && _attackTime < _playTime)
        {
            animator.SetTrigger("Skill_Finish");
            _isFinish = true;
        }
    }
}
