/*
 * Moves every object in arrObjectList or, if that list is empty, this object from a start point to
 * the target position of the assigned ObjectData's animator. LateUpdate waits delayTime seconds,
 * then interpolates over moveTime seconds, and afterwards can ask an AutoDestroy component to
 * remove the object.
 */
using UnityEngine;

public class MoveTargetObject : MonoBehaviour
{
    public GameObject[] arrObjectList;
    private ObjectData _obj = null;
    private ObjectData _target = null;
    private Vector3 _startPos = Vector3.zero;
    private Vector3 _endPos = Vector3.zero;
    public bool isDestroy = false;

    private float _playTime = 0;
    public float delayTime = 1.0f;
    public float moveTime = 1.0f;

    /// <summary>
    /// Setting obj captures both ends of the move, the start from the first listed object or this
    /// transform. Until it is set, both ends stay at Vector3.zero.
    /// </summary>
    public ObjectData obj
    {
        set
        {
            _obj = value;
            _target = _obj.animator._targetData;

            if (arrObjectList != null && arrObjectList.Length > 0)
            {
                _startPos = arrObjectList [0].transform.position;
            }
            else
            {
                _startPos = this.transform.position;
            }

            _endPos = _obj.animator.targetPos;
        }
        get
        {
            return _obj;
        }
    }

    /// <summary>
    /// Resetting the timer here and on enable makes each reactivation repeat the delay and the
    /// move.
    /// </summary>
    void OnDisable()
    {
        _playTime = 0;
    }

    void OnEnable()
    {
        _playTime = 0;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        _playTime += Time.deltaTime;

        // 딜레이 타임이 지나지 않았다면 그냥 리턴한다.
        if (delayTime > _playTime)
        {
            return;
        }

        if (moveTime > 0)
        {
            // Example: delayTime 1, moveTime 2 and _playTime 2 give rate 0.5, halfway.
            // Vector3.Lerp clamps a rate above 1 to the end point.
            float rate = (_playTime - delayTime) / moveTime;

            if (arrObjectList != null && arrObjectList.Length > 0)
            {
                for (int i = 0; i < arrObjectList.Length; i++)
                {
                    arrObjectList [i].transform.position = Vector3.Lerp(_startPos, _endPos, rate);
                }
            }
            else
            {
                this.transform.position = Vector3.Lerp(_startPos, _endPos, rate);
            }

            if (rate > 1)
            {
                if (isDestroy == true)
                {
                    AutoDestroy destroy = GetComponent<AutoDestroy>();

                    if (destroy != null)
                    {
                        destroy.DestroyThis();
                    }
                }
            }
        }
        else
        {
            // A moveTime of zero or less snaps straight to the end once the delay has passed.
            if (arrObjectList != null && arrObjectList.Length > 0)
            {
                for (int i = 0; i < arrObjectList.Length; i++)
                {
                    arrObjectList [i].transform.position = _endPos;
                }
            }
            else
            {
                this.transform.position = _endPos;
            }
        }
    }
}
