// Stand-in for the game's servers: chat (C2G_CHAT). A line goes to those its channel reaches, the
// sender included (the client shows its own line only when it comes back): sight to the map, all
// and channel to everyone in the world, party to the party, a whisper ("name text") to that name and
// the sender; a GM's cheat line is run. Admin characters are named in GAMESERVER_ADMINS.
using System;
using System.Collections.Generic;
using System.Linq;
using MiroZa;
using Util_Network;

namespace GameServer
{
    sealed partial class GameSession
    {
        /// <summary>C2G_CHAT: channel (CHAT_TYPE), text.</summary>
        void Chat(Reader r)
        {
            var channel = (CHAT_TYPE)r.b();
            string text = r.s();
            if (m_Pc == null) return;
            if (channel == CHAT_TYPE.CT_CHEAT) { Cheat(text); return; }
            if (channel == CHAT_TYPE.CT_PARTY && text.StartsWith("RAID_KILL ")) { RaidKill(text); return; }   // a kill report (Raid.cs)
            List<GameSession> to;
            if (channel == CHAT_TYPE.CT_WISPER)
            {
                string name = text.Split(' ')[0];
                var target = World.ByName(name);
                if (target == null)
                {
                    // system message 2 (a warning that shows its text)
                    Console.Out.WriteLine($"[GameServer] whisper: {m_Pc.name} to {name}, who is not in the world");
                    Send(P(G2C_PROTOCOL.G2C_MESSAGE).d(2).s($"{name} is not connected."));
                    return;
                }
                to = target == this ? new List<GameSession> { this } : new List<GameSession> { target, this };
            }
            else if (channel == CHAT_TYPE.CT_SIGHT) to = World.OnMap(this).Append(this).ToList();
            else if (channel == CHAT_TYPE.CT_PARTY)
            {
                to = PartyMembers().ToList();
                if (!to.Contains(this)) to.Add(this);
            }
            else to = World.InWorld();
            Console.Out.WriteLine($"[GameServer] chat {channel}: {m_Pc.name} says \"{text}\" to {string.Join(", ", to.Select(s => s.pc.name))}");
            var p = P(G2C_PROTOCOL.G2C_R_CHAT).b((int)channel).s(m_Pc.name).s(text);
            foreach (var s in to) s.Send(p);
        }

        /// <summary>A GM's cheat line, a slash command that UIChat does not run itself:
        /// "/item index [count]" gives an item, "/notice text" sends a notice to everyone.</summary>
        void Cheat(string text)
        {
            var words = text.TrimStart('/').Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (m_Pc.admin == 0)
            {
                Console.Out.WriteLine($"[GameServer] cheat refused: {m_Pc.name} is no admin (\"{text}\")");
                return;
            }
            if (words.Length >= 2 && words[0] == "item" && int.TryParse(words[1], out int index) && ItemRow(index) != null)
            {
                int count = words.Length > 2 && int.TryParse(words[2], out int n) ? n : 1;
                GiveItem(index, count);
                Console.Out.WriteLine($"[GameServer] cheat: {m_Pc.name} gets {count} {ItemRow(index).name}");
            }
            else if (words.Length >= 2 && words[0] == "notice")
            {
                string notice = text.Substring(text.IndexOf(' ') + 1);
                var all = World.InWorld();
                foreach (var s in all) s.Send(P(G2C_PROTOCOL.G2C_NOTICE).s(notice));
                Console.Out.WriteLine($"[GameServer] cheat: {m_Pc.name} sends the notice \"{notice}\" to {all.Count} characters");
            }
            else Console.Out.WriteLine($"[GameServer] cheat not known: {m_Pc.name} \"{text}\"");
        }

        /// <summary>The admin type (AdminType.A_GM) of a character named in GAMESERVER_ADMINS
        /// (names separated by commas), else 0 (a user).</summary>
        public static byte AdminOf(string name)
            => (Environment.GetEnvironmentVariable("GAMESERVER_ADMINS") ?? "").Split(',').Contains(name) ? (byte)AdminType.A_GM : (byte)0;
    }
}
