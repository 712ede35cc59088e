/*
 * Moves a dropped item toward the object that picked it up, then destroys it on arrival. SetOwner
 * records the owner's id, checks the distance once and starts a coroutine that holds the item
 * still for three seconds. After that delay, Update re-reads the owner's position each frame,
 * moves the item toward it and removes the item once it comes within one unit. CheckRewardItem is
 * separate: it spawns a random reward effect beside another object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemDropItem : MonoBehaviour
{
    /// <summary>
    /// Zero means no owner is set, and _CheckDistance then skips every check.
    /// </summary>
    int m_OwnerOID = 0;

    private Vector3 _pos = Vector3.zero;

    public Vector3 pos
    {
        set { _pos = value; }
        get { return _pos; }
    }

    bool isMoving = false;

    ObjectData obj_data;

    Vector3 vOwnerPos = Vector3.zero;
    Vector3 vTransPos = Vector3.zero;
    float m_fDistance = 0.0f;

    const float DEF_DISTANCE_ADD = 4.0f;

    public float ITEM_MOVE_SPEED = 40f;
    public GameObject goTrail;
    public GameObject goLight;

    public int DropType;

    public GameObject glowObj;

    /// <summary>
    /// Call this once per item; each call starts another delay coroutine.
    /// </summary>
    public void SetOwner(int OwnerID)
    {
        m_OwnerOID = OwnerID;
        _CheckDistance();

        StartCoroutine(C_MoveItem());
    }

    bool _IsOwner()
    {
        bool bIsOwner = false;

        if (m_OwnerOID == ObjectManager.instance.playerData.nOID)
        {
            bIsOwner = true;
        }
        else
        {
            bIsOwner = false;
        }

        return bIsOwner;
    }

    public void setPos(Vector3 vPos)
    {
        _pos = vPos;
    }
    /// <summary>
    /// Also refreshes vOwnerPos and m_fDistance, which _ProcessMove reads later in the same frame.
    /// If the owner can no longer be found, the item is destroyed without playing a sound.
    /// </summary>
    void _CheckDistance()
    {
        if (m_OwnerOID != 0)
        {
            obj_data = ObjectManager.instance.GetObject(m_OwnerOID);

            if (obj_data != null)
            {
                vOwnerPos = obj_data.gameObject.transform.position;
                vTransPos = this.gameObject.transform.position;

                m_fDistance = Vector3.Distance(vOwnerPos, vTransPos);

                // The isMoving check stops an item from being picked up while it is still in the
                // three-second delay.
                if (m_fDistance <= 1.0f && isMoving)
                {
                    RemoveItem();
                }
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }

    void _ProcessMove()
    {
        // With ITEM_MOVE_SPEED 40 and a 0.02 s frame, the step is 0.8 units, or 1.6 units once the
        // owner is closer than 4.
        if(m_fDistance < DEF_DISTANCE_ADD)
        {
            vTransPos = Vector3.MoveTowards(this.transform.position, vOwnerPos, Time.deltaTime * ITEM_MOVE_SPEED * 2.0f);
        }
        else
        {
            vTransPos = Vector3.MoveTowards(this.transform.position, vOwnerPos, Time.deltaTime * ITEM_MOVE_SPEED);
        }
        
        this.transform.position = vTransPos;

        // Below a height of 17, the item rises 0.05 per frame on top of the move toward the owner.
        if (this.gameObject.transform.position.y < 17)
        {
            this.transform.position += new Vector3(0, 0.05f, 0);
        }

        if(glowObj != null && glowObj.activeSelf)
        {
            glowObj.SetActive(false);
        }
    }

    void Update()
    {
        _CheckDistance();

        if (isMoving)
        {
            _ProcessMove();
        }
    }

    void RemoveItem()
    {
        // The sound plays only for the local player's own pickups and only when DropType is
        // non-zero.
        if (m_OwnerOID == ObjectManager.instance.playerData.nOID && DropType != 0)
        {
            SoundManager.instance.RunSound((int)ENUM_SOUND_FILE_LIST.SNDITEMDROP);
        }

        Destroy(this.gameObject);
    }

    /// <summary>
    /// While the item waits, the light shows and the trail is hidden; after the wait they swap, and
    /// isMoving lets Update start moving the item.
    /// </summary>
    IEnumerator C_MoveItem()
    {
        if (goTrail)
        {
            goTrail.SetActive(false);
        }
        if (goLight)
        {
            goLight.SetActive(true);
        }
        yield return new WaitForSeconds(3f);

        if (goLight)
        {
            goLight.SetActive(false);
        }
        if (goTrail)
        {
            goTrail.SetActive(true);
        }
        isMoving = true;
    }

    /// <summary>
    /// Random.Range with integers excludes its upper bound, so the effect type is 0 to 3. A value
    /// of 0 spawns nothing. Effects are placed from obj_data's orgPos, not from this item's
    /// position.
    /// </summary>
    public void CheckRewardItem(ObjectData obj_data, byte logType = 0)
    {
        byte rewardEfeectType = logType;
        rewardEfeectType = (byte)Random.Range(0, 4);

        Vector3 objPOs = obj_data.orgPos.pos;

        if (rewardEfeectType == 1)
        {
            GameObject obj1 = (GameObject)Instantiate(MonoSingleton<ResourceManager>.instance.Load("Assets/Design/Fx/Prefabs/Scene_Fx/drop_Coin.prefab"), Vector3.zero, Quaternion.identity);
            obj1.transform.localPosition = new Vector3(objPOs.x + 1f, objPOs.y, objPOs.z);
            obj1.transform.localRotation = Quaternion.identity;
        }

        if (rewardEfeectType == 2)
        {
            GameObject obj1 = (GameObject)Instantiate(MonoSingleton<ResourceManager>.instance.Load("Assets/Design/Fx/Prefabs/Scene_Fx/drop_Weapon.prefab"), Vector3.zero, Quaternion.identity);
            obj1.transform.localPosition = new Vector3(objPOs.x + 1f, objPOs.y, objPOs.z + 1f);
            obj1.transform.localRotation = Quaternion.identity;
        }

        if (rewardEfeectType == 3)
        {
            GameObject obj1 = (GameObject)Instantiate(MonoSingleton<ResourceManager>.instance.Load("Assets/Design/Fx/Prefabs/Scene_Fx/drop_Armor.prefab"), Vector3.zero, Quaternion.identity);
            obj1.transform.localPosition = new Vector3(objPOs.x, objPOs.y, objPOs.z + 1f);
            obj1.transform.localRotation = Quaternion.identity;
        }

    }
}
