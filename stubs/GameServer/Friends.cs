// Stand-in for the game's servers: friends (C2G_FRIEND, BILLBOARD_PROTOCOL sub-codes, answered in
// G2C_FRIEND with FRIEND_PROTOCOL codes). Each character keeps its friends, the requests it sent and
// received and the day's friendship points for the run; the other side's session, when it is in the
// world, gets its half of each change. The list comes with the start (FP_LOAD...), and the friends
// are told when the character comes and goes (FP_LOGIN, FP_LOGOUT).
using System;
using System.Collections.Generic;
using System.Linq;
using MiroZa;
using Util_Network;

namespace GameServer
{
    /// <summary>A character's friends for the run (pids), as Friends.cs keeps them.</summary>
    sealed class FriendState
    {
        public readonly List<int> friends = new List<int>();
        public readonly List<int> sent = new List<int>();          // requests it sent, waiting
        public readonly List<int> received = new List<int>();      // requests it received, waiting
        public readonly HashSet<int> pointSent = new HashSet<int>();     // friends it gave a point today
        public readonly HashSet<int> pointWaiting = new HashSet<int>();  // friends whose point waits to be taken
        public int coins;                                           // friendship coins (IMT_COIN_FRIENDSHIP)
        public long logoutTime;
    }

    /// <summary>The characters in the world, by pid, whose sessions get their friends' news.</summary>
    static class FriendBook
    {
        public static readonly object Lock = new object();
        public static readonly Dictionary<int, GameSession> Online = new Dictionary<int, GameSession>();
    }

    sealed partial class GameSession
    {
        /// <summary>The FRIEND_PROTOCOL codes sent (the client's enum is internal to it).</summary>
        enum FP
        {
            FP_LOGIN = 0, FP_LOGOUT = 1, FP_LOAD = 3, FP_REQUEST_LOAD = 5, FP_RECEIVE_LOAD = 6, FP_SERACH = 7, FP_SERACH_RECOMMEND = 9,
            FP_RECEIVE_INSERT = 17, FP_RECEIVE_DELETE = 18, FP_REQUEST_INSERT = 21, FP_REQUEST_DELETE = 22,
            FP_FRIEND_INSERT = 25, FP_FRIEND_DELETE = 26, FP_POINT_SEND = 28, FP_POINT_RECV = 30, FP_ERROR = 35,
        }

        static Packet Fp(FP code) => P(G2C_PROTOCOL.G2C_FRIEND).b((int)code);

        /// <summary>A character's record in the friend packets: pid, name, class, level, logout time,
        /// comment, guild name and mark.</summary>
        static Packet Member(Packet p, Character c) => p.d(c.pid).s(c.name).b(c.cls).b(c.level).I(c.friends.logoutTime).s("").s("").d(0);

        /// <summary>A friend's record with the day's points: given to it (PointSend), waiting from it (PointRecv).</summary>
        Packet FriendRecord(FP code, Character f)
            => Member(Fp(code), f).b(m_Pc.friends.pointSent.Contains(f.pid) ? 1 : 0).b(m_Pc.friends.pointWaiting.Contains(f.pid) ? 1 : 0);

        static GameSession OnlineSession(int pid) { lock (FriendBook.Lock) return FriendBook.Online.GetValueOrDefault(pid); }

        static Character CharacterOf(int pid) => World.Find(c => c.pid == pid);

        /// <summary>The start: the friendship coins (a currency's IP_ADD), the friends, the requests sent
        /// (FP_REQUEST_LOAD) and received (FP_RECEIVE_LOAD), the friends in
        /// the world (FP_LOGIN); the friends in the world are told that it came.</summary>
        void LoadFriends()
        {
            var f = m_Pc.friends;
            lock (FriendBook.Lock)
            {
                FriendBook.Online[m_Pc.pid] = this;
                Send(ItemAdd((int)VelveVio.ITEM_MONEY_TYPE.IMT_COIN_FRIENDSHIP, MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_COIN_FRIENDSHIP), f.coins, INVEN_TYPE.IT_MONEY, 0));
                foreach (var c in f.friends.Select(CharacterOf).Where(c => c != null)) Send(FriendRecord(FP.FP_LOAD, c));
                foreach (var c in f.sent.Select(CharacterOf).Where(c => c != null)) Send(Member(Fp(FP.FP_REQUEST_LOAD), c));
                foreach (var c in f.received.Select(CharacterOf).Where(c => c != null)) Send(Member(Fp(FP.FP_RECEIVE_LOAD), c));
                var online = f.friends.Where(FriendBook.Online.ContainsKey).ToList();
                foreach (int pid in online)
                {
                    Send(Fp(FP.FP_LOGIN).d(pid));
                    FriendBook.Online[pid].Send(Fp(FP.FP_LOGIN).d(m_Pc.pid));
                }
                Console.Out.WriteLine($"[GameServer] friends: {m_Pc.name} has {f.friends.Count} friends ({online.Count} in the world), "
                    + $"{f.sent.Count} requests sent, {f.received.Count} received, {f.coins} friendship coins");
            }
        }

        /// <summary>The character leaves the world: its friends there are told (FP_LOGOUT with the time).</summary>
        void FriendsLogout()
        {
            if (m_Pc == null) return;
            lock (FriendBook.Lock)
            {
                if (FriendBook.Online.GetValueOrDefault(m_Pc.pid) != this) return;
                FriendBook.Online.Remove(m_Pc.pid);
                m_Pc.friends.logoutTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                foreach (int pid in m_Pc.friends.friends.Where(FriendBook.Online.ContainsKey))
                    FriendBook.Online[pid].Send(Fp(FP.FP_LOGOUT).d(m_Pc.pid).I(m_Pc.friends.logoutTime));
            }
        }

        void HandleFriend(BILLBOARD_PROTOCOL sub, Reader r)
        {
            if (m_Pc == null) return;
            lock (FriendBook.Lock)
            {
                switch (sub)
                {
                    case BILLBOARD_PROTOCOL.BP_FRIEND_SEARCH_NICKNAME: FriendSearch(r.s()); break;
                    case BILLBOARD_PROTOCOL.BP_FRIEND_SEARCH_RECOMMEND: FriendRecommend(); break;
                    case BILLBOARD_PROTOCOL.BP_FRIEND_REQUEST: FriendRequest(r.s()); break;
                    case BILLBOARD_PROTOCOL.BP_FRIEND_ACCEPT: FriendAccept(r.d()); break;
                    case BILLBOARD_PROTOCOL.BP_FRIEND_RECV_REJECT: FriendDrop("refuse", r.d(), false); break;
                    case BILLBOARD_PROTOCOL.BP_FRIEND_REQUEST_CANCEL: FriendDrop("request cancel", r.d(), true); break;
                    case BILLBOARD_PROTOCOL.BP_FRIEND_DELETE: FriendDelete(r.d()); break;
                    case BILLBOARD_PROTOCOL.BP_FRIEND_POINT_SEND: FriendPointSend(r.d()); break;
                    case BILLBOARD_PROTOCOL.BP_FRIEND_POINT_RECV: FriendPointRecv(r.d()); break;
                    default: Console.Out.WriteLine($"[GameServer] not answered: C2G_FRIEND {sub}"); break;
                }
            }
        }

        /// <summary>A refusal: FP_ERROR with its FRIEND_ERROR (the client's message for it).</summary>
        void FriendRefuse(string what, string why, FRIEND_ERROR error)
        {
            Console.Out.WriteLine($"[GameServer] {what} refused: {m_Pc.name} {why}");
            Send(Fp(FP.FP_ERROR).b((int)error));
        }

        /// <summary>BP_FRIEND_SEARCH_NICKNAME: the character of that name with whether it is in the world (FP_SERACH).</summary>
        void FriendSearch(string name)
        {
            var c = World.Find(x => x.name == name);
            if (c == null) { FriendRefuse("friend search", $"looks for {name}: no character of that name", FRIEND_ERROR.FE_ERROR_NOT_FIND_PLAYER); return; }
            bool online = FriendBook.Online.ContainsKey(c.pid);
            Send(Member(Fp(FP.FP_SERACH), c).b(online ? 1 : 0));
            Console.Out.WriteLine($"[GameServer] friend search: {m_Pc.name} finds {c.name} (Lv.{c.level}, {(online ? "online" : "offline")})");
        }

        /// <summary>BP_FRIEND_SEARCH_RECOMMEND: up to 30 characters in the world that are not it, its
        /// friends or ones it asked already (FP_SERACH_RECOMMEND).</summary>
        void FriendRecommend()
        {
            var f = m_Pc.friends;
            var list = FriendBook.Online.Values.Select(s => s.pc).Where(c => c != null && c.pid != m_Pc.pid && !f.friends.Contains(c.pid) && !f.sent.Contains(c.pid)).Take(30).ToList();
            var p = Fp(FP.FP_SERACH_RECOMMEND).b(list.Count);
            foreach (var c in list) Member(p, c);
            Send(p);
            Console.Out.WriteLine($"[GameServer] friend recommend: {m_Pc.name} gets {list.Count} ({string.Join(", ", list.Select(c => c.name))})");
        }

        /// <summary>BP_FRIEND_REQUEST (name): the request joins its sent list (FP_REQUEST_INSERT) and the
        /// other's received list (FP_RECEIVE_INSERT); none to an unknown name, itself, a friend, or twice.</summary>
        void FriendRequest(string name)
        {
            var f = m_Pc.friends;
            var c = World.Find(x => x.name == name);
            if (c == null) { FriendRefuse("friend request", $"-> {name}: no character of that name", FRIEND_ERROR.FE_ERROR_NOT_FIND_PLAYER); return; }
            string why = c.pid == m_Pc.pid ? "asks itself" : f.friends.Contains(c.pid) ? $"-> {name}: already friends"
                : f.sent.Contains(c.pid) ? $"-> {name}: already asked" : f.received.Contains(c.pid) ? $"-> {name}: {name} asked first" : null;
            if (why != null) { FriendRefuse("friend request", why, FRIEND_ERROR.FE_ERROR_REQUEST); return; }
            f.sent.Add(c.pid);
            c.friends.received.Add(m_Pc.pid);
            Send(Member(Fp(FP.FP_REQUEST_INSERT), c));
            OnlineSession(c.pid)?.Send(Member(Fp(FP.FP_RECEIVE_INSERT), m_Pc));
            Console.Out.WriteLine($"[GameServer] friend request: {m_Pc.name} -> {c.name} ({(OnlineSession(c.pid) != null ? "told" : "offline")})");
        }

        /// <summary>BP_FRIEND_ACCEPT (pid): a request it received makes both friends: the request leaves
        /// both lists (FP_RECEIVE_DELETE, FP_REQUEST_DELETE), each gets the other (FP_FRIEND_INSERT) and,
        /// when in the world, FP_LOGIN.</summary>
        void FriendAccept(int pid)
        {
            var f = m_Pc.friends;
            var c = CharacterOf(pid);
            if (c == null || !f.received.Contains(pid)) { FriendRefuse("friend accept", $"accepts {c?.name ?? pid.ToString()}: no request from it", FRIEND_ERROR.FE_ERROR_ACCEPT); return; }
            f.received.Remove(pid); c.friends.sent.Remove(m_Pc.pid);
            f.friends.Add(pid); c.friends.friends.Add(m_Pc.pid);
            Send(Fp(FP.FP_RECEIVE_DELETE).d(pid));
            Send(FriendRecord(FP.FP_FRIEND_INSERT, c));
            var other = OnlineSession(pid);
            if (other != null)
            {
                other.Send(Fp(FP.FP_REQUEST_DELETE).d(m_Pc.pid));
                other.Send(other.FriendRecord(FP.FP_FRIEND_INSERT, m_Pc));
                other.Send(Fp(FP.FP_LOGIN).d(m_Pc.pid));
                Send(Fp(FP.FP_LOGIN).d(pid));
            }
            Console.Out.WriteLine($"[GameServer] friend accept: {m_Pc.name} and {c.name} are friends ({f.friends.Count} and {c.friends.friends.Count} friends)");
        }

        /// <summary>BP_FRIEND_RECV_REJECT / BP_FRIEND_REQUEST_CANCEL (pid): a request it received (refused)
        /// or sent (cancelled) leaves both lists (FP_RECEIVE_DELETE for the one who received it,
        /// FP_REQUEST_DELETE for the one who sent it).</summary>
        void FriendDrop(string what, int pid, bool mine)
        {
            var c = CharacterOf(pid);
            var list = mine ? m_Pc.friends.sent : m_Pc.friends.received;
            if (c == null || !list.Contains(pid))
            {
                Console.Out.WriteLine($"[GameServer] friend {what} refused: {m_Pc.name}: no request {(mine ? "to" : "from")} {c?.name ?? pid.ToString()}");
                return;
            }
            list.Remove(pid);
            (mine ? c.friends.received : c.friends.sent).Remove(m_Pc.pid);
            Send(Fp(mine ? FP.FP_REQUEST_DELETE : FP.FP_RECEIVE_DELETE).d(pid));
            OnlineSession(pid)?.Send(Fp(mine ? FP.FP_RECEIVE_DELETE : FP.FP_REQUEST_DELETE).d(m_Pc.pid));
            Console.Out.WriteLine($"[GameServer] friend {what}: {m_Pc.name} {(mine ? "cancels its request to" : "refuses the request of")} {c.name}");
        }

        /// <summary>BP_FRIEND_DELETE (pid): both leave each other's friends (FP_FRIEND_DELETE to both), with the day's points.</summary>
        void FriendDelete(int pid)
        {
            var f = m_Pc.friends;
            var c = CharacterOf(pid);
            if (c == null || !f.friends.Contains(pid))
            {
                Console.Out.WriteLine($"[GameServer] friend delete refused: {m_Pc.name}: {c?.name ?? pid.ToString()} is no friend");
                return;
            }
            f.friends.Remove(pid); c.friends.friends.Remove(m_Pc.pid);
            f.pointSent.Remove(pid); f.pointWaiting.Remove(pid); c.friends.pointSent.Remove(m_Pc.pid); c.friends.pointWaiting.Remove(m_Pc.pid);
            Send(Fp(FP.FP_FRIEND_DELETE).d(pid));
            OnlineSession(pid)?.Send(Fp(FP.FP_FRIEND_DELETE).d(m_Pc.pid));
            Console.Out.WriteLine($"[GameServer] friend delete: {m_Pc.name} and {c.name} are no longer friends ({f.friends.Count} and {c.friends.friends.Count} friends)");
        }

        /// <summary>BP_FRIEND_POINT_SEND (pid): once a day per friend, a point for the friend to take: the
        /// giver's state (FP_POINT_SEND 1), the friend's (FP_POINT_RECV 1, a point waits).</summary>
        void FriendPointSend(int pid)
        {
            var f = m_Pc.friends;
            var c = CharacterOf(pid);
            string why = c == null || !f.friends.Contains(pid) ? $"{c?.name ?? pid.ToString()} is no friend"
                : f.pointSent.Contains(pid) ? $"gave {c.name} a point today already" : null;
            if (why != null) { Console.Out.WriteLine($"[GameServer] friend point refused: {m_Pc.name} {why}"); return; }
            f.pointSent.Add(pid);
            c.friends.pointWaiting.Add(m_Pc.pid);
            Send(Fp(FP.FP_POINT_SEND).d(pid).b((int)FRIEND_POINT_STATE.FPS_SEND_1));
            OnlineSession(pid)?.Send(Fp(FP.FP_POINT_RECV).d(m_Pc.pid).b((int)FRIEND_POINT_STATE.FPS_RECV_1));
            Console.Out.WriteLine($"[GameServer] friend point: {m_Pc.name} gives {c.name} a friendship point");
        }

        /// <summary>BP_FRIEND_POINT_RECV (pid): the point a friend gave becomes a friendship coin (IP_CHANGE
        /// of IMT_COIN_FRIENDSHIP) and the state goes back (FP_POINT_RECV 0).</summary>
        void FriendPointRecv(int pid)
        {
            var f = m_Pc.friends;
            var c = CharacterOf(pid);
            if (c == null || !f.pointWaiting.Contains(pid))
            {
                Console.Out.WriteLine($"[GameServer] friend point refused: {m_Pc.name} has no point waiting from {c?.name ?? pid.ToString()}");
                return;
            }
            f.pointWaiting.Remove(pid);
            int before = f.coins++;
            SendCount(j_enum_PACKET_COMMAND_TYPE.IP_CHANGE, MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_COIN_FRIENDSHIP), (byte)INVEN_TYPE.IT_MONEY, 0, f.coins);
            Send(Fp(FP.FP_POINT_RECV).d(pid).b((int)FRIEND_POINT_STATE.FPS_RECV_0));
            Console.Out.WriteLine($"[GameServer] friend point: {m_Pc.name} takes {c.name}'s point, friendship coins {before} -> {f.coins}");
        }
    }
}
