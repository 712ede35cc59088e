// Stand-in for the game's servers: the game server's session with one client, from login and the
// character list into the world.
using System;
using System.Linq;
using MiroZa;

namespace GameServer
{
    sealed class GameSession
    {
        readonly Connection m_Conn;
        Account m_Account;
        Character m_Pc;
        int m_Oid;

        public GameSession(Connection conn) { m_Conn = conn; }

        public void Serve()
        {
            for (var frame = m_Conn.Read(); frame != null; frame = m_Conn.Read())
                Handle((C2G_PROTOCOL)frame.Value.id, new Reader(frame.Value.payload));
        }

        void Send(Packet p) => m_Conn.Send(p);
        static Packet P(G2C_PROTOCOL id) => new Packet((int)id);

        void Handle(C2G_PROTOCOL id, Reader r)
        {
            switch (id)
            {
                case C2G_PROTOCOL.C2G_CONNECT:
                    long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    Send(P(G2C_PROTOCOL.G2C_CODE).b(0).b(0).I(now).d(0).d(0).b((int)DateTime.UtcNow.DayOfWeek));
                    break;
                case C2G_PROTOCOL.C2G_LOGIN_EX:
                    m_Account = World.Login(r.s(), r.s());
                    Console.Out.WriteLine($"[GameServer] game login: {m_Account.userId}");
                    SendPcList();
                    break;
                case C2G_PROTOCOL.C2G_PING:
                    Send(P(G2C_PROTOCOL.G2C_R_PING).b(r.b()));
                    break;
                case C2G_PROTOCOL.C2G_R_PING:
                    break;
                case C2G_PROTOCOL.C2G_NEWPC:
                    {
                        string name = r.s();
                        var pc = World.Create(m_Account, name, r.b(), r.b(), r.b(), r.b(), r.b());
                        if (pc == null) { Send(P(G2C_PROTOCOL.G2C_MESSAGE).d(1)); break; }
                        Console.Out.WriteLine($"[GameServer] new character: {pc.name} ({pc.pid})");
                        SendPcList();
                        break;
                    }
                case C2G_PROTOCOL.C2G_DELETEPC:
                    {
                        int pid = r.d();
                        World.Locked(() => m_Account.characters.RemoveAll(c => c.pid == pid));
                        Console.Out.WriteLine($"[GameServer] character deleted: {pid}");
                        SendPcList();
                        break;
                    }
                case C2G_PROTOCOL.C2G_LOADPC:
                    {
                        int pid = r.d();
                        m_Pc = m_Account.characters.FirstOrDefault(c => c.pid == pid);
                        if (m_Pc == null) break;
                        m_Pc.loginTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                        m_Pc.tutorial = 1;   // in the world once: the offline tutorial is behind it
                        m_Oid = World.NewOid();
                        Console.Out.WriteLine($"[GameServer] enter: {m_Pc.name} as object {m_Oid}");
                        Send(P(G2C_PROTOCOL.G2C_R_LOAD).d(m_Oid).d(m_Pc.pid).b(m_Pc.mapId).d(m_Pc.x).d(m_Pc.z).d(m_Pc.y).w(m_Pc.angle));
                        break;
                    }
                case C2G_PROTOCOL.C2G_START:
                    Console.Out.WriteLine($"[GameServer] start: {m_Pc?.name}");
                    if (m_Pc != null) SendAttribute();
                    break;
                case C2G_PROTOCOL.C2G_RESTART:
                    Console.Out.WriteLine($"[GameServer] back to character select: {m_Pc?.name}");
                    m_Pc = null;
                    SendPcList();
                    break;
                case C2G_PROTOCOL.C2G_PCMOVE:
                    Move(r);
                    break;
                case C2G_PROTOCOL.C2G_CHAT:
                    {
                        byte channel = r.b();
                        Send(P(G2C_PROTOCOL.G2C_R_CHAT).b(channel).s(m_Pc?.name ?? "").s(r.s()));
                        break;
                    }
                case C2G_PROTOCOL.C2G_R_TELEPORT:
                    break;
                default:
                    Console.Out.WriteLine($"[GameServer] not answered: {id}");
                    break;
            }
        }

        /// <summary>C2G_PCMOVE: the character's new place (x, z in tenths, y in hundredths) and angle,
        /// kept for the run; the kind is a MOVE_FLAG (run, walk, dash, or MF_LAST for a stop).</summary>
        void Move(Reader r)
        {
            if (m_Pc == null) return;
            var kind = (MOVE_FLAG)r.w();
            m_Pc.x = r.d(); m_Pc.z = r.d(); m_Pc.y = r.d(); m_Pc.angle = r.w();
            string how = kind == MOVE_FLAG.MF_LAST ? "stop at" : kind.ToString().Substring(3).ToLowerInvariant() + " to";
            Console.Out.WriteLine(FormattableString.Invariant($"[GameServer] move: {m_Pc.name} {how} ({m_Pc.x / 10.0:0.0}, {m_Pc.z / 10.0:0.0})"));
        }

        /// <summary>G2C_MYPCINFO: the account's characters.</summary>
        void SendPcList()
        {
            var p = P(G2C_PROTOCOL.G2C_MYPCINFO).b(0).I(m_Account.uid);
            World.Locked(() =>
            {
                p.b(m_Account.characters.Count);
                foreach (var c in m_Account.characters)
                {
                    p.s(c.name).d(c.pid).b(c.admin).b(c.realm).b(c.race).b(c.gender).b(c.cls).b(c.shape).b(c.level)
                     .I(c.exp).d(c.curHp).d(c.maxHp).d(c.curMp).d(c.maxMp).b(c.mapId).I(c.loginTime).d(c.combatPoint).b(c.tutorial)
                     .b(c.equipped.Count);
                    foreach (var item in c.equipped) p.d(item.index).b(item.enchant);
                }
                return p;
            });
            Send(p);
        }

        /// <summary>G2C_ATTRIBUTE, the reply to C2G_START: the character's attributes and counters.</summary>
        void SendAttribute()
        {
            var c = m_Pc;
            var p = P(G2C_PROTOCOL.G2C_ATTRIBUTE).b(c.admin);
            int[] stats = new int[36];
            stats[0] = c.level; stats[1] = (int)c.exp; stats[2] = c.curHp; stats[3] = c.maxHp; stats[4] = c.curMp; stats[5] = c.maxMp;
            stats[8] = 10000; stats[9] = 10000;   // move and attack speed in 1/10000, as the ClassData rows hold them
            foreach (int v in stats) p.d(v);
            for (int i = 0; i < 14; i++) p.b(0);   // dungeon entrance counts
            for (int i = 0; i < 14; i++) p.d(0);   // tower, pvp and achievement figures
            for (int i = 0; i < 3; i++) p.b(0);
            p.d(0).d(0);
            Send(p);
        }
    }
}
