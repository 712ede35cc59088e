// Stand-in for the game's servers: parties (C2G_PARTY with its PARTY_PROTOCOL sub-codes). An
// invitation goes to the named character (G2C_PARTY REQUEST) and its answer makes or grows the
// inviter's party; each member is told through G2C_PARTY as the client's PARTY sub-codes read it
// (CHANGELEADER for the party it now stands in, APPROVE for each other member, INFO for a new
// leader, LEAVE for one that goes, RECALL for the leader's call); leader change, kick, leave,
// disband, recall and going to a member. The parties are kept for the run; once a second each
// member's HP, MP, level and place go to the others (MEMBERINFO) when they changed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MiroZa;

namespace GameServer
{
    /// <summary>A party: its members in the order they joined, and its leader.</summary>
    sealed class Party
    {
        public readonly List<GameSession> members = new List<GameSession>();
        public GameSession leader;
    }

    /// <summary>The parties and the invitations not yet answered, for the run.</summary>
    static class Parties
    {
        /// <summary>The most members a party holds, as the client counts them (UIGame.OnParty_Invite).</summary>
        public const int MaxMembers = 5;
        public static readonly object Lock = new object();
        public static readonly List<Party> List = new List<Party>();
        public static readonly List<(GameSession inviter, GameSession invitee)> Invites = new List<(GameSession, GameSession)>();
        /// <summary>What each member's MEMBERINFO last said, to send only what changed.</summary>
        public static readonly Dictionary<GameSession, string> Sent = new Dictionary<GameSession, string>();
        static Timer s_Timer;

        public static Party Of(GameSession s) { lock (Lock) return List.Find(p => p.members.Contains(s)); }

        /// <summary>Starts the once-a-second MEMBERINFO round with the first party.</summary>
        public static void StartUpdates()
        {
            lock (Lock) s_Timer ??= new Timer(_ => GameSession.SendPartyMemberInfo(), null, 1000, 1000);
        }
    }

    sealed partial class GameSession
    {
        /// <summary>The sessions of this character's party, itself included (none when it has no party):
        /// e.g. for the party chat channel.</summary>
        public IEnumerable<GameSession> PartyMembers()
        {
            lock (Parties.Lock) return Parties.Of(this)?.members.ToList() ?? new List<GameSession>();
        }

        static Packet PartyPacket(PARTY sub) => P(G2C_PROTOCOL.G2C_PARTY).b((int)sub);

        void HandleParty(PARTY_PROTOCOL sub, Reader r)
        {
            if (m_Pc == null) return;
            switch (sub)
            {
                case PARTY_PROTOCOL.PP_INVITE: PartyInvite(r.s()); break;
                case PARTY_PROTOCOL.PP_ANSWER: PartyAnswer(r.s(), r.b()); break;
                case PARTY_PROTOCOL.PP_TRANSFER_LEADER: PartyLeader(r.d()); break;
                case PARTY_PROTOCOL.PP_EXILE: PartyKick(r.d()); break;
                case PARTY_PROTOCOL.PP_LEAVE: PartyLeave("leaves"); break;
                case PARTY_PROTOCOL.PP_DISBAND: PartyDisband(); break;
                case PARTY_PROTOCOL.PP_RECALL_MEMBER: PartyRecall(r.d()); break;
                case PARTY_PROTOCOL.PP_RECALL_MEMBER_ANS: PartyRecallAnswer(r.d(), r.b()); break;
                case PARTY_PROTOCOL.PP_TELEPORT_TO_MEMBER: PartyGoto(r.d()); break;
                default: Console.Out.WriteLine($"[GameServer] not answered: C2G_PARTY {sub}"); break;
            }
        }

        /// <summary>A refusal: the client's message 2 (a warning box showing the text).</summary>
        void PartyRefuse(string log, string text)
        {
            Console.Out.WriteLine($"[GameServer] party refused: {log}");
            Send(P(G2C_PROTOCOL.G2C_MESSAGE).d(2).s(text));
        }

        /// <summary>PP_INVITE: the named character is asked (REQUEST with the inviter's name); the inviter
        /// gets INVITE with its object id.</summary>
        void PartyInvite(string name)
        {
            var target = World.ByName(name);
            lock (Parties.Lock)
            {
                var party = Parties.Of(this);
                if (target == null) { PartyRefuse($"{m_Pc.name} invites {name}, who is not in the world", $"{name} is not in the world."); return; }
                if (target == this) { PartyRefuse($"{m_Pc.name} invites itself", "You cannot invite yourself."); return; }
                if (party != null && party.leader != this) { PartyRefuse($"{m_Pc.name} invites {name} but is not the leader", "Only the party leader can invite."); return; }
                if (party != null && party.members.Count >= Parties.MaxMembers) { PartyRefuse($"{m_Pc.name}'s party is full", "The party is full."); return; }
                if (party != null && party.members.Contains(target)) { PartyRefuse($"{name} is in {m_Pc.name}'s party already", $"{name} is in your party already."); return; }
                if (Parties.Invites.Contains((this, target)))
                {
                    // the client's "waiting to join the party" (message 20024)
                    Console.Out.WriteLine($"[GameServer] party refused: {m_Pc.name} invites {name} again before the answer");
                    Send(P(G2C_PROTOCOL.G2C_MESSAGE).d(20024).s(name));
                    return;
                }
                Parties.Invites.Add((this, target));
            }
            Console.Out.WriteLine($"[GameServer] party invite: {m_Pc.name} invites {name}");
            target.Send(PartyPacket(PARTY.REQUEST).s(m_Pc.name));
            Send(PartyPacket(PARTY.INVITE).d(target.m_Oid));
        }

        /// <summary>PP_ANSWER: yes joins the inviter's party (made now, with the inviter as its leader);
        /// no tells the inviter.</summary>
        void PartyAnswer(string inviterName, byte answer)
        {
            GameSession inviter;
            Party party;
            List<GameSession> before;
            lock (Parties.Lock)
            {
                inviter = Parties.Invites.FirstOrDefault(i => i.invitee == this && i.inviter.pc?.name == inviterName).inviter;
                if (inviter == null) { Console.Out.WriteLine($"[GameServer] party answer: {m_Pc.name} answers {inviterName}, who did not invite it"); return; }
                Parties.Invites.RemoveAll(i => i.invitee == this && i.inviter == inviter);
                if (answer == 0)
                {
                    Console.Out.WriteLine($"[GameServer] party answer: {m_Pc.name} declines {inviterName}'s invitation");
                    inviter.Send(P(G2C_PROTOCOL.G2C_MESSAGE).d(2).s($"{m_Pc.name} declined the party invitation."));
                    return;
                }
                party = Parties.Of(inviter);
                if (party != null && party.members.Count >= Parties.MaxMembers) { PartyRefuse($"{inviterName}'s party is full", "The party is full."); return; }
                if (Parties.Of(this) != null) { PartyRefuse($"{m_Pc.name} is in a party already", "You are in a party already."); return; }
                if (party == null)
                {
                    party = new Party { leader = inviter };
                    party.members.Add(inviter);
                    Parties.List.Add(party);
                    inviter.Send(PartyPacket(PARTY.CHANGELEADER).d(inviter.m_Oid).d(inviter.pc.pid));
                }
                before = party.members.ToList();
                party.members.Add(this);
            }
            Console.Out.WriteLine($"[GameServer] party join: {m_Pc.name} joins {party.leader.pc.name}'s party ({string.Join(", ", before.Append(this).Select(s => s.pc.name))})");
            Send(PartyPacket(PARTY.CHANGELEADER).d(party.leader.m_Oid).d(party.leader.pc.pid));
            foreach (var m in before)
            {
                Send(m.Approve());
                m.Send(Approve());
            }
            Parties.StartUpdates();
        }

        /// <summary>G2C_PARTY APPROVE: this member as the others' party lists hold it.</summary>
        Packet Approve()
        {
            var c = m_Pc;
            return PartyPacket(PARTY.APPROVE).d(m_Oid).d(c.pid).s(c.name).b(c.cls).b(c.gender).b(c.level).b(c.race).b(c.mapId)
                .d(c.x).d(c.z).d(c.y).d(c.curHp).d(c.maxHp).d(c.curMp).d(c.maxMp).b(0).d(0);
        }

        /// <summary>The member of this session's party with that object id, when this one leads it.</summary>
        GameSession LedMember(Party party, int oid, string what)
        {
            if (party == null) { PartyRefuse($"{m_Pc.name} ({what}) is in no party", "You are not in a party."); return null; }
            if (party.leader != this) { PartyRefuse($"{m_Pc.name} ({what}) is not the leader", "Only the party leader can do that."); return null; }
            var member = party.members.Find(m => m.m_Oid == oid);
            if (member == null || member == this) { PartyRefuse($"{m_Pc.name} ({what}): object {oid} is no other member", "Choose another member of the party."); return null; }
            return member;
        }

        /// <summary>PP_TRANSFER_LEADER: the leader hands the party to a member; all get INFO.</summary>
        void PartyLeader(int oid)
        {
            List<GameSession> members;
            GameSession member;
            lock (Parties.Lock)
            {
                var party = Parties.Of(this);
                member = LedMember(party, oid, "leader change");
                if (member == null) return;
                party.leader = member;
                members = party.members.ToList();
            }
            Console.Out.WriteLine($"[GameServer] party leader: {m_Pc.name} hands the party to {member.pc.name}");
            foreach (var m in members) m.Send(PartyPacket(PARTY.INFO).d(member.m_Oid));
        }

        /// <summary>PP_EXILE: the leader puts a member out; all, the member too, get LEAVE.</summary>
        void PartyKick(int oid)
        {
            GameSession member;
            lock (Parties.Lock)
            {
                member = LedMember(Parties.Of(this), oid, "kick");
                if (member == null) return;
            }
            member.PartyLeave($"is put out by {m_Pc.name}");
        }

        /// <summary>PP_LEAVE (and a kick): the member goes; it and the others get LEAVE with its id, the
        /// first of the others leads when the leader went. The client of a party left with one member
        /// disbands it.</summary>
        void PartyLeave(string how)
        {
            List<GameSession> told;
            Party party;
            bool wasLeader;
            lock (Parties.Lock)
            {
                party = Parties.Of(this);
                if (party == null) { PartyRefuse($"{m_Pc.name} leaves but is in no party", "You are not in a party."); return; }
                told = party.members.ToList();
                wasLeader = party.leader == this;
                party.members.Remove(this);
                Parties.Sent.Remove(this);
                if (party.members.Count == 0) Parties.List.Remove(party);
                else if (party.leader == this) party.leader = party.members[0];
            }
            Console.Out.WriteLine($"[GameServer] party leave: {m_Pc.name} {how} ({party.members.Count} left{(party.members.Count > 0 ? ", leader " + party.leader.pc.name : "")})");
            foreach (var m in told) m.Send(PartyPacket(PARTY.LEAVE).d(m_Oid));
            if (party.members.Count > 1 && wasLeader)
                foreach (var m in party.members) m.Send(PartyPacket(PARTY.INFO).d(party.leader.m_Oid));
        }

        /// <summary>PP_DISBAND: the leader (or the last member) ends the party: each member gets LEAVE
        /// with its own id. From another member it is that member's leave.</summary>
        void PartyDisband()
        {
            List<GameSession> members;
            lock (Parties.Lock)
            {
                var party = Parties.Of(this);
                if (party == null) { Console.Out.WriteLine($"[GameServer] party disband: {m_Pc.name} is in no party"); return; }
                if (party.leader != this && party.members.Count > 1) { members = null; }
                else
                {
                    members = party.members.ToList();
                    Parties.List.Remove(party);
                    foreach (var m in members) Parties.Sent.Remove(m);
                }
            }
            if (members == null) { PartyLeave("leaves (disband from a member)"); return; }
            Console.Out.WriteLine($"[GameServer] party disband: {m_Pc.name} ends the party of {string.Join(", ", members.Select(m => m.pc.name))}");
            foreach (var m in members) m.Send(PartyPacket(PARTY.LEAVE).d(m.m_Oid));
        }

        /// <summary>PP_RECALL_MEMBER: the leader calls a member to its place; the member gets RECALL with
        /// the leader's id (and answers).</summary>
        void PartyRecall(int oid)
        {
            GameSession member;
            lock (Parties.Lock)
            {
                member = LedMember(Parties.Of(this), oid, "recall");
                if (member == null) return;
            }
            Console.Out.WriteLine($"[GameServer] party recall: {m_Pc.name} calls {member.pc.name}");
            member.Send(PartyPacket(PARTY.RECALL).d(m_Oid));
        }

        /// <summary>PP_RECALL_MEMBER_ANS: yes takes the member to the leader's place (G2C_TELEPORT); no
        /// tells the leader.</summary>
        void PartyRecallAnswer(int leaderOid, byte answer)
        {
            var party = Parties.Of(this);
            var leader = party?.leader;
            if (leader == null || leader.m_Oid != leaderOid || leader == this)
            {
                Console.Out.WriteLine($"[GameServer] party recall answer: {m_Pc.name} answers object {leaderOid}, not its leader");
                return;
            }
            if (answer == 0)
            {
                Console.Out.WriteLine($"[GameServer] party recall answer: {m_Pc.name} declines {leader.pc.name}'s call");
                leader.Send(P(G2C_PROTOCOL.G2C_MESSAGE).d(2).s($"{m_Pc.name} declined the recall."));
                return;
            }
            var l = leader.pc;
            Console.Out.WriteLine(FormattableString.Invariant($"[GameServer] party recall answer: {m_Pc.name} goes to {l.name} at ({l.x / 10.0:0.0}, {l.z / 10.0:0.0}) on map {l.mapId}"));
            Teleport(l.mapId, l.x, l.z, l.y, l.angle);
        }

        /// <summary>PP_TELEPORT_TO_MEMBER: the character goes to a member's place (G2C_TELEPORT).</summary>
        void PartyGoto(int oid)
        {
            var member = Parties.Of(this)?.members.Find(m => m.m_Oid == oid && m != this);
            if (member == null) { PartyRefuse($"{m_Pc.name} goes to object {oid}, no other member of its party", "Choose another member of the party."); return; }
            var c = member.pc;
            Console.Out.WriteLine(FormattableString.Invariant($"[GameServer] party goto: {m_Pc.name} goes to {c.name} at ({c.x / 10.0:0.0}, {c.z / 10.0:0.0}) on map {c.mapId}"));
            Teleport(c.mapId, c.x, c.z, c.y, c.angle);
        }

        /// <summary>Once a second: each member's MEMBERINFO (level, HP, MP, map, place) to the other
        /// members, when it changed since it was last sent.</summary>
        public static void SendPartyMemberInfo()
        {
            List<List<GameSession>> parties;
            lock (Parties.Lock) parties = Parties.List.Select(p => p.members.ToList()).ToList();
            foreach (var members in parties)
                foreach (var m in members)
                {
                    var c = m.pc;
                    if (c == null) continue;
                    string now = $"{c.level} {c.curHp}/{c.maxHp} {c.curMp}/{c.maxMp} {c.mapId} {c.x} {c.z} {c.y}";
                    string hp = $"Lv.{c.level} HP {c.curHp}/{c.maxHp} MP {c.curMp}/{c.maxMp} on map {c.mapId}";
                    lock (Parties.Lock)
                    {
                        Parties.Sent.TryGetValue(m, out var last);
                        if (last == now) continue;
                        Parties.Sent[m] = now;
                        if (last == null || !last.StartsWith($"{c.level} {c.curHp}/{c.maxHp} {c.curMp}/{c.maxMp} {c.mapId} "))
                            Console.Out.WriteLine($"[GameServer] party member info: {c.name} {hp} to {string.Join(", ", members.Where(o => o != m).Select(o => o.pc.name))}");
                    }
                    var p = PartyPacket(PARTY.MEMBERINFO).d(m.m_Oid).b(c.level).d(c.curHp).d(c.maxHp).d(c.curMp).d(c.maxMp).b(c.mapId)
                        .d(c.x).d(c.z).d(c.y).b(0).d(0).b(0).b(0);
                    foreach (var o in members) if (o != m) o.Send(p);
                }
        }
    }
}
