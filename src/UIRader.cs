/*
 * Draws a scrolling minimap around the local player. OnEnable loads the current map's table row
 * into the size, offset and sprite fields. FixedUpdate then converts the world x/z positions of
 * nearby objects into minimap pixels through GetCurrPos. The map sprite sits under radarRoot,
 * which is moved opposite to the player icon and clamped to the panel view. Other players get
 * pooled icons from useIcon_OPC, reused in list order on each tick.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIRader : MonoBehaviour {
    public UIPanel rootPanel;

    public Transform radarRoot;
    public Transform map;
    public Transform playerIcon;

    /// <summary>
    /// World-space extent of the map and the pixel offset, both read from the map table; a zero
    /// size makes GetCurrPos return the origin.
    /// </summary>
    float _minimapSizeX;
    float _minimapSizeY;
    float _minimapOffsetX;
    float _minimapOffsetY;
    /// <summary>
    /// Pixel size of the map sprite after MakePixelPerfect, used both to scale positions and as the
    /// scroll limit in FixedUpdate.
    /// </summary>
    float _minimapSprX;
    float _minimapSprY;

    public GameObject opcIcon;
    public GameObject npcIcon;

    /// <summary>
    /// Pool of other-player icons, grown on demand and never shrunk; FixedUpdate fills the first
    /// opcCount entries and blanks the rest.
    /// </summary>
    List<UISprite> useIcon_OPC = new List<UISprite>();
    List<GameObject> useIcon_NPC = new List<GameObject>();    

    void OnEnable()
    {
        OnRecvMapInfo();
    }

    void OnRecvMapInfo()
    {
        // Without player data, or when no table row matches the player's map ID, the previous
        // minimap values stay as they were.
        if ( ObjectManager.instance.playerData == null )
            return;

        LantaRex.XML_Map_Table xml_Map_Table = (LantaRex.XML_Map_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Map_Table>();

        if (xml_Map_Table != null)
        {
            for (int i = 0; i < xml_Map_Table.smap.Count; i++)
            {
                if (xml_Map_Table.smap[i].index == ObjectManager.instance.playerData.nMapID)
                {
                    // Instance maps other than raid dungeons hide the radar and leave the fields
                    // untouched; raid dungeons reactivate it and continue.
                    if(xml_Map_Table.smap[i].type == "instance" && xml_Map_Table.smap[i].map_sub_type != "mst_raid_dungeon")
                    {
                        gameObject.SetActive(false);
                        return;
                    }
                    else if(xml_Map_Table.smap[i].map_sub_type == "mst_raid_dungeon")
                    {
                        gameObject.SetActive(true);
                    }
                    
                    _minimapSizeX = xml_Map_Table.smap[i].minimap_size_x;
                    _minimapSizeY = xml_Map_Table.smap[i].minimap_size_y;
                    _minimapOffsetX = xml_Map_Table.smap[i].minimap_offset_x;
                    _minimapOffsetY = xml_Map_Table.smap[i].minimap_offset_y;

                    if ( UIGame.instance == null )
                        return;

                    map.GetComponent<UISprite>().atlas = UIGame.instance.GetAtlas(xml_Map_Table.smap[i].filename);
                    map.GetComponent<UISprite>().spriteName = xml_Map_Table.smap[i].filename;
                    // MakePixelPerfect sizes the sprite to its atlas image, so the width and
                    // height read next are that image's pixel size.
                    map.GetComponent<UISprite>().MakePixelPerfect();

                    _minimapSprX = map.GetComponent<UISprite>().width;
                    _minimapSprY = map.GetComponent<UISprite>().height;
                    break;
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (ObjectManager.instance.playerData == null)
            return;
        if (ObjectManager.instance.playerData.objectData == null)
            return;
        if (ObjectManager.instance.playerData.objectData.gameObject == null)
            return;

        Vector3 playerPos = ObjectManager.instance.playerData.objectData.gameObject.transform.position;
        float rotationY = 0.0f;

        float dis = 0.0f;

        Transform t;
        Vector3 objPos = Vector3.zero;
        Vector3 currPos = Vector3.zero;
        int opcCount = 0;
        foreach (var v in ObjectManager.instance.objectList)
        {
            if (v.Value.gameObject == null)
                continue;
            if (v.Value.isObject)
                continue;            

            // Objects farther than 64 world units from the player are skipped and take no pooled
            // icon this tick.
            dis = Vector3.Distance(playerPos, v.Value.gameObject.transform.position);
            if (dis > 64.0f)
                continue;

            t = v.Value.gameObject.transform;
            objPos = t.position;
            objPos = objPos - playerPos;

            // The object's world x and z are mapped to minimap pixels; world y is ignored.
            currPos = GetCurrPos(t.transform.position.x, t.transform.position.z);

            if (v.Key == ObjectManager.instance.playerData.nOID)
            {
                playerIcon.localPosition = currPos;
                objPos = t.position;
                // The icon's z angle is 360 minus the player's yaw, so a yaw of 90 gives 270 and
                // the icon turns the opposite way round.
                rotationY = 360f - t.rotation.eulerAngles.y;

                // The map root moves opposite to the player icon, which keeps the player near the
                // panel center until a sprite edge is reached.
                Vector3 mapPos = currPos * -1;

                float vX = rootPanel.GetViewSize().x / 2.0f;
                float vY = rootPanel.GetViewSize().y / 2.0f;

                // The clamps keep mapPos.x between -(sprite width - half view) and -half view.
                // With a 200-wide view and a 1000-wide sprite that range is -900 to -100, so a
                // player icon at x 50 gives -50, which is clamped to -100.
                if (mapPos.x > vX * -1)
                    mapPos.x = vX * -1;

                if (mapPos.x < (_minimapSprX - vX) * -1)
                    mapPos.x = (_minimapSprX - vX) * -1;

                if (mapPos.y > vY * -1 )
                    mapPos.y = vY * -1;

                if (mapPos.y < (_minimapSprY - vY) * -1 )
                    mapPos.y = (_minimapSprY - vY) * -1;
                
                radarRoot.localPosition = mapPos;

                playerIcon.localRotation = Quaternion.Euler(new Vector3(0, 0, rotationY));
            }
            else
            {
                UISprite icon = null;
                // Icons go only to objects with a player ID and player data whose adminType is
                // below 3 and whose GState has that bit clear. The first opcCount pooled icons are
                // reused before new ones are cloned.
                if (v.Value.nPID != 0 && v.Value.playerData != null
                    && (int)v.Value.playerData.adminType < 3
                    && (v.Value.GState & 0x400000L) == 0L)
                {
                    if (useIcon_OPC.Count <= opcCount)
                    {
                        GameObject iconObj = Instantiate(opcIcon) as GameObject;
                        // Clones share the template's parent and are activated explicitly.
                        iconObj.transform.parent = opcIcon.transform.parent;
                        iconObj.SetActive(true);
                        icon = iconObj.GetComponent<UISprite>();
                        useIcon_OPC.Add(icon);
                    }
                    else
                    {
                        icon = useIcon_OPC[opcCount];
                    }
                    opcCount++;
                }

                if (icon != null)
                {
                    // Party membership is checked before friendship, so a party member who is also
                    // a friend gets the party sprite.
                    if (v.Value.isPlayerPartyMember)
                        icon.spriteName = "System_Map_006";
                    else if (v.Value.isPlayerFriendMember)
                        icon.spriteName = "System_Map_002";
                    else
                        icon.spriteName = "System_Map_009";

                    icon.transform.localPosition = currPos;
                    icon.transform.localScale = Vector3.one;
                    icon.transform.localRotation = Quaternion.identity;
                }
            }
        }

        // Pooled icons not used this tick are hidden by clearing their sprite name rather than
        // being deactivated or destroyed.
        for (int i = opcCount; i < useIcon_OPC.Count; i++)
            useIcon_OPC[i].spriteName = string.Empty;
    }

    public Vector3 GetCurrPos(float x, float y)
    {
        if (_minimapSizeX == 0 || _minimapSizeY == 0)
            return Vector3.zero;

        // World units are scaled to pixels and the offset is added: with a 512-pixel sprite, a
        // 256-unit map and x 100, x becomes 200 plus the offset.
        Vector3 currPos = new Vector3((_minimapSprX * x) / _minimapSizeX, (_minimapSprY * y) / _minimapSizeY, 0);
        currPos.x = currPos.x + _minimapOffsetX;
        currPos.y = currPos.y + _minimapOffsetY;

        return currPos;
    }
}
