// Stand-in for the game's servers: a character's rewards. Achievements and the daily, weekly and
// monthly missions (C2G_ACHIEVEMENT: the Achievement table's steps, complete_exp into the
// achievement grade of GameData's achievement_levelup_info, the all-clear bonus of gct_general_2),
// the system guides (C2G_SYSTEM_GUIDE: GameData's system_guide rewards), attendance and playtime
// (C2G_ATTENDANCE: GameData's attendance_week, attendance_month and attendance_keep_connection),
// the mail (C2G_MAIL) and the coupons that the web part redeems (Coupons.txt beside this file).
// A reward that needs a bag slot when the bag is full goes to the mail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LantaRex;
using MiroZa;
using Util_Network;

namespace GameServer
{
    /// <summary>What a character has of achievements, guides, attendance and mail, for the run.</summary>
    sealed class RewardState
    {
        public sealed class Achievement { public int step = 1, value; public bool complete, reward; }
        public sealed class Mail { public int mid, itemIndex, count; public string sender, msg; public long expire; }

        public readonly Dictionary<int, Achievement> achievements = new Dictionary<int, Achievement>();
        public int achievementLevel, achievementExp;
        public readonly bool[] allClearTaken = new bool[3];                  // daily, weekly, monthly bonus taken
        public readonly Dictionary<int, int> guides = new Dictionary<int, int>();   // guide -> 0 accepted, 1 complete, 2 rewarded
        public readonly List<Mail> mail = new List<Mail>();
        public int nextMid = 1;
        public DateTime attendDate;                                          // the attendance day (it turns at 4 am)
        public int weekDay, monthDay, keepTaken;                             // the day's row (0-based), playtime rewards taken today
        public bool weekTaken, monthTaken;
        public long playStart;                                               // the first entry of the attendance day (Unix s)
        public readonly HashSet<string> coupons = new HashSet<string>();     // coupon codes used
    }

    sealed partial class GameSession
    {
        /// <summary>The playtime slots of ConnectRewardData: seconds of play that each one needs.</summary>
        static readonly int[] PlaytimeSlots = { 900, 1800, 3600, 5400, 7200, 10800 };
        static readonly Dictionary<string, GameSession> s_ByUser = new Dictionary<string, GameSession>();

        RewardState Rw => m_Pc.rewards;
        static XML_Achievement AchievementRow(int index)
            => Tables.Get<XML_Achievement_Table>("Table_Achievement").achievement.Find(a => a.index == index);
        static string ItemName(int index) => ItemRow(index)?.name ?? index.ToString();

        /// <summary>After C2G_START: the character's achievements, guides, mail and attendance.</summary>
        void LoadRewards()
        {
            lock (s_ByUser) s_ByUser[m_Account.userId] = this;
            var rw = Rw;
            lock (rw)
            {
                foreach (var (index, a) in rw.achievements)
                    Send(AchievementRecord(ACHIEVEMENT_PROTOCOL.AP_LOAD, index, a));
                Send(P(G2C_PROTOCOL.G2C_ACHIEVEMENT).b((int)ACHIEVEMENT_PROTOCOL.AP_LOAD_COMPLETE));
                foreach (var (guide, state) in rw.guides)
                    Send(P(G2C_PROTOCOL.G2C_SYSTEM_GUIDE).b((int)SYSTEM_GUIDE_PROTOCOL.SGP_LOAD).d(guide).d(state));
                Send(P(G2C_PROTOCOL.G2C_SYSTEM_GUIDE).b((int)SYSTEM_GUIDE_PROTOCOL.SGP_LOAD_COMPLETE));
                foreach (var mail in rw.mail) Send(MailRecord(MAIL_PROTOCOL.MP_LOAD, mail));

                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                var today = DateTime.Now.AddHours(-4).Date;
                if (rw.attendDate != today)
                {
                    if (rw.attendDate != default)
                    {
                        if (rw.weekTaken) rw.weekDay = (rw.weekDay + 1) % 7;
                        if (rw.monthTaken) rw.monthDay = (rw.monthDay + 1) % 28;
                    }
                    rw.weekTaken = rw.monthTaken = false;
                    rw.keepTaken = 0;
                    rw.playStart = now;
                    rw.attendDate = today;
                }
                SendAttendance(ATTENDANCE_PROTOCOL.ATTP_LOAD, ATTENDANCE_TYPE.ATTENDANCE_TYPE_KEEP_CONNECT);
                SendAttendance(ATTENDANCE_PROTOCOL.ATTP_LOAD, ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK);
                SendAttendance(ATTENDANCE_PROTOCOL.ATTP_LOAD, ATTENDANCE_TYPE.ATTENDANCE_TYPE_MONTH);
                Send(P(G2C_PROTOCOL.G2C_ATTENDANCE).b((int)ATTENDANCE_PROTOCOL.ATTP_LOAD_COMPLETE));
                Console.Out.WriteLine($"[GameServer] rewards: {m_Pc.name} has {rw.achievements.Count} achievements, achievement grade {rw.achievementLevel} ({rw.achievementExp} exp), "
                    + $"{rw.guides.Count} guides, {rw.mail.Count} mails; attendance week day {rw.weekDay + 1}{(rw.weekTaken ? " taken" : "")}, "
                    + $"month day {rw.monthDay + 1}{(rw.monthTaken ? " taken" : "")}, {rw.keepTaken} playtime rewards taken");
            }
        }

        /// <summary>Whether GiveItem has room for the item: a currency or a general item the bag holds adds to its
        /// count, anything else needs a free bag slot.</summary>
        bool FitsInBag(int index)
        {
            var row = ItemRow(index);
            return row?.main_type == "ic_money" || (row?.main_type == "ic_general" && m_Pc.bag.Any(i => i.index == index && i.inventory == (byte)INVEN_TYPE.IT_BASE))
                || FreeBagSlot() != 0;
        }

        /// <summary>A reward into the bag (GiveItem), or into the mail when it needs a bag slot and the bag is full.</summary>
        string Reward(int index, int count, string from)
        {
            if (index == 0 || count == 0) return null;
            if (!FitsInBag(index))
            {
                AddMail(from, from, index, count);
                return $"{ItemName(index)} x{count} (bag full: to the mail)";
            }
            GiveItem(index, count);
            return $"{ItemName(index)} x{count}";
        }

        // ---- achievements and missions (C2G_ACHIEVEMENT) ----

        static Packet AchievementRecord(ACHIEVEMENT_PROTOCOL sub, int index, RewardState.Achievement a)
            => P(G2C_PROTOCOL.G2C_ACHIEVEMENT).b((int)sub).d(index).b(AchievementRow(index)?.maintype ?? 0).d(a.step).d(a.value).b(a.complete ? 1 : 0).b(a.reward ? 1 : 0);

        void HandleAchievement(ACHIEVEMENT_PROTOCOL sub, Reader r)
        {
            if (m_Pc == null) return;
            lock (Rw)
            {
                if (sub >= ACHIEVEMENT_PROTOCOL.AP_REWARD_DAILY_ALL_COMPLETE && sub <= ACHIEVEMENT_PROTOCOL.AP_REWARD_MONTHLY_ALL_COMPLETE)
                {
                    AllClearBonus(sub - ACHIEVEMENT_PROTOCOL.AP_REWARD_DAILY_ALL_COMPLETE);
                    return;
                }
                int index = r.d(); r.b(); int step = r.d(), value = r.d();
                var row = AchievementRow(index);
                if (row == null) { Console.Out.WriteLine($"[GameServer] achievement refused: {m_Pc.name}: no Achievement row {index}"); return; }
                bool known = Rw.achievements.TryGetValue(index, out var a);
                if (!known) a = new RewardState.Achievement();
                var info = row.achievement_step_info[0].step.Find(s => s.step == a.step);
                int need = info?.complete_count ?? 0;
                string name = $"{info?.name ?? row.index.ToString()} ({index})";
                string refused = null;
                switch (sub)
                {
                    case ACHIEVEMENT_PROTOCOL.ACHIEVEMENT_VALUE_UPDATE:
                        if (a.complete) { refused = "already complete"; break; }
                        if (!known) Rw.achievements[index] = a;
                        a.value = Math.Max(a.value, Math.Min(value, need));
                        Send(AchievementRecord(known ? ACHIEVEMENT_PROTOCOL.AP_UPDATE_VALUE : ACHIEVEMENT_PROTOCOL.AP_INSERT, index, a));
                        Console.Out.WriteLine($"[GameServer] achievement: {m_Pc.name} {name} {a.value} / {need}");
                        break;
                    case ACHIEVEMENT_PROTOCOL.ACHIEVEMENT_COMPLETE:
                        if (!known || a.complete || a.value < need) { refused = !known ? "not started" : a.complete ? "already complete" : $"{a.value} of {need}"; break; }
                        a.complete = true;
                        Send(AchievementRecord(ACHIEVEMENT_PROTOCOL.AP_COMPLETE, index, a));
                        Console.Out.WriteLine($"[GameServer] achievement complete: {m_Pc.name} {name}");
                        break;
                    case ACHIEVEMENT_PROTOCOL.ACHIEVEMENT_REWARD:
                        if (!known || !a.complete || a.reward) { refused = a.reward ? "reward already taken" : "not complete"; break; }
                        a.reward = true;
                        Send(AchievementRecord(ACHIEVEMENT_PROTOCOL.AP_REWARD, index, a));
                        Console.Out.WriteLine($"[GameServer] achievement reward: {m_Pc.name} {name}, {info.complete_exp} achievement exp; {AchievementExp(info.complete_exp)}");
                        break;
                    case ACHIEVEMENT_PROTOCOL.ACHIEVEMENT_STEP_NEXT:
                        if (!known || !a.reward || step != a.step + 1 || step > row.max_step) { refused = $"step {step} after step {a.step}{(a.reward ? "" : " unrewarded")}"; break; }
                        a.step = step; a.complete = a.reward = false;
                        // a kind that the client counts from the character's state (ClientAchievementManager.CheckExceedType)
                        // it counts again after this reply (RefreshExccedTypeData): its new step starts at 0
                        var kind = (ACHIEVEMENT_TYPE)row.achievement_type;
                        int needIndex = row.achievement_step_info[0].step.Find(s => s.step == step)?.need_index ?? 0;
                        if (kind == ACHIEVEMENT_TYPE.CH_LEVEL || kind == ACHIEVEMENT_TYPE.CH_BATTLEPOWER || kind == ACHIEVEMENT_TYPE.ACHIEVEMENT_GRADEUP
                            || kind == ACHIEVEMENT_TYPE.CH_SKILL_LEVELUP || kind == ACHIEVEMENT_TYPE.INFINITYTOWER_CLEAR || kind == ACHIEVEMENT_TYPE.HONORTOWER_CLEAR
                            || kind == ACHIEVEMENT_TYPE.GUARDIAN && (needIndex == (int)GUARDIAN_STATE.NUM || needIndex == (int)GUARDIAN_STATE.TRANSENDENCE)) a.value = 0;
                        Send(AchievementRecord(ACHIEVEMENT_PROTOCOL.AP_UPDATE_STEP, index, a));
                        Console.Out.WriteLine($"[GameServer] achievement step: {m_Pc.name} {row.achievement_step_info[0].step.Find(s => s.step == step)?.name} ({index}) step {step}, {a.value} / {row.achievement_step_info[0].step.Find(s => s.step == step)?.complete_count}");
                        break;
                    default:
                        Console.Out.WriteLine($"[GameServer] not answered: C2G_ACHIEVEMENT {sub}");
                        return;
                }
                if (refused != null) Console.Out.WriteLine($"[GameServer] achievement {sub} refused: {m_Pc.name} {name}: {refused}");
            }
        }

        /// <summary>Achievement exp; the grade goes up at each achievement_levelup row's exp (the next
        /// grade's row), the rest carried over (G2C_ETC ETCP_ACHIEVEMENT_LEVEL_EXP).</summary>
        string AchievementExp(int exp)
        {
            var rw = Rw;
            int level = rw.achievementLevel;
            rw.achievementExp += exp;
            var grades = GameData.achievement_levelup_info[0].achievement_levelup;
            for (var next = grades.Find(g => g.index == rw.achievementLevel + 1); next != null && rw.achievementExp >= next.exp; next = grades.Find(g => g.index == rw.achievementLevel + 1))
            {
                rw.achievementExp -= next.exp;
                rw.achievementLevel++;
            }
            Send(P(G2C_PROTOCOL.G2C_ETC).b((int)ETC_PROTOCOL.ETCP_ACHIEVEMENT_LEVEL_EXP).d(rw.achievementLevel).d(rw.achievementExp));
            return $"achievement grade {level} -> {rw.achievementLevel}, {rw.achievementExp} exp";
        }

        /// <summary>The daily (0), weekly (1) or monthly (2) all-clear bonus: gct_general_2 names the
        /// item and count (values 1-6) and how many missions of the kind must be rewarded (values 7-9).</summary>
        void AllClearBonus(int kind)
        {
            var c = Const("gct_general_2");
            int[] need = { c.value_7, c.value_8, c.value_9 }, item = { c.value_1, c.value_3, c.value_5 }, count = { c.value_2, c.value_4, c.value_6 };
            byte mainType = (byte)(ACHIEVEMENT_MAIN_TYPE.AMT_DAILY + kind);
            int done = Rw.achievements.Count(x => (x.Value.reward || x.Value.step > 1) && AchievementRow(x.Key)?.maintype == mainType);   // a mission rewarded (at its present or an earlier step)
            string what = new[] { "daily", "weekly", "monthly" }[kind];
            if (Rw.allClearTaken[kind] || done < need[kind])
            {
                Console.Out.WriteLine($"[GameServer] {what} all-clear refused: {m_Pc.name}: {(Rw.allClearTaken[kind] ? "already taken" : $"{done} of {need[kind]} missions rewarded")}");
                return;
            }
            Rw.allClearTaken[kind] = true;
            string got = Reward(item[kind], count[kind], "All-clear bonus");
            Send(P(G2C_PROTOCOL.G2C_ACHIEVEMENT).b((int)ACHIEVEMENT_PROTOCOL.AP_REWARD_DAILY_ALL_COMPLETE + kind));
            Send(P(G2C_PROTOCOL.G2C_ACHIEVEMENT).b((int)ACHIEVEMENT_PROTOCOL.AP_UPDATE_REWARD_DAILY_ALL_RECEIVE + kind).b(1));
            Console.Out.WriteLine($"[GameServer] {what} all-clear: {m_Pc.name} ({done} missions) gets {got}");
        }

        /// <summary>G2C_ATTRIBUTE's achievement grade, its exp and the three all-clear flags.</summary>
        (int level, int exp, bool[] allClear) AchievementAttributes() => (Rw.achievementLevel, Rw.achievementExp, Rw.allClearTaken);

        // ---- system guides (C2G_SYSTEM_GUIDE) ----

        void HandleSystemGuide(GUIDE_PROTOCOL sub, Reader r)
        {
            if (m_Pc == null) return;
            int guide = r.d();
            var row = GameData.system_guide[0].system_guide.Find(g => g.index == guide);
            lock (Rw)
            {
                int state = Rw.guides.TryGetValue(guide, out var s) ? s : -1;
                string refused = row == null ? $"no system_guide row {guide}" : null;
                if (refused == null)
                    switch (sub)
                    {
                        case GUIDE_PROTOCOL.GP_GUIDE_ACCEPT:
                            if (state >= 0) { refused = "already accepted"; break; }
                            Rw.guides[guide] = 0;
                            Send(P(G2C_PROTOCOL.G2C_SYSTEM_GUIDE).b((int)SYSTEM_GUIDE_PROTOCOL.SGP_INSERT).d(guide).d(0));
                            Console.Out.WriteLine($"[GameServer] system guide: {m_Pc.name} accepts {row.name} ({guide})");
                            break;
                        case GUIDE_PROTOCOL.GP_GUIDE_COMPLETE:
                            if (state != 0) { refused = state < 0 ? "not accepted" : "already complete"; break; }
                            Rw.guides[guide] = 1;
                            Send(P(G2C_PROTOCOL.G2C_SYSTEM_GUIDE).b((int)SYSTEM_GUIDE_PROTOCOL.SGP_COMPLETE).d(guide).d(1));
                            Console.Out.WriteLine($"[GameServer] system guide: {m_Pc.name} completes {row.name} ({guide})");
                            break;
                        case GUIDE_PROTOCOL.GP_GUIDE_REWARD:
                            if (state != 1) { refused = state == 2 ? "reward already taken" : "not complete"; break; }
                            Rw.guides[guide] = 2;
                            var got = new[] { (row.reward_item_index_1, row.reward_item_num_1), (row.reward_item_index_2, row.reward_item_num_2),
                                (row.reward_item_index_3, row.reward_item_num_3), (row.reward_item_index_4, row.reward_item_num_4) }
                                .Select(x => Reward(x.Item1, x.Item2, row.name)).Where(x => x != null).ToList();
                            Send(P(G2C_PROTOCOL.G2C_SYSTEM_GUIDE).b((int)SYSTEM_GUIDE_PROTOCOL.SGP_REWARD).d(guide).d(2));
                            Console.Out.WriteLine($"[GameServer] system guide reward: {m_Pc.name} {row.name} ({guide}) gives {string.Join(", ", got)}");
                            break;
                    }
                if (refused != null) Console.Out.WriteLine($"[GameServer] system guide {sub} refused: {m_Pc.name} guide {guide}: {refused}");
            }
        }

        // ---- attendance and playtime (C2G_ATTENDANCE) ----

        /// <summary>G2C_ATTENDANCE of a kind: playtime (seconds played today, rewards taken), week and
        /// month (the day's row, 1 when taken).</summary>
        void SendAttendance(ATTENDANCE_PROTOCOL sub, ATTENDANCE_TYPE type)
        {
            var rw = Rw;
            var (all, cur) = type == ATTENDANCE_TYPE.ATTENDANCE_TYPE_KEEP_CONNECT ? (PlayedToday(), rw.keepTaken)
                : type == ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK ? (rw.weekDay, rw.weekTaken ? 1 : 0) : (rw.monthDay, rw.monthTaken ? 1 : 0);
            Send(P(G2C_PROTOCOL.G2C_ATTENDANCE).b((int)sub).d((int)type).d(all).d(cur));
        }

        int PlayedToday() => (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - Rw.playStart);

        /// <summary>ATTENDANCE_REWARD (type, count, reward): the week's or month's row of the day
        /// (count is the 0-based day), once a day; a playtime slot (reward is the 1-based slot) once
        /// its time is played.</summary>
        void HandleAttendance(ATTENDANCE_PROTOCOL sub, Reader r)
        {
            if (m_Pc == null) return;
            if (sub != ATTENDANCE_PROTOCOL.ATTENDANCE_REWARD) { Console.Out.WriteLine($"[GameServer] not answered: C2G_ATTENDANCE {sub}"); return; }
            var type = (ATTENDANCE_TYPE)r.d();
            int count = r.d(), slot = r.d();
            var rw = Rw;
            lock (rw)
            {
                string refused = null, got = null, what;
                switch (type)
                {
                    case ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK:
                    case ATTENDANCE_TYPE.ATTENDANCE_TYPE_MONTH:
                        {
                            bool week = type == ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK;
                            int day = week ? rw.weekDay : rw.monthDay;
                            what = $"{(week ? "week" : "month")} day {count + 1}";
                            if (count != day) { refused = $"today is day {day + 1}"; break; }
                            if (week ? rw.weekTaken : rw.monthTaken) { refused = "already taken today"; break; }
                            var (item, num) = week
                                ? GameData.attendance_week_info[0].attendance_week.Where(x => x.index == day + 1).Select(x => (x.reward_item_index_1, x.reward_item_num_1)).FirstOrDefault()
                                : GameData.attendance_month_info[0].attendance_month.Where(x => x.index == day + 1).Select(x => (x.reward_item_index_1, x.reward_item_num_1)).FirstOrDefault();
                            if (week) rw.weekTaken = true; else rw.monthTaken = true;
                            got = Reward(item, num, "Attendance") ?? "nothing";
                            break;
                        }
                    case ATTENDANCE_TYPE.ATTENDANCE_TYPE_KEEP_CONNECT:
                        {
                            what = $"playtime reward {slot}";
                            int played = PlayedToday();
                            if (slot != rw.keepTaken + 1 || slot > PlaytimeSlots.Length) { refused = $"{rw.keepTaken} taken"; break; }
                            if (played < PlaytimeSlots[slot - 1]) { refused = $"{played} s played of {PlaytimeSlots[slot - 1]}"; break; }
                            rw.keepTaken = slot;
                            var row = GameData.attendance_keep_connection_info[0].attendance_keep_connection.Find(x => x.index == slot);
                            got = row == null ? "nothing" : string.Join(", ", new[] { Reward(row.reward_item_index_1, row.reward_item_num_1, "Playtime"),
                                Reward(row.reward_item_index_2, row.reward_item_num_2, "Playtime") }.Where(x => x != null));
                            break;
                        }
                    default:
                        what = type.ToString();
                        refused = "no such attendance";
                        break;
                }
                if (refused != null)
                {
                    Console.Out.WriteLine($"[GameServer] attendance refused: {m_Pc.name} {what}: {refused}");
                    if (type != ATTENDANCE_TYPE.ATTENDANCE_TYPE_MAX && type >= 0) SendAttendance(ATTENDANCE_PROTOCOL.ATTP_UPDATE, type);
                    return;
                }
                SendAttendance(ATTENDANCE_PROTOCOL.ATTP_REWARD, type);
                Console.Out.WriteLine($"[GameServer] attendance: {m_Pc.name} takes {what}: {got}");
            }
        }

        // ---- mail (C2G_MAIL) ----

        /// <summary>A mail's record (MAILREC): id, bit, sender, message, item, count, enchant, level, expiry.</summary>
        static Packet MailRecord(MAIL_PROTOCOL sub, RewardState.Mail m)
            => P(G2C_PROTOCOL.G2C_MAIL).b((int)sub).d(m.mid).b(0).d(0).s(m.sender).s(m.msg).d(m.itemIndex).d(m.count).b(0).b(1).I(m.expire);

        /// <summary>A mail with an item for the character; the client hears of it at once (MP_RECV).</summary>
        void AddMail(string sender, string msg, int index, int count)
        {
            var m = new RewardState.Mail { mid = Rw.nextMid++, sender = sender, msg = msg, itemIndex = index, count = count,
                expire = DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds() };
            Rw.mail.Add(m);
            Send(MailRecord(MAIL_PROTOCOL.MP_RECV, m));
            Console.Out.WriteLine($"[GameServer] mail: {m_Pc.name} gets mail {m.mid} from {sender}: {ItemName(index)} x{count}");
        }

        /// <summary>MP_RECV (mail id) or MP_RECV_ALL: each mail's item into the bag (GiveItem), the mail
        /// gone (MP_DELETE), and what came in the receive popup (MP_READ); a bag without room for an
        /// item that needs a slot keeps the mail (MP_READ with none: message 5001).</summary>
        void HandleMail(MAIL_PROTOCOL sub, Reader r)
        {
            if (m_Pc == null) return;
            lock (Rw)
            {
                List<RewardState.Mail> mails;
                if (sub == MAIL_PROTOCOL.MP_RECV) { int mid = r.d(); mails = Rw.mail.Where(m => m.mid == mid).ToList(); }
                else if (sub == MAIL_PROTOCOL.MP_RECV_ALL) mails = Rw.mail.ToList();
                else { Console.Out.WriteLine($"[GameServer] not answered: C2G_MAIL {sub}"); return; }
                var got = new List<(int index, int count, long uid)>();
                foreach (var m in mails)
                {
                    if (!FitsInBag(m.itemIndex))
                    {
                        Console.Out.WriteLine($"[GameServer] mail refused: {m_Pc.name} mail {m.mid}: the bag is full");
                        continue;
                    }
                    got.Add((m.itemIndex, m.count, GiveItem(m.itemIndex, m.count)));
                    Rw.mail.Remove(m);
                    Send(P(G2C_PROTOCOL.G2C_MAIL).b((int)MAIL_PROTOCOL.MP_DELETE).d(m.mid));
                }
                var read = P(G2C_PROTOCOL.G2C_MAIL).b((int)MAIL_PROTOCOL.MP_READ).b(0).w(got.Count);
                foreach (var (index, count, uid) in got) read.d(index).d(count).I(uid);
                Send(read);
                Console.Out.WriteLine($"[GameServer] mail receive: {m_Pc.name} takes {(got.Count == 0 ? "nothing" : string.Join(", ", got.Select(g => $"{ItemName(g.index)} x{g.count}")))}; {Rw.mail.Count} mails left");
            }
        }

        // ---- coupons (the web part's /shop/Coupon/) ----

        /// <summary>The coupon codes that GameServer knows: stubs/GameServer/Coupons.txt, one "CODE item count" a line.</summary>
        static Dictionary<string, (int item, int count)> Coupons()
        {
            var file = Path.Combine(Tables.root, "stubs", "GameServer", "Coupons.txt");
            var codes = new Dictionary<string, (int, int)>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(file)) return codes;
            foreach (var line in File.ReadAllLines(file))
            {
                var f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 3 && !f[0].StartsWith("#") && int.TryParse(f[1], out int item) && int.TryParse(f[2], out int count)) codes[f[0]] = (item, count);
            }
            return codes;
        }

        /// <summary>A coupon of the account with that user id: a known code, once per account, mails
        /// its item to the account's character in the world; the answer is StoreManager's
        /// {"Result", "Message"}.</summary>
        public static (bool ok, string message) UseCoupon(string userId, string code)
        {
            GameSession s;
            lock (s_ByUser) s_ByUser.TryGetValue(userId ?? "", out s);
            var pc = s?.m_Pc;
            if (pc == null || !World.OnMap(pc.mapId).Contains(s))
                return Coupon(false, userId, code, "Enter the world with a character to use a coupon.");
            if (!Coupons().TryGetValue(code ?? "", out var prize))
                return Coupon(false, userId, code, "This coupon code is not valid.");
            lock (pc.rewards)
            {
                if (s.m_Account.characters.Any(c => c.rewards.coupons.Contains(code.ToUpperInvariant())))
                    return Coupon(false, userId, code, "This coupon has already been used.");
                pc.rewards.coupons.Add(code.ToUpperInvariant());
                s.AddMail("Coupon", $"Coupon {code.ToUpperInvariant()}", prize.item, prize.count);
            }
            return Coupon(true, userId, code, $"Coupon accepted: {ItemName(prize.item)} x{prize.count} has been sent to your mail.");
        }

        static (bool, string) Coupon(bool ok, string userId, string code, string message)
        {
            Console.Out.WriteLine($"[GameServer] coupon {(ok ? "used" : "refused")}: {userId} code {code}: {message}");
            return (ok, message);
        }
    }
}
