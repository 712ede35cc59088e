// Stand-in for the game's servers: the game server's session with one client, from login and the
// character list into the world, and in the world: the objects around the character, moves and
// map changes.
using System;
using System.Linq;
using LantaRex;
using MiroZa;
using Util_Network;

namespace GameServer
{
    sealed partial class GameSession
    {
        readonly Connection m_Conn;
        Account m_Account;
        Character m_Pc;
        int m_Oid;
        int m_JustCreated;   // the character created last in this session, until it enters

        public GameSession(Connection conn) { m_Conn = conn; }

        public Character pc => m_Pc;

        public void Serve()
        {
            for (var frame = m_Conn.Read(); frame != null; frame = m_Conn.Read())
                Handle((C2G_PROTOCOL)frame.Value.id, new Reader(frame.Value.payload));
            LeaveMap();
            FriendsLogout();
        }

        public void Send(Packet p) => m_Conn.Send(p);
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
                    if (Overpopulated()) break;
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
                        m_JustCreated = pc.pid;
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
                        // From character select a character with Tutorial 0 plays the offline tutorial, which ends in
                        // this request: the tutorial is behind it. A character just created enters straight (its
                        // callback skips the tutorial), so its tutorial stays to be played.
                        if (pid != m_JustCreated) m_Pc.tutorial = 1;
                        m_JustCreated = 0;
                        m_Oid = World.NewOid();
                        Console.Out.WriteLine($"[GameServer] enter: {m_Pc.name} as object {m_Oid}, tutorial {m_Pc.tutorial}");
                        Send(P(G2C_PROTOCOL.G2C_R_LOAD).d(m_Oid).d(m_Pc.pid).b(m_Pc.mapId).d(m_Pc.x).d(m_Pc.z).d(m_Pc.y).w(m_Pc.angle));
                        SendMoney();
                        SendSkills();
                        SendItems();
                        SendGuardians();
                        break;
                    }
                case C2G_PROTOCOL.C2G_START:
                    Console.Out.WriteLine($"[GameServer] start: {m_Pc?.name}");
                    if (m_Pc != null) { SendAttribute(); EnterMap(); SendQuests(); LoadRewards(); LoadFriends(); SendPkList(); SendTowerFloors(); }
                    break;
                case C2G_PROTOCOL.C2G_RESTART:
                    Console.Out.WriteLine($"[GameServer] back to character select: {m_Pc?.name}");
                    LeaveMap();
                    FriendsLogout();
                    m_Pc = null;
                    SendPcList();
                    break;
                case C2G_PROTOCOL.C2G_PCMOVE:
                    if (m_Pc != null) Move(r.w(), r.d(), r.d(), r.d(), r.w());
                    break;
                case C2G_PROTOCOL.C2G_ITEM:
                    HandleItem((ITEM_PROTOCOL)r.b(), r);
                    break;
                case C2G_PROTOCOL.C2G_ETC:
                    HandleEtc((EVENT_PROTOCOL)r.b(), r);
                    break;
                case C2G_PROTOCOL.C2G_CHAT: Chat(r); break;
                case C2G_PROTOCOL.C2G_CRAFT: r.b(); Craft(r); break;   // CRAFT_PROTOCOL_CREATE, the only sub-code
                case C2G_PROTOCOL.C2G_GUARDIAN: HandleGuardian((CHARACTER_PROTOCOL)r.b(), r); break;
                case C2G_PROTOCOL.C2G_TARGET:
                    Target(r.b(), r.d());
                    break;
                case C2G_PROTOCOL.C2G_SKILL:
                    HandleSkill((SKILL_PROTOCOL)r.b(), r);
                    break;
                case C2G_PROTOCOL.C2G_QUEST: HandleQuest(r); break;
                case C2G_PROTOCOL.C2G_ACHIEVEMENT: HandleAchievement((ACHIEVEMENT_PROTOCOL)r.b(), r); break;
                case C2G_PROTOCOL.C2G_SYSTEM_GUIDE: HandleSystemGuide((GUIDE_PROTOCOL)r.b(), r); break;
                case C2G_PROTOCOL.C2G_ATTENDANCE: HandleAttendance((ATTENDANCE_PROTOCOL)r.b(), r); break;
                case C2G_PROTOCOL.C2G_MAIL: HandleMail((MAIL_PROTOCOL)r.b(), r); break;
                case C2G_PROTOCOL.C2G_FRIEND: HandleFriend((BILLBOARD_PROTOCOL)r.b(), r); break;
                case C2G_PROTOCOL.C2G_PARTY: HandleParty((PARTY_PROTOCOL)r.b(), r); break;
                case C2G_PROTOCOL.C2G_PK: HandlePk((PK_PROTOCOL)r.b(), r); break;
                case C2G_PROTOCOL.C2G_R_TELEPORT:
                    if (m_Pc != null) EnterMap();
                    break;
                default:
                    Console.Out.WriteLine($"[GameServer] not answered: {id}");
                    break;
            }
        }

        /// <summary>The price in blue diamonds of a paid teleport, as UIMessageBox_Chase.ClickImmediatelyMove
        /// checks it.</summary>
        const int CashTeleportPrice = 30;

        /// <summary>ETCP_TELEPORT_CASH (map, x×10, z×10, y×100): takes the price off the blue diamonds,
        /// tells the client their new count (G2C_ITEM IP_CHANGE_FORCE, the change that counts as
        /// a loss) and moves the character (G2C_TELEPORT).</summary>
        void CashTeleport(int map, int x, int z, int y)
        {
            if (m_Pc == null) return;
            int before = m_Pc.blueDiamond;
            if (before < CashTeleportPrice)
            {
                Console.Out.WriteLine($"[GameServer] cash teleport refused: {m_Pc.name} has {before} blue diamonds");
                return;
            }
            m_Pc.blueDiamond -= CashTeleportPrice;
            Console.Out.WriteLine($"[GameServer] cash teleport: {m_Pc.name} to map {map} ({x}, {z}), blue diamonds {before} -> {m_Pc.blueDiamond}");
            Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE).b(0).I(MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_BLUE))
                .b((int)INVEN_TYPE.IT_MONEY).w(0).d(m_Pc.blueDiamond));
            Teleport(map, x, z, y, m_Pc.angle);
        }

        /// <summary>The id of a character's stack of a currency: one per character and currency.</summary>
        long MoneyUid(VelveVio.ITEM_MONEY_TYPE money) => ((long)m_Pc.pid << 32) | (uint)(int)money;

        /// <summary>G2C_ITEM IP_ADD for the character's currencies, with the load (the client keeps them in
        /// PlayerData.MoneyList, which GetMyMoney and UIMoney_Box read).</summary>
        void SendMoney()
        {
            foreach (var (money, count) in new[] { (VelveVio.ITEM_MONEY_TYPE.IMT_GOLD, m_Pc.gold),
                (VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED, m_Pc.redDiamond), (VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_BLUE, m_Pc.blueDiamond) })
                Send(ItemAdd((int)money, MoneyUid(money), count, INVEN_TYPE.IT_MONEY, 0));
        }

        /// <summary>G2C_ITEM IP_ADD: one item's record (ITEMREC) of that index, id, count and place.</summary>
        static Packet ItemAdd(int index, long uid, int count, INVEN_TYPE inventory, int slot)
        {
            var p = P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_ADD).b(0).d(index).I(uid).b(0)
                .d(0).d(count).b((int)inventory).w(slot).d(0)                       // bit, count, inventory, slot, data
                .b(0).b(1).b(0).b(0).d(0).b(0).b(0);                                // grade, level (a new item's 1), transcend count and bonus, exp, enchant, property
            for (int i = 0; i < 5; i++) p.b(0).d(0);                                 // options
            p.d(0).b(0).b(0);                                                        // skill, its level and bonus
            for (int i = 0; i < 6; i++) p.I(0);                                      // sockets
            return p;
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
            var p = P(G2C_PROTOCOL.G2C_ATTRIBUTE).b(m_Pc.admin);
            foreach (int v in AttributeStats()) p.d(v);
            for (int i = 0; i < 14; i++) p.b(0);   // dungeon entrance counts
            for (int i = 0; i < 12; i++) p.d(0);   // tower and pvp figures
            var (grade, gradeExp, allClear) = AchievementAttributes();
            p.d(grade).d(gradeExp);                // the achievement grade and its exp
            foreach (bool taken in allClear) p.b(taken ? 1 : 0);   // the daily, weekly, monthly all-clear bonus taken
            p.d(0).d(0);
            Send(p);
        }

        /// <summary>G2C_ATTRIBUTE's 36 values: level, exp, HP, MP, the stats (with the worn items') and skill points; from
        /// them the character's combat point, as CommonUtil.GetBattlePoint counts it (GameData status_combat, in 1/10000).</summary>
        int[] AttributeStats()
        {
            int[] stats = new int[36];
            FillStats(stats);
            AddEquipStats(stats);
            m_Pc.combatPoint = (int)(GameData.status_combat[0].combat_point.Select(r => (i: Array.IndexOf(StatAttributes, Enum.Parse<ATTRIBUTE_TYPE>(r.attr, true)), r.combat_point))
                .Where(r => r.i >= 0).Sum(r => (long)stats[r.i] * r.combat_point) / 10000);
            return stats;
        }

        void HandleSkill(SKILL_PROTOCOL sub, Reader r)
        {
            switch (sub)
            {
                case SKILL_PROTOCOL.SP_EXECUTE_READY:
                    SkillReady(r.d());
                    break;
                case SKILL_PROTOCOL.SP_EXECUTE:
                    SkillExecute(r.d());
                    break;
                case SKILL_PROTOCOL.SKILL_LEARN:
                    LearnSkill(r.d(), r.w());
                    break;
                case SKILL_PROTOCOL.SKILL_INIT:
                    ResetSkill(r.d());
                    break;
                default:
                    Console.Out.WriteLine($"[GameServer] not answered: C2G_SKILL {sub}");
                    break;
            }
        }

        void HandleEtc(EVENT_PROTOCOL sub, Reader r)
        {
            switch (sub)
            {
                case EVENT_PROTOCOL.EP_CASH_TELEPORT:
                    CashTeleport(r.d(), r.d(), r.d(), r.d());
                    break;
                case EVENT_PROTOCOL.EP_TELEPORT_LATEST:
                    {
                        int index = r.d();
                        var gameData = Tables.Get<XML_GameData_Table>("Table_GameData").tabledata[0];
                        var tel = gameData.map_teleport[0].tel.Find(t => t.index == index);
                        if (tel == null) { Console.Out.WriteLine($"[GameServer] teleport: no place {index}"); break; }
                        Console.Out.WriteLine($"[GameServer] teleport: {m_Pc.name} to place {index} (map {tel.map})");
                        // a dead character's town teleport within its map loads no scene, after which the client would ask
                        // for its revival: it comes back alive (StarGateManager reads the server's state after a load)
                        bool revive = m_Pc.dead && tel.map == m_Pc.mapId;
                        Teleport(tel.map, tel.x, tel.z, tel.y, tel.dir);
                        if (revive) Revive(1);
                        break;
                    }
                case EVENT_PROTOCOL.EP_ETCP_CANCEL_BUFF:
                    CancelBuff(r.d());
                    break;
                case EVENT_PROTOCOL.EP_ETCP_REVIVAL:
                    Revive(r.b());
                    break;
                case EVENT_PROTOCOL.EP_IN_GOLD: EnterDungeon(DUNGEON_TYPE.DT_GOLD, r.b()); break;
                case EVENT_PROTOCOL.EP_IN_EXP: EnterDungeon(DUNGEON_TYPE.DT_EXP, r.b()); break;
                case EVENT_PROTOCOL.EP_IN_DAY_DUNGEON: { int day = r.b(); EnterDungeon(DUNGEON_TYPE.DT_DAY, r.b(), day); break; }
                case EVENT_PROTOCOL.EP_IN_EQUIPMENT: EnterDungeon(DUNGEON_TYPE.DT_EQUIP, r.b()); break;
                case EVENT_PROTOCOL.EP_OUT_GOLD: GoldDungeonResult(r); break;
                case EVENT_PROTOCOL.EP_OUT_EXP: ExpDungeonResult(r); break;
                case EVENT_PROTOCOL.EP_OUT_DAY_DUNGEON: DayDungeonResult(r); break;
                case EVENT_PROTOCOL.EP_OUT_EQUIPMENT: EquipDungeonResult(r); break;
                case EVENT_PROTOCOL.EP_OUT_PLAY: ExitDungeon(); break;
                case EVENT_PROTOCOL.EP_TELEPORT_QUEST: { int map = r.d(), x = r.d(), z = r.d(), y = r.d(), quest = r.d(); TeleportQuest(map, x, z, y, quest, r.d()); break; }
                case EVENT_PROTOCOL.EP_DUNGEON_RESET: ResetDungeon((DUNGEON_TYPE)r.b()); break;
                case EVENT_PROTOCOL.EP_IN_INFINITY_TOWER: EnterTower(r.d()); break;
                case EVENT_PROTOCOL.EP_OUT_INFINITY_TOWER: TowerResult(r.d(), r.b(), r.d()); break;
                case EVENT_PROTOCOL.EP_INFINITY_TOWER_MOPUP: MopUpTower(r.d()); break;
                case EVENT_PROTOCOL.EP_PLAYERLIST_INFINITY_HONOR: HonorRivals(); break;
                case EVENT_PROTOCOL.EP_IN_INFINITY_HONOR: EnterHonor(r.d()); break;
                case EVENT_PROTOCOL.EP_OUT_INFINITY_HONOR: HonorResult(r.d(), r.b(), r.d()); break;
                case EVENT_PROTOCOL.EP_IN_ELITE: EnterElite(r.b()); break;
                case EVENT_PROTOCOL.EP_OUT_ELITE: EliteResult(r.b(), r.b(), r.d()); break;
                case EVENT_PROTOCOL.EP_IN_SHADOW: EnterShadow(r.b()); break;
                case EVENT_PROTOCOL.EP_OUT_SHADOW: ShadowResult(r.b(), r.b(), r.d()); break;
                case EVENT_PROTOCOL.EP_PLAYERLIST_PVP: PvpRivals(); break;
                case EVENT_PROTOCOL.EP_PLAYERLIST_INFO: PlayerInfo(r.s(), r.d()); break;
                case EVENT_PROTOCOL.EP_IN_PVP: { int rival = r.d(); EnterPvp(rival, r.b(), r); break; }
                case EVENT_PROTOCOL.EP_OUT_PVP: { int clear = r.b(), seconds = r.d(), rival = r.d(); PvpResult(clear, seconds, rival, r.b()); break; }
                case EVENT_PROTOCOL.EP_PVP_RANKING_LIST: PvpRankingList(r.d()); break;
                case EVENT_PROTOCOL.EP_PVP_REWARD: PvpReward(r.b()); break;
                case EVENT_PROTOCOL.EP_IN_RAID_MATCHING: RaidMatchEnter(r.b()); break;
                case EVENT_PROTOCOL.EP_OUT_RAID_MATCHING: RaidMatchLeave(r.b()); break;
                case EVENT_PROTOCOL.EP_TRIGGER_EXECUTE: { int trigger = r.d(); RaidTrigger(trigger, r.d()); break; }
                case EVENT_PROTOCOL.EP_OUT_RAID_CLEAR: case EVENT_PROTOCOL.EP_OUT_RAID_FAIL: case EVENT_PROTOCOL.EP_OUT_RAID: RaidOut(sub, r.b()); break;
                default:
                    Console.Out.WriteLine($"[GameServer] not answered: C2G_ETC {sub}");
                    break;
            }
        }

        /// <summary>G2C_TELEPORT: the character leaves its map for that place; the client confirms
        /// with C2G_R_TELEPORT once it stands there, and then gets what is around it.</summary>
        void Teleport(int map, int x, int z, int y, int angle)
        {
            LeaveMap();
            m_Pc.mapId = (byte)map; m_Pc.x = x; m_Pc.z = z; m_Pc.y = y; m_Pc.angle = angle;
            Send(P(G2C_PROTOCOL.G2C_TELEPORT).b(map).d(x).d(z).d(y).w(angle).b(1).b(0));
        }

        /// <summary>C2G_PCMOVE: the character's new place, kept and passed to the others on its map.</summary>
        void Move(int kind, int x, int z, int y, int angle)
        {
            m_Pc.x = x; m_Pc.z = z; m_Pc.y = y; m_Pc.angle = angle;
            var flag = (MOVE_FLAG)kind;
            string how = flag == MOVE_FLAG.MF_LAST ? "stop at" : flag.ToString().Substring(3).ToLowerInvariant() + " to";
            Console.Out.WriteLine(FormattableString.Invariant($"[GameServer] move: {m_Pc.name} {how} ({x / 10.0:0.0}, {z / 10.0:0.0}) on map {m_Pc.mapId}"));
            foreach (var other in World.OnMap(this))
                other.Send(P(G2C_PROTOCOL.G2C_PCMOVE).d(m_Oid).w(kind).d(x).d(z).d(y).w(angle));
        }

        /// <summary>The character stands on its map: it gets the map's monsters and NPCs and the
        /// other characters there, and they get it.</summary>
        void EnterMap()
        {
            var npcs = World.Npcs(m_Pc.mapId);
            foreach (var npc in npcs)
                Send(P(G2C_PROTOCOL.G2C_CREATENPC).d(npc.oid).d(npc.index).d(0).d(npc.x).d(npc.z).d(npc.y).w(0)
                    .d(npc.hp).d(npc.maxHp).w(100).w(100).I(npc.hp > 0 ? 0 : 1).b(0).d(0).b(0));
            var others = World.Enter(this);
            foreach (var other in others) { Send(other.CreatePc()); other.Send(CreatePc()); }
            Console.Out.WriteLine($"[GameServer] map {m_Pc.mapId}: {m_Pc.name} sees {npcs.Count} monsters and NPCs, {others.Count} characters");
            SeenGuardians(others);
        }

        /// <summary>The character leaves its map (teleport, character select, gone): the others there lose it.</summary>
        void LeaveMap()
        {
            foreach (var other in World.Leave(this)) other.Send(P(G2C_PROTOCOL.G2C_REMOVEPC).d(m_Oid));
        }

        /// <summary>G2C_CREATEPC: this character as the others see it.</summary>
        Packet CreatePc()
        {
            var c = m_Pc;
            var row = Tables.Get<XML_ClassDataTable>("Table_ClassData").getStatus(c.cls, c.level);
            var p = P(G2C_PROTOCOL.G2C_CREATEPC).d(m_Oid).d(c.pid).s(c.name).b(c.realm).b(c.race).b(c.gender).b(c.cls).b(c.shape).b(c.level)
                .d(c.x).d(c.z).d(c.y).w(c.angle).d(c.curHp).d(c.maxHp).w(row.move_speed).w(row.attack_speed).I(c.dead ? 1 : 0).b(c.equipped.Count);
            foreach (var item in c.equipped) p.d(item.index).b(item.enchant);
            return p.b(0).d(c.summonedGuardian).d(SummonedLevel).b(0).d(c.curMp).d(c.maxMp);
        }
    }
}
