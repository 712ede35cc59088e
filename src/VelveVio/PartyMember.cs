/*
 * Holds one party member's data and active buffs, each buff a BuffInfo record. Changing
 * Member_Level refreshes the party UI, and ArrangeBuff drops buffs that were not re-marked since
 * the last call.
 */
using UnityEngine;
using MiroZa;
using LantaRex;
using System.Collections.Generic;


namespace VelveVio
{
	public class BuffInfo
	{
		public int		buffIndex;
		public int		buffTime;
		public byte		buffLevel;

		public bool 	isUpdate;
		public bool 	isRefresh;
		public bool 	isDebuff;
	}

	public class PartyMember
	{
		public int		Member_OID;
		public int		Member_PID;
		public string	Member_Name;
		public int		Member_Class;
		public byte		Member_Gender;
		private byte	_Member_Level;
        public byte		Member_Level {
            get { return _Member_Level; }
            set {
                // The party UI is refreshed only when the level actually changes and
                // UIPartyManager.instance exists.
                if (_Member_Level != value)
                {
                    _Member_Level = value;
                    if(UIPartyManager.instance != null)
                    {
                        UIPartyManager.instance.OnRecvPartyInfo();
                    }
                }
            }
        }

		public byte		Member_Race;
		public byte		Member_MapID;
		public int		Member_PosX;
		public int		Member_PosY;
		public int		Member_PosZ;
		public int		Member_CurHp;
		public int		Member_MaxHp;
		public int		Member_CurMp;
		public int		Member_MaxMp;
		public byte		Member_ParallelId;
		public byte		Member_PKGrade;
		public long 	Member_GState;

		public bool		IsLeader;

		public GameObject uiObject;
		public List<BuffInfo> buffList = new List<BuffInfo>();

		/// <summary>
		/// The finalizer destroys the member's UI object, if one is attached.
		/// </summary>
		~PartyMember()
		{
			if(uiObject != null) {
				GameObject.Destroy(uiObject);
				uiObject = null;
			}
		}

		/// <summary>
		/// Keeps only buffs flagged isUpdate and then clears their flags, so each buff must be
		/// flagged again before the next call: [A flagged, B not, C flagged] becomes [A, C], both
		/// unflagged; i does not advance after a removal.
		/// </summary>
		public void ArrangeBuff() {
			int i = 0;
			while(i < buffList.Count) {
				if(buffList[i].isUpdate == false) {
					buffList.RemoveAt(i);
					continue;
				}
				buffList[i].isUpdate = false;
				i++;
			}
		}
	}
}
