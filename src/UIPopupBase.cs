/*
 * Adds its object to UIGameMenu's popup list on each enable, and calls DisableHandler, if set, on
 * disable.
 */
using UnityEngine;
using VelveVio;
using System;

public class UIPopupBase : MonoBehaviour
{
	public delegate void DisableEvent();
	public DisableEvent DisableHandler;

	void OnEnable()
	{
		UIGameMenu.instance.uiPopupObjList.Add(gameObject);
	}

	void OnDisable()
	{
		if(DisableHandler != null)
			DisableHandler();			// Delegate Function.
	}
}
