/*
 * Deactivates the parent object when there is one, otherwise this object; subclasses may override.
 */
using UnityEngine;

public class OverrideDisable : MonoBehaviour {

	public virtual void RunDisable()
    {
        if( transform.parent != null )
        {
            transform.parent.gameObject.SetActive( false );
        }
        else
        {
            gameObject.SetActive( false );
        }
    }
}
