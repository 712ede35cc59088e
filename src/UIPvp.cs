/*
 * PvP screen that lists PK records and handles taunt and revenge requests. Awake registers the
 * static instance and reads costs and the revenge limit from the gct_general_1 constants row. It
 * then builds one UIPKListItem per entry of the player's Pk_BlackList, keyed first by win byte and
 * then by opponent PID. Add, Refresh and Delete keep rows in step with that dictionary by the same
 * (win, PID) pair. Opening a taunt or revenge window stores the opponent in O_PID, which the
 * matching OK handler sends to the server before clearing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UIPvp : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened panel.
	/// </summary>
	private static UIPvp _instance = null;
	public GameObject PvpEnemyList;
	public GameObject PvpOption;
	public UIGrid listGrid;
	public List<UIPKListItem>  uiBlackList = new List<UIPKListItem>();
	/// <summary>
	/// Row prefab loaded once in Awake and cloned for each new list entry.
	/// </summary>
	private GameObject cashingObj;
	private int O_PID;
	public GameObject TauntWindow;
	public GameObject RevengeWindow;
	public UILabel pkPointLabel;
	private int tauntCost;
	public UISprite pkGradeIcon;
	private int revengeCost;
	public UILabel revengeCostLabel;
	private int revengeMaxCount;
	public UILabel tauntMoneyLabel;

	public static UIPvp instance
	{
		get
		{
			return UIPvp._instance;
		}
	}

	private void Awake ()
	{
		UIPvp._instance = this;
		this.PvpEnemyList.SetActive(true) ;
		this.PvpOption.SetActive(false) ;
		this.TauntWindow.SetActive(false) ;
		this.RevengeWindow.SetActive(false) ;
		this.cashingObj = MonoSingleton<ResourceManager>.instance.LoadUI( "UI/UIItem/UIPKListItem" ) as GameObject;
		LantaRex.XML_GameData_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table;
		LantaRex.XML_GameData_general_const_value constValue = table.tabledata[ 0].general_const_value[ 0].const_value.Find(( LantaRex.XML_GameData_general_const_value  s  )=>
		{
			return s.const_type == "gct_general_1";
		} ) ;
		// value_5 is the taunt cost checked against gold, value_7 the revenge cost checked against
		// red diamonds, and value_8 the revenge limit per opponent.
		this.tauntCost = constValue.value_5;
		this.tauntMoneyLabel.text = CommonUtil.ConvertValueStringFormat( this.tauntCost ) ;
		this.revengeCost = constValue.value_7;
		this.revengeMaxCount = constValue.value_8;
		this.pkPointLabel.text = CommonUtil.ConvertValueStringFormat( ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_PK_POINT) ) ;
		// Grade is shown zero-based, e.g. PvpGrade 3 selects "icon_PK_rank02".
		this.pkGradeIcon.spriteName = "icon_PK_rank0" + (ObjectManager.instance.playerData.PvpGrade - 1) ;
		foreach( KeyValuePair<byte, Dictionary<int, VelveVio.BlackListMember>> _item in ObjectManager.instance.playerData.Pk_BlackList )
		{
			foreach( KeyValuePair<int, VelveVio.BlackListMember> member in _item.Value )
			{
				// Rows are added without repositioning; the grid is laid out and the scroll view
				// reset once, after the loop.
				this.AddBlackListMember( _item.Key, member.Key, false);
			}
		}
		this.listGrid.Reposition() ;
		this.listGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}

	public void OpenOption ()
	{
		this.PvpOption.SetActive(true) ;
	}

	public void OptionOkBtn ()
	{
		this.PvpOption.SetActive(false) ;
	}

	public void CloseBtn ()
	{
		UIGameMenu.instance.Close_Window() ;
	}

	/// <summary>
	/// Reuses the row with the same win and PID, or clones the prefab under the grid. The entry
	/// must exist at Pk_BlackList[win][O_PID], since the dictionary indexer throws for a missing
	/// key.
	/// </summary>
	public void AddBlackListMember (byte win, int O_PID, bool  isReposition = true )
	{
		UIPKListItem findItem = null;
		for (int i = 0; i < this.uiBlackList.Count; ++i)
		{
			if ( this.uiBlackList[ i
				].win == win && this.uiBlackList[ i
				].O_PID == O_PID )
			{
				findItem = this.uiBlackList[ i
					];
				break;
			}
		}
		if ( findItem == null )
		{
			GameObject obj = UnityEngine.Object.Instantiate(this.cashingObj) as GameObject;
			obj.transform.parent = this.listGrid.gameObject.transform;
			CommonUtil.InitTransform( obj.transform) ;
			findItem = obj.GetComponent<UIPKListItem>();
			this.uiBlackList.Add( findItem) ;
		}
		findItem.SetData( ObjectManager.instance.playerData.Pk_BlackList[ win][ O_PID]) ;
		if ( isReposition )
		{
			this.listGrid.Reposition() ;
		}
	}

	public void RefreshBlackListMember (byte win, int O_PID )
	{
		UIPKListItem findItem = null;
		for (int i = 0; i < this.uiBlackList.Count; ++i)
		{
			if ( this.uiBlackList[ i
				].win == win && this.uiBlackList[ i
				].O_PID == O_PID )
			{
				findItem = this.uiBlackList[ i
					];
				break;
			}
		}
		// Only existing rows are refreshed; unknown pairs are ignored.
		if ( findItem != null )
		{
			findItem.SetData( ObjectManager.instance.playerData.Pk_BlackList[ win][ O_PID]) ;
		}
	}

	public void DeleteBlackListMember (byte win, int O_PID )
	{
		UIPKListItem findItem = null;
		for (int i = 0; i < this.uiBlackList.Count; ++i)
		{
			if ( this.uiBlackList[ i
				].win == win && this.uiBlackList[ i
				].O_PID == O_PID )
			{
				findItem = this.uiBlackList[ i
					];
				break;
			}
		}
		if ( findItem != null )
		{
			this.uiBlackList.Remove( findItem) ;
			UnityEngine.Object.Destroy( findItem.gameObject) ;
		}
	}

	public void OpenTauntWindow (int O_PID )
	{
		this.O_PID = O_PID;
		this.TauntWindow.SetActive(true) ;
		UIGameMenu.instance.uiPopupObjList.Add( this.TauntWindow) ;
		// Tweens are re-enabled and rewound so the window animates in on every opening.
		UITweener[] tweeners = this.TauntWindow.GetComponentsInChildren<UITweener>();
		for (int i = 0; i < tweeners.Length; ++i)
		{
			tweeners[ i
				].enabled = true;
			tweeners[ i
				].ResetToBeginning() ;
		}
	}

	public void OkTaunt ()
	{
		// Cost is widened to ulong to compare with the gold balance; a shortfall shows a warning
		// and keeps O_PID.
		if ( (ulong)(long)( this.tauntCost ) > ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_GOLD) )
		{
			CommonUtil.OpenWarningMsg( 5004);
			return ;
		}
		MiroZa.Network_Send.Instance.C2G_Pk_Mock( this.O_PID);
		this.O_PID = 0;
		UIGameMenu.instance.Close_Window() ;
	}

	public void OpenRevengeWindow (int O_PID )
	{
		// Revenge reads the loss entry (win 0); e.g. a limit of 3 with Tel_Count 1 leaves 2, and 0
		// or less blocks the window.
		int remainCount = this.revengeMaxCount - ObjectManager.instance.playerData.Pk_BlackList[ (byte)0
			][ O_PID].Tel_Count;
		if ( remainCount <= 0 )
		{
			CommonUtil.OpenWarningMsg( 20042);
			return ;
		}
		this.O_PID = O_PID;
		this.RevengeWindow.SetActive(true) ;
		UIGameMenu.instance.uiPopupObjList.Add( this.RevengeWindow) ;
		UITweener[] tweeners = this.RevengeWindow.GetComponentsInChildren<UITweener>();
		for (int i = 0; i < tweeners.Length; ++i)
		{
			tweeners[ i
				].enabled = true;
			tweeners[ i
				].ResetToBeginning() ;
		}
		this.revengeCostLabel.text = CommonUtil.ConvertValueStringFormat( this.revengeCost) + " 남은 복수횟수: " + remainCount;
	}

	public void OkRevenge ()
	{
		// Same check as OkTaunt, against the red diamond balance.
		if ( (ulong)(long)( this.revengeCost ) > ObjectManager.instance.playerData.GetMyMoney(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED) )
		{
			CommonUtil.OpenWarningMsg( 5002);
			return ;
		}
		MiroZa.Network_Send.Instance.C2G_Pk_Revenge_Teleport( this.O_PID);
		this.O_PID = 0;
		UIGameMenu.instance.Close_Window() ;
	}

	public void ClosePopup (GameObject obj )
	{
		obj.SetActive(false) ;
	}

}
