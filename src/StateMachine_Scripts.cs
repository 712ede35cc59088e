/*
 * Two animator state behaviours. SocialStateMachine, on leaving its state, tells the
 * character-select UI to show the created character's weapon. MotionEventState plays a skill's
 * timeline against the state's elapsed time: each update it fires one early hit check, applies
 * timed hits through CharAnimator.ApplyHit, plays sounds and, for the local player only, camera
 * shakes and zooms, each list consumed front to back once its time passes. Entering the state
 * copies the inspector arrays into working lists and registers on the CharAnimator; exit, disable
 * and destroy flush pending hits and unregister.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialStateMachine : StateMachineBehaviour 
{
    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        if( UICharacterSelect.instance != null )
        {
            UICharacterSelect.instance.ShowCreateCharacterWeapon( true );
        }
    }
}



[System.Serializable]
public class MotionEventState : StateMachineBehaviour
{
    [System.Serializable]
    public class ShakeInfo
    {
        public float startTime = 0;
        public float during = 0;
        public float power = 0;
    }
    [System.Serializable]
    public class ZoomInfo
    {
        public float startTime = 0;
        public float during = 0;

        public float time = 0;
        public float scale;
    }
    [System.Serializable]
    public class SoundInfo
    {
        public float startTime = 0;
        public int soundNum = 0;
    }

    /// <summary>
    /// All times, here and in the startTime fields, are seconds from the start of the state loop,
    /// and each array must be ascending, since the update loops stop at the first entry still in
    /// the future.
    /// </summary>
    public float[] hitTime;
    public ShakeInfo[] cameraShake;
    public ZoomInfo[] cameraZoom;
    public SoundInfo[] soundTime;


    /// <summary>
    /// Passed to ApplyHit and ClearExitSkill, and to SendHitCheck outside single mode.
    /// </summary>
    public int skillNum;

	CharAnimator _charAni;
    CharEvents _charEvent;
    float _playTime;

    /// <summary>
    /// hitTime is copied into two lists consumed independently, one driving ApplyHit with the
    /// single flag false and one with true, so every hit time produces two calls.
    /// </summary>
    List<float> hitTimeList = new List<float>();
    List<float> hitTimeSingleList = new List<float>();
    List<ShakeInfo> shakeList = new List<ShakeInfo>();
    List<ZoomInfo> zoomList = new List<ZoomInfo>();
    List<SoundInfo> soundList = new List<SoundInfo>();
    /// <summary>
    /// Time of the one SendHitCheck per entry: 0.2 s before the first hit, clamped at 0, e.g. 0.5
    /// gives 0.3 and 0.1 gives 0; float.MaxValue means none pending.
    /// </summary>
    float hitCheckTime;


    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // References are resolved only while _charAni is null. If no CharAnimator sits above the
        // animator, the CharAnimator of a GuardianAI's owner player is used, so the guardian's
        // motion applies hits through its owner's animator.
        if (_charAni == null)
        {
            _charAni = animator.gameObject.transform.GetComponentInParent<CharAnimator>();
            if (_charAni == null)
            {
                var guardianAI = animator.gameObject.transform.GetComponentInParent<GuardianAI>();
                if (guardianAI != null)
                {
                    var playerData = ObjectManager.instance.GetPlayer(guardianAI.ownerPID);
                    if( playerData != null )
                    {
                        if( playerData.objectData != null )
                        {
                            if( playerData.objectData.gameObject != null )
                            {
                                _charAni = playerData.objectData.gameObject.GetComponent<CharAnimator>();
                            }
                        }
                    }
                }
            }
            _charEvent = animator.gameObject.GetComponent<CharEvents>();
        }

        if (_charAni != null)
        {
            _charAni.motionEventState = this;
        }

        // Working lists are rebuilt on every entry, dropping leftovers; all four arrays must be
        // non-null, since their Length is read.
        hitTimeList.Clear();
        hitTimeSingleList.Clear();
        shakeList.Clear();
        zoomList.Clear();
        soundList.Clear();
        for (int i = 0; i < hitTime.Length; ++i)
        {
            hitTimeList.Add(hitTime[i]);
            hitTimeSingleList.Add(hitTime[i]);
        }
        for (int i = 0; i < cameraShake.Length; ++i)
        {
            shakeList.Add(cameraShake[i]);
        }
        for (int i = 0; i < cameraZoom.Length; ++i)
        {
            zoomList.Add(cameraZoom[i]);
        }
        for (int i = 0; i < soundTime.Length; ++i)
        {
            soundList.Add(soundTime[i]);
        }

        hitCheckTime = float.MaxValue;
        if (hitTime.Length > 0)
        {
            hitCheckTime = Mathf.Max(0.0f, hitTime[0] - 0.2f);
        }

        if (_charAni != null && ObjectManager.instance != null && ObjectManager.instance.isSingleMode)
        {
            // In single mode the skill effect is reset when a CharAnimator was found.
            _charAni.ResetSkillEffect(ObjectManager.instance.hitCheckSkillIndex);
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Flushes hits the update never reached, without the time check; a false from ApplyHit
        // stops the flush, and without a CharAnimator the entries are simply discarded.
        while (hitTimeList.Count > 0)
        {
            if (_charAni != null)
            {
                // The index is the pending count minus one, so with three hit times the calls get
                // 2, then 1, then 0, together with the total of 3.
                if (!_charAni.ApplyHit(hitTimeList.Count - 1, hitTime.Length, false, skillNum))
                {
                    break;
                }
            }

            hitTimeList.RemoveAt(0);
        }

        while (hitTimeSingleList.Count > 0)
        {
            if (_charAni != null)
            {
                if (!_charAni.ApplyHit(hitTimeSingleList.Count - 1, hitTime.Length, true, skillNum))
                {
                    break;
                }
            }

            hitTimeSingleList.RemoveAt(0);
        }

        if (_charAni != null)
        {
            _charAni.motionEventState = null;
            _charAni.ClearExitSkill(skillNum);
        }
    }

    // OnStateUpdate is called right after Animator.Update(), but right before Animator.OnAnimatorIK()
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Seconds into the current loop: the fraction of normalizedTime times the clip length
        // scaled by the animator and state speeds, e.g. normalizedTime 1.25, length 2, speeds 1
        // gives 0.5. Consumed entries are not restored when the state loops, only on the next
        // entry.
        _playTime = (stateInfo.normalizedTime % 1.0f) * (stateInfo.length * animator.speed * stateInfo.speed);

        // Fires once because hitCheckTime is cleared before sending; single mode sends
        // ObjectManager's hitCheckSkillIndex instead of skillNum.
        if (hitCheckTime < _playTime)
        {
            hitCheckTime = float.MaxValue;

            if (_charAni != null)
            {
                if (ObjectManager.instance != null && ObjectManager.instance.isSingleMode)
                {
                    _charAni.SendHitCheck(ObjectManager.instance.hitCheckSkillIndex);
                }
                else
                {
                    _charAni.SendHitCheck(skillNum);
                }
            }
        }

        // Drains every hit whose time has passed, so one long frame can apply several; when
        // ApplyHit returns false the entry stays for the next update.
        while (hitTimeList.Count > 0)
        {
            if (hitTimeList[0] > _playTime)
            {
                break;
            }

            if (_charAni != null)
            {
                if (!_charAni.ApplyHit(hitTimeList.Count - 1, hitTime.Length, false, skillNum))
                {
                    break;
                }
            }

            hitTimeList.RemoveAt(0);
        }

        while (hitTimeSingleList.Count > 0)
        {
            if (hitTimeSingleList[0] > _playTime)
            {
                break;
            }

            if (_charAni != null)
            {
                if (!_charAni.ApplyHit(hitTimeSingleList.Count - 1, hitTime.Length, true, skillNum))
                {
                    break;
                }
            }

            hitTimeSingleList.RemoveAt(0);
        }

        while (soundList.Count > 0)
        {
            if (soundList[0].startTime > _playTime)
            {
                break;
            }

            if (_charEvent != null)
            {
                _charEvent.RunSound(soundList[0].soundNum);
            }

            // Sounds are consumed even when no CharEvents was found.
            soundList.RemoveAt(0);
        }

        // Shakes and zooms run only when the CharAnimator's playerData is ObjectManager's own
        // playerData; for any other character these lists are never consumed.
        if (_charAni != null && _charAni.playerData != null && _charAni.playerData == ObjectManager.instance.playerData)
        {
            while (shakeList.Count > 0)
            {
                if (shakeList[0].startTime > _playTime)
                {
                    break;
                }

                if (CameraController.instance != null)
                {
                    CameraController.instance.runShake(shakeList[0].power, shakeList[0].during);
                }

                shakeList.RemoveAt(0);
            }


            while (zoomList.Count > 0)
            {
                if (zoomList[0].startTime > _playTime)
                {
                    break;
                }

                if (CameraController.instance != null)
                {
                    CameraController.instance.StartZoom(zoomList[0]);
                }

                zoomList.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// OnDestroy and OnDisable repeat the exit flush, so pending hits are also applied when the
    /// behaviour is disabled or destroyed; once a flush has emptied the lists, later ones only
    /// repeat the unregister and ClearExitSkill calls.
    /// </summary>
    void OnDestroy()
    {
        while (hitTimeList.Count > 0)
        {
            if (_charAni != null)
            {
                if (!_charAni.ApplyHit(hitTimeList.Count - 1, hitTime.Length, false, skillNum))
                {
                    break;
                }
            }

            hitTimeList.RemoveAt(0);
        }

        while (hitTimeSingleList.Count > 0)
        {
            if (_charAni != null)
            {
                if (!_charAni.ApplyHit(hitTimeSingleList.Count - 1, hitTime.Length, true, skillNum))
                {
                    break;
                }
            }

            hitTimeSingleList.RemoveAt(0);
        }

        if (_charAni != null)
        {
            _charAni.motionEventState = null;
            _charAni.ClearExitSkill(skillNum);
        }
    }

    void OnDisable()
    {
        while (hitTimeList.Count > 0)
        {
            if (_charAni != null)
            {
                if (!_charAni.ApplyHit(hitTimeList.Count - 1, hitTime.Length, false, skillNum))
                {
                    break;
                }
            }

            hitTimeList.RemoveAt(0);
        }

        while (hitTimeSingleList.Count > 0)
        {
            if (_charAni != null)
            {
                if (!_charAni.ApplyHit(hitTimeSingleList.Count - 1, hitTime.Length, true, skillNum))
                {
                    break;
                }
            }

            hitTimeSingleList.RemoveAt(0);
        }

        if (_charAni != null)
        {
            _charAni.motionEventState = null;
            _charAni.ClearExitSkill(skillNum);
        }
    }
}
