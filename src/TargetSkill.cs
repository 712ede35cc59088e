/*
 * Pins this object to the owner's target position with identity rotation, taking the owner from
 * the nearest CharAnimator above it. The position is captured on enable and again on the first
 * Update after each reset, which OnDisable requests; between captures it stays fixed even if the
 * owner's target moves. When the owner has no _targetData, the object removes itself through
 * AutoDestroy if present, otherwise deactivates and destroys itself.
 */
using UnityEngine;

public class TargetSkill : MonoBehaviour
{
    CharAnimator owner;

    Vector3 targetPos = Vector3.zero;

    bool reset = true;

    public void resetTarget()
    {
        reset = true;
    }

    void OnDisable()
    {
        resetTarget();
    }

    public void OnEnable()
    {
        if( owner == null )
        {
            owner = GetComponentInParent<CharAnimator>();
        }

        if ( owner != null )
        {
            if ( owner._targetData == null )
            {
                AutoDestroy a = GetComponent<AutoDestroy>();
                if ( a != null )
                {
                    a.DestroyThis();
                }
                else
                {
                    gameObject.SetActive( false );
                    Destroy( gameObject );
                }

            }
            else
            {
                targetPos = owner.targetPos;
            }
        }

        // With no owner found, targetPos keeps its last value, the world origin before any
        // capture.
        gameObject.transform.position = targetPos;
        gameObject.transform.rotation = Quaternion.identity;
    }

	void Update()
    {
        if( reset )
        {
            reset = false;
            if( owner == null )
            {
                owner = GetComponentInParent<CharAnimator>();
            }

            if ( owner != null )
            {
                if ( owner._targetData == null )
                {
                    AutoDestroy a = GetComponent<AutoDestroy>();
                    if ( a != null )
                    {
                        a.DestroyThis();
                    }
                    else
                    {
                        gameObject.SetActive( false );
                        Destroy( gameObject );
                    }
                }
                else
                {
                    targetPos = owner.targetPos;
                }
            }
        }

        gameObject.transform.position = targetPos;
        gameObject.transform.rotation = Quaternion.identity;
	}
}
