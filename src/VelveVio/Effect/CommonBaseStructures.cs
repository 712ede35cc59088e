/*
 * Plain data holders: effetParameter keeps an effect's names, offsets, rotations, size, sync flag
 * and delay as strings, StatusLabel pairs a name label with a value label for Unity serialization,
 * and PvpInfo groups PvP score, rank, tier and results.
 */
using UnityEngine;
using System;
using MiroZa;
using LantaRex;
using VelveVio.Effect;

namespace VelveVio.Effect
{
    public class effetParameter
    {
        public string rootName;
        public string sourceName;
        public string offsetX;
        public string offsetY;
        public string offsetZ;
        public string rotationX;
        public string rotationY;
        public string rotationZ;
        public string size;
        public string isSync;
        public string delayTime;
    }
}

namespace VelveVio
{
    [Serializable]
	public class StatusLabel
	{
		public UILabel name;
		public UILabel value;
	}


    public class PvpInfo
    {
        public byte winCheck;
        public int score;
        public int daily_score;
        public int rank;
        public int rank_total_count;
        public int tier;
        public int win;
        public int draw;
        public int lose;
        public int straight_victory;
        public int reward_tier;
    }
}
