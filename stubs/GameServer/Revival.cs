// Stand-in for the game's servers: the character's death and its revival (the revival box's
// town, safe-zone and cash choices).
using System;
using LantaRex;
using MiroZa;
using Util_Network;

namespace GameServer
{
    sealed partial class GameSession
    {
        /// <summary>The character's death, as a killing hit brings it: the dead state (G2C_GSTATE_OPTION
        /// bit0, with the killer's OID) and HP 0 (G2C_UPDATEATTR A_CUR_HP), to itself and to the others
        /// on its map. The client stages the state in waitState/serverState; the killing hit's G2C_SKILL
        /// damage record for the character, sent after this, makes it GState, lays the body down and
        /// opens the revival box (CharAnimator.SkillEventInfo.ApplyDamage).</summary>
        void Die(int killerOid = 0)
        {
            if (m_Pc == null || m_Pc.dead) return;
            m_Pc.dead = true;
            m_Pc.curHp = 0;
            int seen = SendState(killerOid);
            Console.Out.WriteLine($"[GameServer] death: {m_Pc.name} on map {m_Pc.mapId}, killed by object {killerOid}, sent to {seen} others");
        }

        /// <summary>C2G_Etcp_Revival (b revivalType: 0 cash, in place; 1 after the town or safe-zone
        /// teleport): HP and MP back to their maximum (G2C_UPDATEATTR) and the dead state cleared
        /// (G2C_GSTATE_OPTION 0), to itself and to the others on its map. The cash revival takes
        /// GameData's price (gct_general_1 value_18, StarGateManager's CashRevivalPrice) off the red
        /// diamonds and tells the client their new count.</summary>
        void Revive(int revivalType)
        {
            if (m_Pc == null) return;
            if (revivalType == 0)
            {
                int price = Tables.Get<XML_GameData_Table>("Table_GameData").tabledata[0].general_const_value[0].const_value
                    .Find(v => v.const_type == "gct_general_1").value_18;
                if (m_Pc.redDiamond < price)
                {
                    Console.Out.WriteLine($"[GameServer] cash revival refused: {m_Pc.name} has {m_Pc.redDiamond} red diamonds, {price} needed");
                    return;
                }
                int before = m_Pc.redDiamond;
                m_Pc.redDiamond -= price;
                Console.Out.WriteLine($"[GameServer] cash revival: red diamonds {before} -> {m_Pc.redDiamond}");
                Send(P(G2C_PROTOCOL.G2C_ITEM).b((int)j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE).b(0).I(MoneyUid(VelveVio.ITEM_MONEY_TYPE.IMT_DIAMOND_RED))
                    .b((int)INVEN_TYPE.IT_MONEY).w(0).d(m_Pc.redDiamond));
            }
            m_Pc.dead = false;
            m_Pc.curHp = m_Pc.maxHp;
            m_Pc.curMp = m_Pc.maxMp;
            int seen = SendState(0);
            Console.Out.WriteLine(FormattableString.Invariant(
                $"[GameServer] revival: {m_Pc.name} ({(revivalType == 0 ? "cash, in place" : "town or safe zone")}) at ({m_Pc.x / 10.0:0.0}, {m_Pc.z / 10.0:0.0}) on map {m_Pc.mapId}, HP {m_Pc.curHp}/{m_Pc.maxHp}, sent to {seen} others"));
        }

        /// <summary>The character's state (dead or not) and then its HP and MP, to itself and to the
        /// others on its map. At a death the HP goes as the server's HP only (resourceAttr 1: real_hp),
        /// for the shown HP follows the killing hit's damage; at a revival as both.</summary>
        int SendState(int killerOid)
        {
            long state = m_Pc.dead ? (long)CGS.CGSF_DEAD : 0;
            int serverOnly = m_Pc.dead ? 1 : 0;
            Send(P(G2C_PROTOCOL.G2C_GSTATE_OPTION).d(m_Oid).b(1).b(0).I(state).d(killerOid));
            Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_CUR_HP).d(m_Pc.curHp).d(serverOnly));
            if (!m_Pc.dead) Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_CUR_MP).d(m_Pc.curMp).d(0));
            var others = World.OnMap(this);
            foreach (var other in others)
            {
                other.Send(P(G2C_PROTOCOL.G2C_GSTATE_OPTION).d(m_Oid).b(0).b(0).I(state).d(killerOid));
                other.Send(P(G2C_PROTOCOL.G2C_UPDATEATTR).d(m_Oid).b((int)ATTRIBUTE_TYPE.A_CUR_HP).d(m_Pc.curHp).d(serverOnly));
            }
            return others.Count;
        }
    }
}
