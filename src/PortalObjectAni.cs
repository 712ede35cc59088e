/*
 * Each frame, sets the portal's Animator "IsEnter" flag and swaps two object groups by how far the
 * player's object is, using CommonUtil.Distance2D: within 10 units, enterObj is shown and exitObj
 * hidden, otherwise the reverse.
 */
using UnityEngine;

public class PortalObjectAni : MonoBehaviour
{
	private Animator _animator;
	public GameObject[] enterObj;
	public GameObject[] exitObj;

	// Use this for initialization
	void Start()
	{
		// If no Animator is on this GameObject, _animator stays null and Update returns at once
		// every frame.
		_animator = GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update()
	{
		if (_animator == null)
		{
			return;
		}
		// Each link to the player's GameObject is checked, so frames before the player exists
		// change nothing.
		if (ObjectManager.instance != null)
		{
			if (ObjectManager.instance.playerData != null)
			{
				if (ObjectManager.instance.playerData.objectData != null)
				{
					if (ObjectManager.instance.playerData.objectData.gameObject != null)
					{
						float Dist = CommonUtil.Distance2D(transform.position, ObjectManager.instance.playerData.objectData.gameObject.transform.position);

						// The test is strict: a distance of 9.5 gives the enter state, exactly 10
						// gives the exit state.
						if (Dist < 10f)
						{
							_animator.SetBool("IsEnter", true);
							for (int i = 0; i < enterObj.Length; ++i)
							{
								enterObj[i].SetActive(true);
							}
							for (int i = 0; i < exitObj.Length; ++i)
							{
								exitObj[i].SetActive(false);
							}
						}
						else
						{
							_animator.SetBool("IsEnter", false);
							for (int i = 0; i < enterObj.Length; ++i)
							{
								enterObj[i].SetActive(false);
							}
							for (int i = 0; i < exitObj.Length; ++i)
							{
								exitObj[i].SetActive(true);
							}
						}
					}
				}
			}
		}
	}
}
