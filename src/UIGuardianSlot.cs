/*
 * Shows the guardian assigned to one slot (SlotNum) of the player's UseGuardianList and summons it
 * on click. Writing guardianIndex also shows or hides the slot and cancels any click lock. A
 * successful summon request locks further clicks until Update has counted one second of frame
 * time. Enabling the object clears the lock.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGuardianSlot : MonoBehaviour
{
	public int SlotNum;

	public UISprite guardianIcon;

	private int _guardianIndex;

	private bool isDelay;

	private float currTime;

	public int guardianIndex
	{
		get
		{
			return _guardianIndex;
		}
		set
		{
			_guardianIndex = value;
			// Index 0 means an empty slot. The icon is cleared and the slot hidden.
			if (_guardianIndex == 0)
			{
				guardianIcon.spriteName = string.Empty;
				base.gameObject.SetActive(false);
			}
			else
			{
				base.gameObject.SetActive(true);
			}
			isDelay = false;
		}
	}

	private void Awake()
	{
		// Slots start hidden until RefreshGuardianSlot assigns a guardian.
		guardianIndex = 0;
	}

	public void RefreshGuardianSlot()
	{
		PlayerData playerData = ObjectManager.instance.playerData;
		if (playerData == null)
		{
			guardianIndex = 0;
			return;
		}
		guardianIndex = playerData.UseGuardianList[SlotNum];
		if (guardianIndex == 0)
		{
			base.gameObject.SetActive(false);
			return;
		}
		VelveVio.GuardianData value = null;
		// An index that the player's guardian list doesn't hold is treated as empty. Setting it to
		// 0 hides the slot.
		if (playerData.GuardianList.TryGetValue(guardianIndex, out value))
		{
			base.gameObject.SetActive(true);
			guardianIcon.spriteName = playerData.GuardianList[guardianIndex].guardianicon + "_ss";
		}
		else
		{
			guardianIndex = 0;
		}
	}

	private void Update()
	{
		if (isDelay)
		{
			currTime += Time.deltaTime;
			// The timer only advances while the object is active. A hidden slot's Update doesn't
			// run, and OnEnable resets the lock anyway.
			if (currTime >= 1f)
			{
				isDelay = false;
				currTime = 0f;
			}
		}
	}

	private void OnEnable()
	{
		DelayInit();
	}

	public void DelayInit()
	{
		isDelay = false;
		currTime = 0f;
	}

	public void ClickIcon()
	{
		if (guardianIndex == 0 || isDelay)
		{
			return;
		}
		if (ObjectManager.instance.playerData.guardian_Index != guardianIndex)
		{
			int num = 0;
			// Tickets are summed over every inventory entry with this sub_type, so several stacks
			// count together.
			foreach (KeyValuePair<long, ItemData> item in ObjectManager.instance.playerData.itemList)
			{
				if (item.Value.sub_type == "isc_guardian_summon_ticket")
				{
					num += item.Value.itemCount;
				}
			}
			if (num <= 0)
			{
				CommonUtil.OpenWarningMsg(5015, false);
				if (UITutorialBase.instance != null)
				{
					UITutorialBase.instance.Close();
				}
			}
			else
			{
				UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.GUARDIANSUMMON);
				MiroZa.Network_Send.Instance.C2G_Guardian_Summon(guardianIndex);
				isDelay = true;
				currTime = 0f;
			}
		}
		else
		{
			// The clicked guardian is already the active one, so only a warning is shown.
			CommonUtil.OpenWarningMsg(5016, false);
		}
	}
}
