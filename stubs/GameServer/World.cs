// Stand-in for the game's servers: the little state kept per account for the run (characters,
// their places and belongings), shared by the lobby and the game server; who is on which map, and
// the maps' monsters and NPCs, from the client's own tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LantaRex;

namespace GameServer
{
    sealed class Character
    {
        public string name;
        public int pid;
        public byte admin, realm, race, gender, cls, shape, level = 1, mapId = 1, tutorial;
        public long exp, loginTime;
        public int curHp = 100, maxHp = 100, curMp = 50, maxMp = 50, combatPoint;
        public int x, z, y;          // x and z in tenths, y (height) in hundredths, as on the wire
        public int angle;
        /// <summary>The worn items: the bag's items in the equipment (inventory 0), by equipment slot.</summary>
        public List<(int index, byte enchant)> equipped => bag.Where(i => i.inventory == 0).OrderBy(i => i.slot).Select(i => (i.index, (byte)0)).ToList();
        public int blueDiamond = World.StartingMoney(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_BLUE);   // free cash, from the start
        public int gold = World.StartingMoney(VelveVio.ITEM_MONEY_TYPE.IMT_GOLD);
        public int redDiamond = World.StartingMoney(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED);
        public readonly Dictionary<int, int> skills = new Dictionary<int, int>();   // skill index -> level
        public int skillPointsSpent;
        public readonly List<BagItem> bag = new List<BagItem>();               // items in the bag
        long nextItemUid;                                                       // running number of the new items' ids, never reused

        /// <summary>A new item's id: the character's own, never reused.</summary>
        public long NewItemUid() => ((long)pid << 32) | (uint)(0x10000 + nextItemUid++);
        public readonly Dictionary<int, long> buffs = new Dictionary<int, long>();   // buff index -> when it ends (Unix ms)
        public bool dead;            // killed, until its revival
        public int targetOid;                                                  // what it targets (C2G_TARGET)
        public readonly Dictionary<int, long> skillReadyAt = new Dictionary<int, long>();   // skill -> when its cooldown ends (ms)
        public int extraSlots;                                                  // bag slots bought (INVENSLOT_EXTEND)
        public readonly Dictionary<int, int> guardians = new Dictionary<int, int>();   // guardian index -> level
        public readonly Dictionary<int, int> guardianExp = new Dictionary<int, int>();   // guardian index -> exp within its level
        public int summonedGuardian;                                            // the guardian summoned beside it (0: none)
        public readonly Dictionary<int, (DateTime time, int count)> storeBuys = new Dictionary<int, (DateTime, int)>();   // store goods -> last buy, buys in its limit period
        public readonly Dictionary<int, QuestState> quests = new Dictionary<int, QuestState>();   // the quests it holds, by index
        public readonly HashSet<int> questsDone = new HashSet<int>();                              // the quests rewarded
        public readonly RewardState rewards = new RewardState();               // achievements, guides, attendance, mail (Rewards.cs)
        public readonly FriendState friends = new FriendState();               // friends, requests, friendship points (Friends.cs)
        public int pkFlag, pkPoints;                                            // PK mode (PK_MODE_TYPE bits) and PK points (Pk.cs)
        public readonly Dictionary<(byte win, int pid), PkRecord> pkList = new Dictionary<(byte, int), PkRecord>();   // kill (1) and death (0) rows
        public readonly int[] dungeonTimes = new int[10], dungeonInits = new int[10];   // entries and resets used, by DUNGEON_TYPE (Dungeons.cs)
        public int dungeon = -1;                                                // the training dungeon it is in (DUNGEON_TYPE), -1 none
        public (int map, int x, int z, int y, int angle) dungeonBack;          // where it entered a dungeon, room or the arena from
        public readonly TowerState towers = new TowerState();                  // challenge rooms: floors, entries, the way back (Towers.cs)
        public readonly PvpState pvp = new PvpState();                         // 1:1 PvP: score, record, entries, the way back (Battle.cs)
        public int questInstance;                                              // the quest whose instance map it is on, 0 none (QuestInstances.cs)
        public int raid;                                                        // the raid it plays (GameData raid index, 0 none; Raid.cs)
    }

    /// <summary>An item in a character's bag.</summary>
    sealed class BagItem
    {
        public long uid;
        public int index, count, slot;
        public byte inventory = 1;   // 1 the bag (slot: 1-based bag slot), 0 worn (slot: the equipment slot)
        public byte level = 1, enchant, transCount, skillLevel, skillBonus;   // the blacksmith's work on it
        public int exp, skill;
        public readonly byte[] attr = new byte[5];
        public readonly int[] attrValue = new int[5];
    }

    sealed class Account
    {
        public string userId, password;
        public long uid;
        public int authKey;
        public readonly List<Character> characters = new List<Character>();
    }

    /// <summary>A monster or NPC standing on a map, as its Respawn-table row places it.</summary>
    sealed class NpcObject
    {
        public int oid, index, x, z, y, hp, maxHp;
    }

    /// <summary>The client's tables, read from Assets/Table/XML through the project's own LantaRex classes.</summary>
    static class Tables
    {
        static readonly Dictionary<Type, XML_Base> s_Tables = new Dictionary<Type, XML_Base>();
        public static string root;

        public static T Get<T>(string name) where T : XML_Base, new()
        {
            lock (s_Tables)
            {
                if (!s_Tables.TryGetValue(typeof(T), out var table))
                {
                    table = new T();
                    table.DeSerialize(Path.Combine(root, "Assets", "Table", "XML", name + ".xml"), null);
                    s_Tables[typeof(T)] = table;
                }
                return (T)table;
            }
        }

        public static XML_Map Map(int index) => Get<XML_Map_Table>("Table_Map").smap.Find(m => m.index == index);
    }

    static class World
    {
        static readonly object s_Lock = new object();
        static readonly Dictionary<string, Account> s_Accounts = new Dictionary<string, Account>();
        static readonly Random s_Random = new Random();
        static readonly Dictionary<int, List<NpcObject>> s_Npcs = new Dictionary<int, List<NpcObject>>();
        static readonly List<GameSession> s_InWorld = new List<GameSession>();
        static int s_NextPid = 1000, s_NextOid = 5000;
        static long s_NextUid = 1;

        public static T Locked<T>(Func<T> f) { lock (s_Lock) return f(); }

        /// <summary>The account of a user id, made at its first lobby login.</summary>
        public static Account Login(string userId, string password)
        {
            lock (s_Lock)
            {
                if (!s_Accounts.TryGetValue(userId, out var a))
                    s_Accounts[userId] = a = new Account { userId = userId, password = password, uid = s_NextUid++ };
                a.authKey = s_Random.Next(1, int.MaxValue);
                return a;
            }
        }

        /// <summary>How much of a currency a new character starts with: the GameData constant
        /// "gct_start_money" names (item index, count) pairs in its values.</summary>
        public static int StartingMoney(VelveVio.ITEM_MONEY_TYPE money)
        {
            var c = Tables.Get<XML_GameData_Table>("Table_GameData").tabledata[0].general_const_value[0].const_value.Find(v => v.const_type == "gct_start_money");
            if (c == null) return 0;
            int[] v = { c.value_1, c.value_2, c.value_3, c.value_4, c.value_5, c.value_6 };
            for (int i = 0; i < v.Length; i += 2)
                if (v[i] == (int)money) return v[i + 1];
            return 0;
        }

        /// <summary>The character, of any account, that matches (null: none).</summary>
        public static Character Find(Func<Character, bool> match)
        {
            lock (s_Lock) return s_Accounts.Values.SelectMany(a => a.characters).FirstOrDefault(match);
        }

        public static bool IsRegistered(string userId) { lock (s_Lock) return s_Accounts.ContainsKey(userId); }

        public static int NewOid() { lock (s_Lock) return ++s_NextOid; }

        /// <summary>A new character, or null when the name is taken.</summary>
        public static Character Create(Account a, string name, byte realm, byte race, byte gender, byte cls, byte shape)
        {
            lock (s_Lock)
            {
                if (s_Accounts.Values.SelectMany(x => x.characters).Any(c => c.name == name)) return null;
                var start = Tables.Map(1);
                var c = new Character { name = name, pid = ++s_NextPid, admin = GameSession.AdminOf(name), realm = realm, race = race, gender = gender, cls = cls, shape = shape,
                    x = start.sp_x, z = start.sp_z, y = start.sp_y };
                c.bag.AddRange(GameSession.StartingItems(c));
                Combat.SetLevelStats(c, true);
                a.characters.Add(c);
                return c;
            }
        }

        /// <summary>The monsters and NPCs of a map, each at the middle of its Respawn-table area with
        /// the HP of its Npc-table row, made at the map's first visit.</summary>
        public static List<NpcObject> Npcs(int map)
        {
            lock (s_Lock)
            {
                if (s_Npcs.TryGetValue(map, out var list)) return list;
                s_Npcs[map] = list = new List<NpcObject>();
                var npcs = Tables.Get<XML_Npc_Table>("Table_Npc").npc;
                int height = Tables.Map(map)?.sp_y ?? 0;
                foreach (var r in Tables.Get<XML_Respawn_Table>("Table_Respawn").respawn.Where(m => m.map == map).SelectMany(m => m.resp))
                {
                    var row = npcs.Find(n => n.index == r.npc);
                    if (row == null) continue;
                    bool circle = r.resp_type == "respt_circle";
                    list.Add(new NpcObject { oid = ++s_NextOid, index = r.npc, hp = row.max_hp, maxHp = row.max_hp, y = height,
                        x = circle ? r.circle_pos_x : (r.left + r.right) / 2, z = circle ? r.circle_pos_y : (r.bottom + r.top) / 2 });
                }
                return list;
            }
        }

        /// <summary>Puts a session on its character's map; gives the others already there.</summary>
        public static List<GameSession> Enter(GameSession s)
        {
            lock (s_Lock)
            {
                var others = OnMap(s);
                s_InWorld.Add(s);
                return others;
            }
        }

        /// <summary>Takes a session off its map; gives the others that were there.</summary>
        public static List<GameSession> Leave(GameSession s)
        {
            lock (s_Lock) return s_InWorld.Remove(s) ? OnMap(s) : new List<GameSession>();
        }

        /// <summary>Every character of every account (call under Locked).</summary>
        public static IEnumerable<Character> Characters() => s_Accounts.Values.SelectMany(a => a.characters);

        /// <summary>The sessions on a map.</summary>
        public static List<GameSession> OnMap(int map)
        {
            lock (s_Lock) return s_InWorld.Where(o => o.pc.mapId == map).ToList();
        }

        /// <summary>The sessions in the world.</summary>
        public static List<GameSession> InWorld() { lock (s_Lock) return s_InWorld.ToList(); }

        /// <summary>The session in the world of the character of that name, or null.</summary>
        public static GameSession ByName(string name) { lock (s_Lock) return s_InWorld.Find(o => o.pc.name == name); }
        /// <summary>The session in the world of the character of that pid, or null.</summary>
        public static GameSession InWorld(int pid)
        {
            lock (s_Lock) return s_InWorld.FirstOrDefault(o => o.pc?.pid == pid);
        }

        /// <summary>The other sessions on the same map as this one.</summary>
        public static List<GameSession> OnMap(GameSession s)
        {
            lock (s_Lock) return s_InWorld.Where(o => o != s && o.pc.mapId == s.pc.mapId).ToList();
        }
    }
}
