// Stand-in for the game's servers: the little state kept per account for the run (characters,
// their places and belongings), shared by the lobby and the game server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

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
        public readonly List<(int index, byte enchant)> equipped = new List<(int, byte)>();
        public int blueDiamond = World.StartingMoney(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_BLUE);   // free cash, from the start
    }

    sealed class Account
    {
        public string userId, password;
        public long uid;
        public int authKey;
        public readonly List<Character> characters = new List<Character>();
    }

    static class World
    {
        static readonly object s_Lock = new object();
        static readonly Dictionary<string, Account> s_Accounts = new Dictionary<string, Account>();
        static readonly Random s_Random = new Random();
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
            var table = new LantaRex.XML_GameData_Table();
            table.DeSerialize(Path.Combine(Web.FindRoot(), "Assets", "Table", "XML", "Table_GameData.xml"), null);
            var c = table.tabledata[0].general_const_value[0].const_value.Find(v => v.const_type == "gct_start_money");
            if (c == null) return 0;
            int[] v = { c.value_1, c.value_2, c.value_3, c.value_4, c.value_5, c.value_6 };
            for (int i = 0; i < v.Length; i += 2)
                if (v[i] == (int)money) return v[i + 1];
            return 0;
        }

        public static bool IsRegistered(string userId) { lock (s_Lock) return s_Accounts.ContainsKey(userId); }

        public static int NewOid() { lock (s_Lock) return ++s_NextOid; }

        /// <summary>A new character, or null when the name is taken.</summary>
        public static Character Create(Account a, string name, byte realm, byte race, byte gender, byte cls, byte shape)
        {
            lock (s_Lock)
            {
                if (s_Accounts.Values.SelectMany(x => x.characters).Any(c => c.name == name)) return null;
                var c = new Character { name = name, pid = ++s_NextPid, realm = realm, race = race, gender = gender, cls = cls, shape = shape };
                a.characters.Add(c);
                return c;
            }
        }
    }
}
