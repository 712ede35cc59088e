/*
 * Draws the selected map in the world map window, with markers for the player and party members
 * whose world positions GetCurrPos turns into sprite coordinates. SetMap loads the map sprite and
 * the scale, offsets and sizes that GetCurrPos needs, so it must run before positions are
 * converted. Update then keeps the player marker's position and heading current. Party markers are
 * created in Awake or when a member joins, moved by updates and destroyed on leave, and
 * partyPointList holds them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIWorldMapArea : MonoBehaviour
{
    private static UIWorldMapArea _instance = null;

    public static UIWorldMapArea instance
    {
        get {
            return _instance;
        }
    }

    public UISprite mapSpr;
    public Transform characterLocation;
    public Transform npcPointParent;
    public Transform partyPointParent;
    private float _minimapSizeX;
    private float _minimapSizeY;
    private float _minimapOffsetX;
    private float _minimapOffsetY;
    private float _minimapSprX;
    private float _minimapSprY;

    private float PosScale;

    public Vector3 basePos = Vector3.zero;

    public List<UIWorldMapPointItem> partyPointList = new List<UIWorldMapPointItem>();

    /// <summary>
    /// The last awakened instance is the one used. Party markers are built only when the party has
    /// more than one member, skipping the player's own PID, and they are not placed until an update
    /// arrives.
    /// </summary>
    void Awake()
    {
        _instance = this;
        PosScale = 1;

        if (ObjectManager.instance.playerData.List_PartyMembers.Count > 1)
        {
            var uiItem = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIWorldMapPointItem") as GameObject;

            for (int i = 0; i < ObjectManager.instance.playerData.List_PartyMembers.Count; i++)
            {
                if (ObjectManager.instance.playerData.List_PartyMembers[i].Member_PID == ObjectManager.instance.playerData.nPID)
                    continue;

                var ins_obj = Instantiate(uiItem);
                ins_obj.transform.parent = partyPointParent;
                ins_obj.transform.localPosition = Vector3.zero;
                ins_obj.transform.localRotation = Quaternion.identity;
                ins_obj.transform.localScale = Vector3.one;

                var item = ins_obj.GetComponent<UIWorldMapPointItem>();
                item.SetPartymember(ObjectManager.instance.playerData.List_PartyMembers[i].Member_PID);
                partyPointList.Add(item);
            }
        }
    }

    public void SetMap()
    {
        characterLocation.gameObject.SetActive(false);

        _minimapSizeX = UIWorldMap.instance.SelectMapinfo.minimap_size_x;
        _minimapSizeY = UIWorldMap.instance.SelectMapinfo.minimap_size_y;
        _minimapOffsetX = UIWorldMap.instance.SelectMapinfo.minimap_offset_x;
        _minimapOffsetY = UIWorldMap.instance.SelectMapinfo.minimap_offset_y;

        mapSpr.atlas = UIGame.instance.GetAtlas(UIWorldMap.instance.SelectMapinfo.filename);
        mapSpr.spriteName = UIWorldMap.instance.SelectMapinfo.filename;

        // With no such sprite in the atlas, sizes and scale keep their earlier values and the
        // player marker stays hidden.
        if(mapSpr.GetAtlasSprite() == null)
        {
            return;
        }

        mapSpr.height = mapSpr.GetAtlasSprite().height;
        mapSpr.width = mapSpr.GetAtlasSprite().width;

        _minimapSprX = mapSpr.width;
        _minimapSprY = mapSpr.height;

        // Scales the sprite to 600 units wide; e.g. a 1200-wide sprite gets PosScale 0.5.
        PosScale = 600f / mapSpr.width;

        mapSpr.transform.localScale = new Vector3(PosScale , PosScale , 1.0f);

        Vector3 pos = Vector3.zero;

        if (UIWorldMap.instance.SelectMapinfo.index == ObjectManager.instance.playerData.nMapID)
        {
            characterLocation.gameObject.SetActive(true);
            Vector3 currPos = ObjectManager.instance.playerData.objectData.gameObject.transform.position;

            pos = GetCurrPos(currPos.x, currPos.z);
            characterLocation.transform.localPosition = new Vector3(pos.x, pos.y, 0.0f);
        }
        else
        {
            pos.x = (_minimapSprX * 0.5f);
            pos.y = (_minimapSprY * 0.5f);
        }
    }

    private void Update()
    {
        if (characterLocation.gameObject.activeSelf)
        {
            // Mirrors the character's yaw into a UI z rotation; e.g. a yaw of 90 gives 270.
            var angle = 360 - ObjectManager.instance.playerData.objectData.gameObject.transform.rotation.eulerAngles.y;
            characterLocation.GetComponentInChildren<UISprite>().transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));

            Vector3 pos = Vector3.zero;
            Vector3 currPos = ObjectManager.instance.playerData.objectData.gameObject.transform.position;

            pos = GetCurrPos(currPos.x, currPos.z);
            characterLocation.transform.localPosition = new Vector3(pos.x, pos.y, 0.0f);
        }
    }

    /// <summary>
    /// Maps world x and z (passed as y) from the map's size to the sprite's size, adds the offset
    /// in sprite units, then applies PosScale. E.g. sprite width 1200, map size 600, offset 10, x
    /// 100: 1200 * 100 / 600 = 200, plus 10 is 210, times 0.5 is 105.
    /// </summary>
    public Vector3 GetCurrPos(float x, float y)
    {
        Vector3 pos = new Vector3(_minimapSprX * x / _minimapSizeX, _minimapSprY * y / _minimapSizeY, 0);

        pos.x += _minimapOffsetX;
        pos.y += _minimapOffsetY;
        pos *= PosScale;
        
        return pos;
    }

    public void OnRecvPartyMember(int PID)
    {
        if (ObjectManager.instance.playerData.nPID == PID)
            return;

        VelveVio.PartyMember member = null;
        member = ObjectManager.instance.playerData.List_PartyMembers.Find(s => s.Member_PID == PID);

        if (member == null)
            return;

        GameObject ui = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIWorldMapPointItem") as GameObject;
        GameObject ins_obj = Instantiate(ui);
        ins_obj.transform.parent = partyPointParent;
        if(UIWorldMap.instance.SelectMapinfo.index == member.Member_MapID)
        {
            // Party positions are multiplied by 0.1 before conversion, e.g. 1500 becomes 150; a
            // member on another map is not placed here.
            ins_obj.transform.localPosition = GetCurrPos(member.Member_PosX * 0.1f, member.Member_PosY * 0.1f);
        }
        ins_obj.transform.localRotation = Quaternion.identity;
        ins_obj.transform.localScale = Vector3.one;

        var item = ins_obj.GetComponent<UIWorldMapPointItem>();
        item.SetPartymember(PID);
        partyPointList.Add(item);
    }

    public void OnRecvPartyMemberUpdate(int PID)
    {
        if (ObjectManager.instance.playerData.nPID == PID)
            return;

        VelveVio.PartyMember member = null;
        member = ObjectManager.instance.playerData.List_PartyMembers.Find(s => s.Member_PID == PID);

        if (member == null)
            return;

        // With no selected map every marker is hidden. Otherwise only this member's marker is
        // shown and moved, and only when the member is on the selected map; a member on another
        // map keeps its marker as it was.
        for (int i = 0; i < partyPointList.Count; i++)
        {
            if (UIWorldMap.instance.SelectMapinfo == null)
            {
                partyPointList[i].gameObject.SetActive(false);
            }
            else if (partyPointList[i].partyPID == PID && UIWorldMap.instance.SelectMapinfo.index == member.Member_MapID)
            {
                partyPointList[i].gameObject.SetActive(true);
                partyPointList[i].transform.localPosition = GetCurrPos(member.Member_PosX * 0.1f, member.Member_PosY * 0.1f);
                break;
            }
        }
    }

    public void OnRecvPartyLeave(int PID)
    {
        // Destroys at once and removes only the first marker with that PID.
        for (int i = 0; i < partyPointList.Count; i++)
        {
            if(partyPointList[i].partyPID == PID)
            {
                DestroyImmediate(partyPointList[i].gameObject);
                partyPointList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Deletes every NPC marker except the world map's current point item. DestroyImmediate removes
    /// a child at once, so the index only moves past the kept item; e.g. with children A, current,
    /// B: A is destroyed, current is skipped, then B is destroyed.
    /// </summary>
    public void DestroyNpcObj()
    {
        int childCount = npcPointParent.childCount;
        int index = 0;
        for (int i = 0; i < childCount; ++i)
        {
            if (npcPointParent.GetChild(index).gameObject == UIWorldMap.instance.currPointItem.gameObject)
            {
                index++;
                continue;
            }
            DestroyImmediate(npcPointParent.GetChild(index).gameObject);
        }
    }
}
