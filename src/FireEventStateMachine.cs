/*
 * Base state behaviour that opens a timed window inside an animator state. It calls Start once
 * elapsed play time passes StartTime, and calls Finish after StartTime + RunningTime or on state
 * exit. A static registry, keyed by concrete type, holds entered instances. When another instance
 * of that type enters on the same animator, the earlier ones are marked stopped and then skip all
 * later Start and Finish work. Start and Finish are virtual and return false when they skip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FireEventStateMachine : StateMachineBehaviour
{
    /// <summary>
    /// Shared by all animators; instances leave it on exit, but the per-type lists remain.
    /// </summary>
    protected static Dictionary<Type, BetterList<FireEventStateMachine>> _list = new Dictionary<Type, BetterList<FireEventStateMachine>>();
    protected Animator _animator;
    protected bool _isStop;
    protected bool _isStart;
    protected float _playTime;
    
    public float StartTime;
    public float RunningTime;
    public bool isStop
    {
        set { _isStop = value; }
        get { return _isStop; }
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _animator = animator;
        BetterList<FireEventStateMachine> list;
        if (_list.TryGetValue(this.GetType(), out list))
        {
            //对列表里的项设置终止
            for (int i = 0; i < list.size; i++)
            {
                if (list[i]._animator == animator)
                {
                    list[i].isStop = true;
                }
            }
            list.Add(this);
        }
        else
        {
            list = new BetterList<FireEventStateMachine>();
            list.Add(this);
            _list.Add(this.GetType(), list);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BetterList<FireEventStateMachine> list;
        if (_list.TryGetValue(this.GetType(), out list))
        {
            list.Remove(this);
        }
        // Runs before the flags reset, so a started, unstopped window is still closed on exit.
        Finish();
        
        _isStop = false;
        _isStart = false;
    }

    protected virtual bool Finish()
    {
        if (isStop) return false;

        if (!_isStart) return false;

        _isStart = false;
        return true;
    }

    protected virtual bool Start()
    {
        if (isStop) return false;

        _isStart = true;
        return true;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (isStop) return;

        // Seconds played, scaled by animator speed, so it can exceed length once the state loops.
        _playTime = stateInfo.normalizedTime * (stateInfo.length * animator.speed);

        if (!_isStart)
        {
            if (_playTime > StartTime)
            {
                // RunningTime 0 means no end time, so only exit calls Finish. With StartTime 0.5
                // and RunningTime 1, Start fires past 0.5 only while below 1.5, and Finish fires
                // past 1.5.
                if ((RunningTime == 0f) || (_playTime < StartTime + RunningTime))
                {
                    Start();
                }
            }
        }
        else
        {
            if ((RunningTime > 0) && (_playTime > StartTime + RunningTime))
            {
                Finish();
            }
        }
    }

}
