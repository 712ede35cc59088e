namespace SelsaLia
{
public struct sServerInfo
{
	public int		serverIdx;				/// 서버 인덱스
	public string	svrName;				/// 서버 이름
	/// <summary>
	/// An IPv4 address packed into an int. Like port, it is in host byte order, so convert it
	/// wherever network order is expected.
	/// </summary>
	public int		addr;					/// IP (Host order)
	public int		port;					/// Port (Host order)
	/// <summary>
	/// A platform bit mask: test it with a bitwise AND, not with equality. A byte holds at most
	/// eight platform bits.
	/// </summary>
	public byte		bit;					/// 각 플랫폼 (1, 2, 4, ...)
	public byte		busyState;				/// 혼잡도
}
}// namespace

namespace LantaRex
{
#region #### ENUMS ####

public enum E_TALK_TYPE
{
	main,
}

/// <summary>
/// The implicit values here do not match E_TASK_TYPE2 (npc_talk is 0 here and 1 there), so convert
/// between the two by name, never by cast.
/// </summary>
public enum E_TASK_TYPE
{
	npc_talk,                                        // NPC와 대화
	npc_kill,                                        // 특정몬스터 잡기
	npc_item,                                        // 아이템 얻기
	npc_destroy,                                     // 타입 일치하는 오브젝트 파괴하기
	item_delivery,                                   // 아이템 전달하기, 기존 호환을 위해 그대로 유지
	item_collect,                                    // 아이템 수집하기(퀘스트 수령후 아이템 반납 가능)
	item_use,                                        // 아이템 사용하기(퀘스트 수령후 아이템 반납 가능)
	pc_DGClear,                                      // 던전(ItemTable:pcDGID) 클리어 하기
	pc_LV,                                           // 레벨(pcLV) 이상 되기
	
}

/// <summary>
/// The values follow the stored numbers shown at right, 0-14. Append new members at the end so
/// stored numbers keep their meaning.
/// </summary>
public enum E_TASK_TYPE2
{                       // 실제 DB 저장된 순서
	npc_kill,                                        // 특정몬스터 잡기										0
	npc_talk,                                        // NPC와 대화											1
	npc_item,                                        // 아이템 얻기 (npc와 관련 없음)							2
	npc_destroy,                                     // 타입 일치하는 오브젝트 파괴하기						3
	item_use,                                        // 아이템 사용하기(퀘스트 수령후 아이템 반납 가능)		4
	item_collect,                                    // 아이템 수집하기(퀘스트 수령후 아이템 반납 가능)		5
	item_delivery,                                   // 아이템 전달하기, 기존 호환을 위해 그대로 유지			6
	item_equip,                                      // 아이템 착용하기                                      7
	pc_DGClear,                                      // 던전(ItemTable:pcDGID) 클리어 하기					8
	pc_LV,                                           // 레벨(pcLV) 이상 되기									9
	pc_movement,                                     // 이동거리                                             10
	pc_movepos,                                      // 위치                                                 11
	quest_start,                                     // 퀘스트 시작                                          12
	npc_item_gain,                                   // npc가 특정 아이템 획득하기                            13
	tutorial_complate,                               //                                                      14
	
}


public enum E_BUFF_ABNORMAL_STATE_TYPE
{
	bast_none,                                       // 없음
	
}

public enum E_BUFF_ATTR_TYPE
{
	a_physical_ac_per,
	a_magic_ac_per,
	
}

public enum E_BUFF_CHAR_STATE_TYPE
{
	cst_bs,                                          // 상태이상(bs_status) Alpha Cdt
	cst_gs,                                          // 좋은(good state) Alpha Cdt
	
}

public enum E_BUFF_CLASS
{
	bc_buff,                                         // 버프:좋은 영향
	bc_curhp,                                        // 일반 발동
	bc_expired,                                      // 일반 발동후 폐기
	bc_overlap,                                      // 중첩 제거
	bc_silent_poison,
	
}

public enum E_BUFF_DIRECTION_TYPE
{
	none,
	bd_color_red,                                    // 게이지 색상
	
}

public enum E_BUFF_PROPERTY
{
	pt_good,                                         // 버프
	pt_debuff,                                       // 상태 이상
	p_debuff,                                        // 포지션 디버프
	
}

public enum E_BUFF_TYPE
{
	bbt_skill,                                       // 스킬 버프
	bbt_item,                                        // 아이템 버프
	
}

public enum E_CLASS
{
	exiless,                                         // 엑사일리스
	lancer,                                          // 랜서
	edgewalker,                                      // 엣지워커
	gunner,                                          // 거너
	
}

public enum E_EXECUTE_TYPE
{
	tet_spawn,                                       // 몬스터 생성
	tet_raid_clear,                                  // 몬스터 잡기
	
}

/// <summary>
/// Each value is a single bit, so values can be combined: a_curhp | a_physical_ac = 5. The next
/// member would take 64. Without [Flags], ToString on a combination prints only the number.
/// </summary>
public enum E_ITEM_ATTR_TYPE
{
	none = 0,
	a_curhp = 1,                                     // 대체 에너지 증가
	a_curmp = 2,                                     // 에너지 증가
	a_physical_ac = 4,                               // 물리 방어력 증가
	a_magic_ac = 8,
	a_physical_dmg = 16,
	a_magic_dmg = 32,
	
}

/// <summary>
/// Starts at 1, so an unset value (0) matches no member. The numbering differs from
/// VelveVio.ITEMSUBTYPE: isc_potion is 21 here and ISC_POTION is 1 there, so map between them by
/// name.
/// </summary>
public enum E_ITEM_SUB_TYPE
{
	isc_gold = 1,                                    // 골드
	isc_topaz,                                       // SP
	isc_red_diamond,                                 // 다이아 붉은색
	isc_blue_diamond,                                // 다이아 파란색
	isc_mileage,                                     // 마일리지
	isc_friend_coin,                                 // 동료의 증표
	isc_honor_coin,                                  // 명예의 증표
	isc_guild_coin,                                  // 길드코인
	isc_sword,                                       // SWORD
	isc_spear,                                       // SPEAR
	isc_longsword,                                   // DUALSWORD
	isc_gun,                                         // ROGUE RIFLE STAFF
	isc_head,                                        // HELMET
	isc_glove,                                       // GLOVES
	isc_chest,                                       // ARMOR
	isc_boots,                                       // BOOTS
	isc_ring,
	isc_necklace,
	isc_earring,
	isc_costume,
	isc_potion,
	isc_spirit_bullet,
	isc_maphr,
	isc_quest,
	isc_skill_point_book,
	isc_transcend_stone,                             // 초월석
	isc_weapon_enchant_scroll_bless,                 // 강화 축복의 주문서(무기용)
	isc_weapon_enchant_scroll,                       // 강화의 주문서(무기용)
	isc_armor_enchant_scroll_bless,                  // 강화 축복의 주문서(방어구용)
	isc_armor_enchant_scroll,                        // 강화의 주문서(방어구용)
	isc_accessory_enchant_scroll_bless,              // 강화 축복의 주문서(액세서리용)
	isc_accessory_enchant_scroll,                    // 강화의 주문서(액세서리용)
	isc_grade_up_stone_weapon,                       // 진화석(무기용)
	isc_grade_up_stone_armor,                        // 진화석(방어구용)
	isc_grade_up_stone_accessory,                    // 진화석(장신구용)
	isc_floatstone_weapon,                           // 각성 파편(무기)
	isc_floatstone_armor,                            // 각성 파편(방어구)
	isc_floatstone_accessory,                        // 각성 파편(장신구)
	isc_signature_skill_up_stone,                    // 시그니쳐 스킬강화
	isc_dungeon_cleanup,                             // 던전 소탕 티켓
	isc_raid_dungeon_ticket,                         // 공격대 던전 입장권
	isc_guardian_card,                               // 가디언 카드
	
}

/// <summary>
/// qt_none is 0, so an unset quest type reads as none.
/// </summary>
public enum E_QUEST_TYPE
{
	qt_none,
	qt_main,
	qt_sub,
	
}

public enum E_SKILL_EFFECT_TARGET_TYPE
{
	sett_self,                                       // 나 자신
	sett_target,                                     // 타겟
	sett_self_circle,                                // 원형 범위(나 자신)
	sett_target_circle,                              // 원형 범위(타겟)
	sett_self_sector_to_target,                      // 앞쪽 부채꼴 범위
	sett_self_rectangle_to_target,                   // 앞쪽 직사각형 범위
	sett_target_coordinate_circle,                   // 좌표 범위 원형 범위(데미지를 입히는 오브젝트나 몬스터)
	E_ALLY,                                          // 아군
	
}

public enum E_SKILL_TARGET_CLASS
{
	stc_our,                                         // 아군 동맹원
	stc_party,                                       // 파티원
	stc_enemy,                                       // 적
	
}

#endregion
}// namespace
