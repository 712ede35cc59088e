/*
 * Shows one buff icon, sized by the caller, that takes its data from either of two buff record
 * types and keeps only the last one given. SetBuff chooses the sprite and the starting fade state.
 * Update then recomputes each frame whether the tweenAlpha blink runs, based on the stored
 * record's remaining time. A click opens the shared buff tooltip. For a TARGET icon the tooltip is
 * placed at the icon's position.
 */
using UnityEngine;
using LantaRex;

public class UIBuffItem : MonoBehaviour
{
	public enum BUFFUITYPE
	{
		PLAYER,
		TARGET
	}

	public UISprite icon;

	public TweenAlpha tweenAlpha;

	private int buffIndex;

	/// <summary>
	/// After any SetBuff call exactly one of userBuffData and partyBuffdata is non-null. Update and
	/// OnClickIcon test userBuffData first and fall back to partyBuffdata.
	/// </summary>
	private ObjectData.BuffInfo userBuffData;

	private VelveVio.BuffInfo partyBuffdata;

	public BUFFUITYPE currType;

	public void SetSize(Vector2 size)
	{
		icon.width = (int)size.x;
		icon.height = (int)size.y;
		// The collider is resized with the sprite so the click area always matches the visible
		// icon.
		GetComponent<BoxCollider>().size = new Vector3(size.x, size.y, 1f);
	}

	public void SetBuff(ObjectData.BuffInfo info)
	{
		buffIndex = info.buff_index;
		icon.spriteName = info.buff_icon;
		// Under 10 the icon blinks: buff_time 9.5 enables the tween, 12 disables it. Alpha is then
		// reset to 1 so the icon doesn't stay at whatever fade level the tween last set.
		if (info.buff_time < 10f)
		{
			tweenAlpha.enabled = true;
		}
		else
		{
			tweenAlpha.enabled = false;
			icon.alpha = 1f;
		}
		userBuffData = info;
		partyBuffdata = null;
	}

	public void SetBuff(VelveVio.BuffInfo info)
	{
		buffIndex = info.buffIndex;
		XML_Buff_Table xML_Buff_Table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Buff_Table>() as LantaRex.XML_Buff_Table;
		// The sprite comes from the buff table row with the same index. If no row matches, the
		// icon keeps its previous sprite.
		XML_Buff xML_Buff = xML_Buff_Table.buff.Find((XML_Buff s) => s.index == info.buffIndex);
		if (xML_Buff != null)
		{
			icon.spriteName = xML_Buff.buff_icon;
		}
		// A refresh leaves the fade state untouched. Update re-applies the same 10 threshold on
		// the next frame anyway.
		if (!info.isRefresh)
		{
			if (info.buffTime < 10)
			{
				tweenAlpha.enabled = true;
			}
			else
			{
				tweenAlpha.enabled = false;
				icon.alpha = 1f;
			}
		}
		userBuffData = null;
		partyBuffdata = info;
	}

	public void OnClickIcon()
	{
		if (currType == BUFFUITYPE.PLAYER)
		{
			if (UIBuffToolTip.instance != null)
			{
				if (userBuffData != null)
				{
					UIBuffToolTip.instance.OpenTooltip(userBuffData, true);
				}
				else
				{
					UIBuffToolTip.instance.OpenTooltip(partyBuffdata);
				}
			}
		}
		else if (currType == BUFFUITYPE.TARGET && UIBuffToolTip.instance != null)
		{
			Vector3 position = base.transform.position;
			// Shifting y down by 0.04 world units places the target tooltip just under the icon
			// instead of over it.
			position.y -= 0.04f;
			if (userBuffData != null)
			{
				UIBuffToolTip.instance.OpenTooltip(userBuffData, position);
			}
			else
			{
				UIBuffToolTip.instance.OpenTooltip(partyBuffdata, position);
			}
		}
	}

	/// <summary>
	/// The stored record is read every frame, so a change to its time flips the blink without
	/// another SetBuff call.
	/// </summary>
	private void Update()
	{
		if (userBuffData != null)
		{
			if (userBuffData.buff_time < 10f)
			{
				tweenAlpha.enabled = true;
			}
			else
			{
				tweenAlpha.enabled = false;
				icon.alpha = 1f;
			}
		}
		else if (partyBuffdata != null)
		{
			if (partyBuffdata.buffTime < 10f)
			{
				tweenAlpha.enabled = true;
			}
			else
			{
				tweenAlpha.enabled = false;
				icon.alpha = 1f;
			}
		}
	}
}
