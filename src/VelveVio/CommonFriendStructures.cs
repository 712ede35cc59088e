/*
 * Plain data records for social lists: BaseMember carries the shared PID, name and connection
 * flag, BlackListMember and FriendMember add their own fields, and two small records pair a PID
 * with a point state or a logout time; none has behavior.
 */
using UnityEngine;

namespace VelveVio
{
    public class BaseMember
    {
        public int PID;
        public string Name;
        public bool isConnect;
    }

	public class BlackListMember : BaseMember
	{
		public byte Win;
		public byte Class;
		public int GuildMark;
		public long PK_Time;
		public int Tel_Count;
	}

    public class FriendMember : BaseMember
    {
        public byte Class;
        public byte Level;
        public long LogoutTime;
        public string Comment;
        public string GuildName;
        public int GuildMark;
        public byte PointSend;
        public byte PointRecv;
    }

    public class FriendShipPointMember
    {
        public int PID;
        public FRIEND_POINT_STATE State;
    }

    public class FriendLogoutMember
    {
        public int PID;
        public long LogoutTime;
    }
}
