/*
 * Opens the store menu when the player's object comes within range of this object, and releases
 * any drag in the game UI. Start records whether the player begins inside. Update then acts only
 * on an outside-to-inside change, so the menu opens once per entry rather than every frame, and
 * leaving the range re-arms it. In both methods, if any link from ObjectManager.instance to the
 * player's GameObject is null, nothing changes.
 */
using UnityEngine;

public class CheckDistancePlayer : MonoBehaviour
{
    public int mapID = 0;

    /// <summary>
    /// The distance test uses strict less-than, so at exactly 2.0 the player counts as outside.
    /// </summary>
    public float range = 2.0f;
    
    /// <summary>
    /// Stays true if Start finds no player, so being in range on the first frame opens nothing
    /// until the player leaves and comes back.
    /// </summary>
    bool InPlayer = true;

    // Start is called before the first frame update
    void Start()
    {
        if (ObjectManager.instance != null)
        {
            if (ObjectManager.instance.playerData != null)
            {
                if (ObjectManager.instance.playerData.objectData != null)
                {
                    if (ObjectManager.instance.playerData.objectData.gameObject != null)
                    {
                        if (Vector3.Distance(transform.position,
                                ObjectManager.instance.playerData.objectData.gameObject.transform
                                    .position) < range)
                        {
                            InPlayer = true;
                        }
                        else
                        {
                            InPlayer = false;
                        }
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (ObjectManager.instance != null)
        {
            if (ObjectManager.instance.playerData != null)
            {
                if (ObjectManager.instance.playerData.objectData != null)
                {
                    if (ObjectManager.instance.playerData.objectData.gameObject != null)
                    {
                        if (Vector3.Distance(transform.position,
                                ObjectManager.instance.playerData.objectData.gameObject.transform
                                    .position) < range)
                        {
                            if (!InPlayer)
                            {
                                UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.STORE);
                                UIGame.instance.ReleaseDrag();
                                InPlayer = true;
                            }
                        }
                        else
                        {
                            InPlayer = false;
                        }
                    }
                }
            }
        }
    }
}
