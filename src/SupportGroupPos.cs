/*
 * Gives scene-wide access, through a static instance set in Awake, to a list of placement
 * transforms that are looked up by index.
 */
using UnityEngine;

public class SupportGroupPos : MonoBehaviour
{
    public Transform[] arrPos;
    public static SupportGroupPos instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    private static SupportGroupPos _instance = null;
    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Returns Vector3.zero for an index at or past the end of arrPos instead of throwing.
    /// </summary>
    public Vector3 getPos(int index)
    {
        if(arrPos.Length>index)
        {
            return arrPos[index].position;
        }
        return Vector3.zero;
    }
}
