/*
 * Animator state behaviour that shows an after-image trail during part of a state. Once the state
 * has played startTime seconds, it swaps in mat and starts the AfterImageComponent; on state exit
 * it restores the original material and stops the effect. _isStart ensures the start happens once
 * per entry.
 */
using UnityEngine;

public class MotionBlurStateMachine : StateMachineBehaviour
{
    private CharAnimator _charAni;
    private AfterImageComponent _blur;
    public float startTime;
    public float runningTime;
    private bool _isStart;
    private float _playTime;
    private float _motionLength;
    public Material mat;
    private Material orgMat;
    public float intervalTime = 0.05f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_charAni == null)
        {
            _charAni = animator.gameObject.transform.GetComponentInParent<CharAnimator>();
            _blur = animator.gameObject.GetComponent<AfterImageComponent>();
            // Computed together with the cached components, on the first entry only.
            _motionLength = stateInfo.length * animator.speed;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Finish();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Elapsed seconds in the state, scaled by the animator speed.
        _playTime = stateInfo.normalizedTime * stateInfo.length * animator.speed;

        if (_isStart == false && _playTime > startTime)
        {
            Start();
        }
    }

    void Start()
    {
        if (_blur != null && _isStart == false)
        {
            orgMat = _blur.shaderAfterMat;
            if(mat != null)
            {
                _blur.shaderAfterMat = mat;
            }

            // A runningTime of 0 or less plays the trail for the rest of the motion, e.g. a 1.2 s
            // motion started at 0.3 s plays for about 0.9 s.
            if (runningTime > 0f)
            {
                _blur.Play(runningTime, intervalTime, 0.5f);
            }
            else
            {
                _blur.Play(_motionLength - _playTime, intervalTime, 0.5f);
            }
        }
        // Set even without an AfterImageComponent, so the start check is not repeated on every
        // update.
        _isStart = true;
    }

    void Finish()
    {
        if (_blur != null && _isStart)
        {
            _blur.shaderAfterMat = orgMat;
            _blur.Stop();
        }
        _isStart = false;
    }

}
