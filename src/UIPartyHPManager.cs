/*
 * Keeps the in-game list of HP rows, one for every party member except the local player. Awake
 * registers the static instance and parks four copies of the row prefab under HideObj as
 * templates. Each OnEnable or OnRecvPartyInfo call destroys the old rows and clones a new row per
 * member into m_GridHP, then shows DragPanel only when the party has more than one member.
 * UpdatePartyHP writes incoming values onto the stored PartyMember objects. Those are the same
 * objects each row reads every frame, so HP and MP changes appear without rebuilding the list.
 */
using UnityEngine;
using System.Collections.Generic;

using VelveVio;

public class UIPartyHPManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. The public setter lets other code replace it.
    /// </summary>
    static private UIPartyHPManager _instance = null;
    static public UIPartyHPManager instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    public UIGrid m_GridHP;
	public GameObject HideObj;
    public UILabel label_Text;
    public GameObject goPartyButton;
    public GameObject DragPanel;
    public UIButton Btn_Current;

    /// <summary>
    /// Number of row templates created under HideObj. UpdateHPMembers only ever clones child 0.
    /// </summary>
    const int MAX_COUNT = 4;

    void Awake()
    {
        _instance = this;

		GameObject obj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIPartyHPItem") as GameObject;
		for (int i = 0; i < MAX_COUNT; i++)
		{
			GameObject go = GameObject.Instantiate(obj) as GameObject;
			go.transform.parent = HideObj.transform;
            CommonUtil.InitTransform(go.transform);
		}
	}

    public void OnEnable()
    {
        OnRecvPartyInfo();
    }

    public void OnRecvPartyInfo()
    {
        UpdateHPMembers();
        // The panel stays hidden when ObjectManager or its player data is missing, or when the
        // party has one member or none.
        if (ObjectManager.instance != null && ObjectManager.instance.playerData != null && ObjectManager.instance.playerData.List_PartyMembers.Count > 1)
        {
            DragPanel.gameObject.SetActive(true);
        }
        else
        {
            DragPanel.gameObject.SetActive(false);
        }
	}

    public void UpdatePartyHP(PartyMember member_info)
    {
        PlayerData player_data = ObjectManager.instance.playerData;
        List<PartyMember> memberlist = player_data.List_PartyMembers;

        int count = memberlist.Count;
        // Matches by Member_OID and updates only the first match. If nothing matches, the list is
        // left unchanged. Name, class, PK grade and buff list are not copied here.
        for (int i = 0; i < count; i++)
        {
            if (memberlist[i].Member_OID == member_info.Member_OID)
            {
                memberlist[i].Member_Level = member_info.Member_Level;
                memberlist[i].Member_CurHp = member_info.Member_CurHp;
                memberlist[i].Member_MaxHp = member_info.Member_MaxHp;
                memberlist[i].Member_CurMp = member_info.Member_CurMp;
                memberlist[i].Member_MaxMp = member_info.Member_MaxMp;
                memberlist[i].Member_MapID = member_info.Member_MapID;
                memberlist[i].Member_PosY = member_info.Member_PosY;
                memberlist[i].Member_PosX = member_info.Member_PosX;
                memberlist[i].Member_PosZ = member_info.Member_PosZ;
                memberlist[i].Member_ParallelId = member_info.Member_ParallelId;
                memberlist[i].Member_GState = member_info.Member_GState;
                break;
            }
        }
    }

    /// <summary>
    /// Every call instantiates a fresh clone per member; ClearUI moves earlier rows under HideObj
    /// and destroys them.
    /// </summary>
    public void UpdateHPMembers()
    {
		ClearUI();

        if (ObjectManager.instance == null || ObjectManager.instance.playerData == null)
        {
            return;
        }

        PlayerData player_data = ObjectManager.instance.playerData;
        List<PartyMember> memberlist = player_data.List_PartyMembers;

        int nPlayerOID = player_data.nOID;
        int insertCount = 0;

        int count = memberlist.Count;
        for (int i=0; i < count; i++)
		{
            // Skips the local player's own entry, so a party of 3 yields 2 rows.
            if (memberlist[i].Member_OID == nPlayerOID)
            {
                continue;
            }

			// ClearUI appends the rows it destroys to the end of HideObj, so child 0 is still one
			// of the templates made in Awake.
			GameObject obj = HideObj.transform.GetChild(0).gameObject;
			obj = GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.parent = m_GridHP.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;

			UIPartyHPItem item = obj.GetComponent<UIPartyHPItem>();
            item.SetUIInfo(memberlist[i]);
            // Links the member to its row object.
            memberlist[i].uiObject = obj;
            insertCount++;
        }
		m_GridHP.enabled = true;
	}

    public void OnPartyWindow()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.PARTY);
    }

	public void OnClose()
	{
        UIGameMenu.instance.CloseMenu(UIGameMenu.UI_TYPE.PARTY);
	}

    public void ClearUI()
    {
        int count = m_GridHP.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            // Destroy only takes effect later in the frame, so each row is first moved out of the
            // grid. This keeps GetChild(0) pointing at the next row on each pass, and leaves the
            // grid empty at once for the rows built next.
            GameObject row = m_GridHP.transform.GetChild(0).gameObject;
            row.transform.parent = HideObj.transform;
            Destroy(row);
        }
    }


}
