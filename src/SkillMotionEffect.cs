/*
 * Handles casting start and end calls by showing or hiding effectRoot and setting isCastingSkill
 * on the CharAnimator found up the hierarchy. The getter searches lazily and only when this object
 * has a parent; a null result is searched for again on each later access.
 */
using UnityEngine;

public class SkillMotionEffect : MonoBehaviour
{
    CharAnimator charAnimator;
    public CharAnimator _charAnimator
    {
        get
        {
            if( charAnimator == null )
            {
                if( transform.parent != null )
                {
                    charAnimator = GetComponentInParent<CharAnimator>();
                }
            }
            return charAnimator;
        }
        set
        {
            charAnimator = value;
        }
    }

    public GameObject effectRoot;
    public GameObject weaponObject;

    public void OnRecvCastingStart()
	{
        if( effectRoot != null )
        {
            effectRoot.SetActive( true );
        }

        if( _charAnimator != null )
        {
            _charAnimator.isCastingSkill = true;
        }
	}
    public void OnRecvCastingEnd()
	{
        if( effectRoot != null )
        {
            effectRoot.SetActive( false );
        }

        if( _charAnimator != null )
        {
            _charAnimator.isCastingSkill = false;
        }
	}
}
