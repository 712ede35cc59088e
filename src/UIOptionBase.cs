/*
 * Base panel whose overridable Open and OnClose just show or hide its GameObject.
 */
using UnityEngine;


public class UIOptionBase : MonoBehaviour
{
	public virtual void Open()
	{ 
		gameObject.SetActive(true); 
	}

	public virtual void OnClose()
	{ 
		gameObject.SetActive(false); 
	}
}
