/*
 * Replaces the base disable with a delayed one: hides hideObject, plays the animator's finish
 * state, waits waitTime seconds, then shows hideObject again and deactivates the parent, or this
 * object without a parent.
 */
using UnityEngine;
using System.Collections;

public class SkillFinish : OverrideDisable
{
    public Animator animator;
    public float    waitTime;

    public GameObject   hideObject;

    public override void RunDisable()
    {
        if( hideObject != null ) hideObject.SetActive( false );
        StartCoroutine("RunDestroy");
    }

    protected IEnumerator RunDestroy()
    {
        if( animator != null )
        {
            animator.Play( "finish" );
        }
        yield return new WaitForSeconds( waitTime );
        
        if( transform.parent != null )
        {
            if( hideObject != null ) hideObject.SetActive( true );
            transform.parent.gameObject.SetActive( false );
        }
        else
        {
            if( hideObject != null ) hideObject.SetActive( true );
            gameObject.SetActive( false );
        }
    }

}
