/*
 * Stores a list of respData records as a ScriptableObject asset; each record holds circle fields,
 * rectangle bounds and other integer and string settings, with no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class respData
{
    public int area_num;
    public string desc;
    public string resp_type;
    public int circle_pos_x;
    public int circle_pos_y;
    public float circle_radius;
    public int left;
    public int top;
    public int right;
    public int bottom;
    public int dir;
    public int cycle;
    public string npc;
    public int moveRange;
    public int isarea;
    public int max;
    public int min;
    public int wave;
    public int floor;
    public int difficulty;
    public int dayofweek;
    public int classtype;
}

public class MonsterResp : ScriptableObject
{
    public List<respData> respList = new List<respData>();
}
