using System;
using MiroZa;
using UnityEngine;

namespace MiroZa
{
#region #### ENUMS ####

/// <summary>
/// Ids are implicit and positional, running from C2G_TEST_PACKET = 0 to C2G_END = 38. The closed
/// and reserved entries stay so that every later id keeps its number.
/// </summary>
public enum C2G_PROTOCOL
{
	#region ##### 과거 로그인 패킷 #######
	C2G_TEST_PACKET,
	C2L_CONNECT,
	C2L_ENTERLOBBY,
	C2L_REENTERLOBBY,
	C2L_EXITLOBBY,		/// 닫힌 프로토콜....틀 유지를 위해서 인덱스만 작성
	C2L_RESERVED_01,	/// 닫힌 프로토콜....틀 유지를 위해서 인덱스만 작성
	C2L_RESERVED_02,	/// 닫힌 프로토콜....틀 유지를 위해서 인덱스만 작성
	C2L_RESERVED_03,	/// 닫힌 프로토콜....틀 유지를 위해서 인덱스만 작성
	C2L_RESERVED_04,	/// 닫힌 프로토콜....틀 유지를 위해서 인덱스만 작성
	#endregion
	
	#region ####### 게임 서버 패킷 ########
	/// <summary>
	/// The game-server block starts at 9 because the nine login entries above still occupy 0-8.
	/// </summary>
	C2G_R_PING,
	C2G_PING,
	C2G_CONNECT,
	C2G_LOGIN,
	C2G_LOGIN_EX,
	C2G_NEWPC,
	C2G_DELETEPC,
	C2G_LOADPC,
	C2G_START,
	C2G_RESTART,	// 마을로 다시 돌려 놓기 
	C2G_GAMEEXIT,
	C2G_PCMOVE,
	C2G_SKILL,
	C2G_TARGET,
	C2G_CHAT,
	C2G_ITEM,
	C2G_ETC,
	
	C2G_R_TELEPORT,
	C2G_QUEST,
	C2G_PARTY,
	C2G_FRIEND,
	C2G_MAIL,
	C2G_GUARDIAN,
	C2G_CRAFT,
	C2G_SYSTEM_GUIDE,

	C2G_ACHIEVEMENT,

	/// <summary>
	/// Kept at 35 so that C2G_PK stays 36 and C2G_ATTENDANCE stays 37.
	/// </summary>
	C2L_RESERVED_05,		/// 닫힌 프로토콜....틀 유지를 위해서 인덱스만 작성
	C2G_PK,
	C2G_ATTENDANCE,		// 출석 관련

	/// <summary>
	/// The last member, equal to the number of ids before it (38). New ids go above it.
	/// </summary>
	C2G_END,
	#endregion 
}


/*************************************************
 *             G2E_LOGINANSWER - 로그인 응답             *
 ************************************************/

public enum ANSWER
{        // IdState에서 =1 하여 Error처리를 쉽게한다.
	// - general
	ANS_OK = 0,
	/// <summary>
	/// Every later answer is implicit and counts up from here, so only ANS_OK is 0 and any nonzero
	/// value is an error. Inserting a member shifts every code after it.
	/// </summary>
	ANS_ERR = 1,
	ANS_ERR_NONE,
	
	// - login
	ANS_ERR_AUTH,
	ANS_ERR_DB,
	ANS_ERR_DELETEDUSER_AUTH,
	ANS_ERR_DELETEDUSER_DB,
	ANS_ERR_WRONGID,
	ANS_ERR_WRONGPWD,
	ANS_ERR_WRONGNAME,
	ANS_ERR_RESERVEDNAME,
	ANS_ERR_OCCUPIEDNAME,
	ANS_ERR_RESTRICTEDIP,
	ANS_ERR_PENDINGPACKET,
	ANS_ERR_SAMEUSER,
	ANS_ERR_BLOCKEDUSER_AUTH,
	ANS_ERR_BLOCKEDUSER_DB,
	ANS_ERR_EXITLOBBY,
	ANS_ERR_LOBBYEXPIRED,
	ANS_ERR_NEEDTOCREATEUSER,
	ANS_ERR_USERLOADINGFAILED,
	ANS_ERR_LOGINLATER,
	ANS_ERR_NOTONSERVICE,
	
	// - connect
	ANS_ERR_UNDERADMIN,
	ANS_ERR_WRONGTIMESTAMP,
	ANS_ERR_BLOCKEDIP,
	ANS_ERR_NOTONLOBBY,
	
	// - user characteristics
	ANS_ERR_WRONGCLASS,
	ANS_ERR_USERALREADYCREATED,
	ANS_ERR_WRONGPROPERTY,
	ANS_ERR_WRONGFORCECLASS,
	
	// - extra
	ANS_ERR_LOBBYCLEAR,
	ANS_ERR_USER_DISCONN,
	ANS_ERR_BLOCKED,
	ANS_ERR_RESTART_DELAY,
	
	/// <summary>
	/// These underscored names are separate codes, not aliases: ANS_ERR_WRONG_NAME is 37 while
	/// ANS_ERR_WRONGNAME is 9.
	/// </summary>
	ANS_ERR_ALREADY_DELETED,
	ANS_ERR_WRONG_PASSWORD,
	
	ANS_ERR_WRONG_NAME,
	ANS_ERR_RESERVED_NAME,
	ANS_ERR_OCCUPIED_NAME,
	ANS_ERR_RESTRICTED_IP,
	ANS_ERR_PENDING_PACKET,
}


/// <summary>
/// Bit indices (CGS_, 0-25) and masks (CGSF_) share this ulong enum, so a raw value is ambiguous: 2
/// is both CGS_COMBAT and CGSF_DRAW. Test masks with a bitwise AND.
/// </summary>
public enum CGS : ulong
{
	CGS_DEAD				= 0,				// 일반상태
	CGS_DRAW				= 1,
	CGS_COMBAT				= 2,
	CGS_HASLOOT				= 3,
	CGS_LOOTING				= 4,
	CGS_HIDDEN				= 5,
	CGS_IMMUNETODAMAGE		= 6,
	CGS_MOVEHALT			= 7,
	CGS_FLY					= 8,
	CGS_AGGRESSIVE			= 9,
	CGS_GM					= 10,
	CGS_SHOULDBEDELETED		= 11,
	CGS_PASSIVE				= 12,
	CGS_OPEN				= 13,
	CGS_BOUND				= 14,
	CGS_COMPLETE_DISAPPEAR	= 15,
	CGS_ROOT				= 16,
	CGS_INVINCIBILITY		= 17,
	CGS_ENCHANT_100			= 18,
	CGS_PK_ON				= 19,					// 행정창 상태
	CGS_PING_OFF			= 20,			// 약한 거절 >> 행정창 상태를 이어가다 중복 삭제시 행정창을 초기화할때 죽도록 하기 위해 추가.
	CGS_TRADE				= 21,
	CGS_INVISIBLE_GM		= 22,
	CGS_PK_OFFENDER			= 23,			// 약한 PK속성
	CGS_PK_MURDERER			= 24,			// 강한 PK속성
	CGS_PK_CANT				= 25,			// 명백한 PK속성

	// flags
	CGSF_NONE				= 0,
	CGSF_DEAD				= 1 << (int)CGS.CGS_DEAD ,				// 일반상태
	/// <summary>
	/// The literal 1 is an int, so these shifts are 32-bit: CGSF_COMBAT = 1 &lt;&lt; 2 = 4, and
	/// CGSF_PK_CANT = 1 &lt;&lt; 25 = 33554432. An index of 31 would give a negative int that
	/// cannot become ulong, and 32 would wrap to 1, so bits from 31 up need 1ul.
	/// </summary>
	CGSF_DRAW				= 1 << (int)CGS.CGS_DRAW ,
	CGSF_COMBAT				= 1 << (int)CGS.CGS_COMBAT ,
	CGSF_HASLOOT				= 1 << (int)CGS.CGS_HASLOOT ,
	CGSF_LOOTING				= 1 << (int)CGS.CGS_LOOTING ,
	CGSF_HIDDEN				= 1 << (int)CGS.CGS_HIDDEN ,
	CGSF_IMMUNETODAMAGE		= 1 << (int)CGS.CGS_IMMUNETODAMAGE ,
	CGSF_MOVEHALT			= 1 << (int)CGS.CGS_MOVEHALT ,
	CGSF_FLY                    = 1 << (int)CGS.CGS_FLY ,
	CGSF_AGGRESSIVE			= 1 << (int)CGS.CGS_AGGRESSIVE ,
	CGSF_GM					= 1 << (int)CGS.CGS_GM ,
	CGSF_SHOULDBEDELETED		= 1 << (int)CGS.CGS_SHOULDBEDELETED ,
	CGSF_PASSIVE				= 1 << (int)CGS.CGS_PASSIVE ,
	CGSF_OPEN				= 1 << (int)CGS.CGS_OPEN ,
	CGSF_BOUND				= 1 << (int)CGS.CGS_BOUND ,
	CGSF_COMPLETE_DISAPPEAR	= 1 << (int)CGS.CGS_COMPLETE_DISAPPEAR ,
	CGSF_ROOT				= 1 << (int)CGS.CGS_ROOT ,
	CGSF_INVINCIBILITY		= 1 << (int)CGS.CGS_INVINCIBILITY ,
	CGSF_ENCHANT_100			= 1 << (int)CGS.CGS_ENCHANT_100 ,
	CGSF_PK_ON				= 1 << (int)CGS.CGS_PK_ON ,					// 행정창 상태
	CGSF_PING_OFF			= 1 << (int)CGS.CGS_PING_OFF ,			// 약한 거절 >> 행정창 상태를 이어가다 중복 삭제시 행정창을 초기화할때 죽도록 하기 위해 추가.
	CGSF_TRADE				= 1 << (int)CGS.CGS_TRADE ,
	CGSF_INVISIBLE_GM		= 1 << (int)CGS.CGS_INVISIBLE_GM ,
	CGSF_PK_OFFENDER			= 1 << (int)CGS.CGS_PK_OFFENDER ,			// 약한 PK속성
	CGSF_PK_MURDERER			= 1 << (int)CGS.CGS_PK_MURDERER ,			// 강한 PK속성
	CGSF_PK_CANT				= 1 << (int)CGS.CGS_PK_CANT ,			// 명백한 PK속성

	//원본파일에서 CGS값 32보다 큰 값이 정의 되있는데 64비트까지 표현하기 위해서 값 변경
	//값이 변경됬음을 알려주기 위해서 CGSF_를 조합된 값으로 정의합니다
	//상위배열 서버에서 따로 설정하던 값들.
	CGSF_CANNOTMOVE			= 1ul << 63 ,
	CGSF_CANNOTSKILL			= 1ul << 63 ,
	CGSF_FORCE_MOVE			= 1ul << 63 ,
}

/// <summary>
/// AT_NIL (0) is also what an unset field holds.
/// </summary>
public enum ATTACK_TYPE
{
	AT_NIL = 0,
	AT_PHYSICAL,	// = 1
	AT_MAGIC		// = 2
}


public enum ATTRIBUTE_TYPE
{        // Add order of ATTRIBUTE_TYPE, please add ScriptData to UIItemModifierView.Start() equal to correct order
	A_NONE							= 0,		// 순수한 Default Attribute 값
	A_MOVE_SPEED_BASE_RUN			= 1,		// 캐릭기본 달리기 이동속도 값
	A_MOVE_SPEED_BASE_WALK			= 2,		// 캐릭기본 걷기 이동속도 값
	A_MOVE_SPEED					= 3,		// = 이동 속도(+ ?% )
	A_ATTACK_SPEED_BASE				= 4,		// 1초에 1회 공격(기본 값) 의미
	A_ATTACK_SPEED					= 5,		// = 공격 속도(+ ?% )
	A_PHYSICAL_DMG					= 6,		// (1) = 물리 공격력
	A_PHYSICAL_DMG_PER				= 7,		// (2)
	A_MAGIC_DMG						= 8,		// (3) = 마법 공격력
	A_MAGIC_DMG_PER					= 9,		// (4)
	A_PHYSICAL_AC					= 10,		// (5) = 물리 방어력
	A_PHYSICAL_AC_PER				= 11,		// (6)
	A_MAGIC_AC						= 12,		// (7) = 마법 방어력
	A_MAGIC_AC_PER					= 13,		// (8)
	A_DMG_ALL_PER					= 14,		// 최종 데미지 증감(%) ex) 스킬의 데미지를 깍고자 할 때, 이곳에 적용
	A_DMG_ALL_REDUCED_PER			= 15,		// 데미지 감소(%)
	A_DMG_DISREGARD					= 16,		// ? 몬스터 두개의 책에서 몹 탐색 범위고 인식 범위는 일치 참조 중
	A_DMG_FIXED_DECREASE			= 17,		// ? 몬스터 JK011_1_Default_Monster.xml 에서 몹 탐색 범위 값 참조 중
	A_CUR_HP						= 18,		// = HP(최대치 초과 불가)
	A_CUR_MP						= 19,		// = MP(최대치 초과 불가)
	A_MAX_HP						= 20,		// (9)	// = 최대 HP
	A_MAX_HP_PER					= 21,		// (10)
	A_MAX_MP						= 22,		// (11) // = 최대 MP
	A_MAX_MP_PER					= 23,		// (12)
	A_MP_REDUCED_PER				= 24,		// 마나 소모 감소 스킬 시전 시e 마나 소비에 영향 주는 요소
	A_HP_ABSORB						= 25,		// 피흡(HP Absorb)
	A_CRITICAL_PROB					= 26,		// (13) // = 크리티컬 확률
	A_CRITICAL_PROB_PER				= 27,		// (14)
	A_CRITICAL_PROB_RESIST			= 28,		// (15) // = 크리티컬 확률 저항
	A_CRITICAL_PROB_RESIST_PER		= 29,		// (16)
	A_CRITICAL_DMG					= 30,		// (17) // = 크리티컬 데미지(+ ?%)
	A_CRITICAL_DMG_RESIST			= 31,		// ? ItemCombatTable.txt 에만 적용되어있음. 스킬 임팩트에서 근접하게 사용되긴 하는데...
	A_PENETRATE						= 32,		// 관통력
	A_RESILIENCE					= 33,		// 회피력
	A_ACCURACY						= 34,		// (18) // = 명중
	A_ACCURACY_PER					= 35,		// (19)
	A_DODGE							= 36,		// (20) // = 회피
	A_DODGE_PER						= 37,		// (21)
	A_RECOVERY_HP					= 38,		// = HP 회복력(+ ?%) // 방치형 던전시 재화창에 있는 Heal 씀. 물약 or hp회복하는 스킬 타격을 해도 hp 0되면 hp회복 의미없음
	A_RECOVERY_MP					= 39,		// = MP 회복력(+ ?%) // 방치형 던전시 재화창에 있는 Energe1 씀. 물약 or mp회복하는 스킬 타격을 해도 mp 0되면 mp회복 의미없음
	A_STUN_RESIST					= 40,		// = 스턴 저항력 (n %)
	A_SLOW_RESIST					= 41,		// = 슬로우 저항력 (n %)
	A_GOLD_INC						= 42,		// = 골드 획득량(+ ?%)
	A_EXP_INC						= 43,		// = 경험치 획득량(+ ?%)
	
	A_SKILL_COOLTIME_DEC			= 44,		// skill_cooltime(n 감소) 재참조 요구 skilltimecheck에 사용함. // PC_Skill_Attack_psi1의 스킬 퍼블릭 인터페이스 타입 4의 함수 // 인게임에 비율이 감소되는 개념으로 나옴. 6 -> (6초) -> (5.9초 - 100% 스킬쿨,  0% 감소)
	A_LEVEL							= 45,		// = 캐릭터 레벨
	A_EXP							= 46,		// = 경험치
	A_MP_ABSORB						= 47,		// = MP 흡수(리턴 되는 값)
	A_REFLECTION_DAMAGE_PER			= 48,		// (22) = 피어슬 생존전략시 발동되어 체력 착감와 적에게 적용하는 값 // 비율만큼 나에게 데미지 전달 때린놈이 내 hp 크리티컬 데미지까지 계산됨. // ? 명시 되는것 보다 더 해야 적용 되는것 같음. // 방어구 세팅에서는 10초간 10% 반피
	A_AGGRO_PER						= 49,		// (23) = 타겟의 계수. 평소에 0인 상태('사정거리' - '감지거리' 가 끝날 때  제로 상태로) 따라감 // 감지거리 밖에서 타격을 입으면 어그로는 올라가나 쫒아오진 않음.
	
	A_DMG_PER						= 50,		// (9)	// (??) 파일상에 ?% 로만 수정하고 수치에 max는 명시 안함(what about onextremediv)	// 대상자 이전 스킬 임팩트 파일에 파라미터인 ItemAttrType
	A_AC_PER						= 51,		// (10)
	A_DMG							= 52,		// 데미지 증감(+-
	A_ITEM_DROP_INC					= 53,		// 아이템 획득량(%) 		// 등급이 올라갈수록 아이템 드랍률 증가.
	A_PHYSICAL_DMG_INC				= 54,		// 물리 공격력 증감	// 버프 등으로 증감량만 적용되는 경우에	예) 스킬 1번 사용 시 몬스터의 공격력이 감소 된 상태 연출	// 기본적으로 몹들이 가지고 있는 공격력이며, 스킬의 데미지에 영향을 주진 않는다.
	A_MAGIC_DMG_INC					= 55,		// 마법 공격력 증감
	A_PHYSICAL_AC_INC				= 56,		// 물리 방어력 증감
	A_MAGIC_AC_INC					= 57,		// 마법 방어력 증감
	A_DMG_INC						= 58,		// 최종 데미지 증감		// ji071_7 버프, ji071_6 버프 const.ini에 등록된 스킬 버프.
	A_TARGET_COUNT_INC				= 59,		// 대상자 수
	A_MP_ABSORB_BY_CRITICAL			= 60,		// 크리티컬 히트 시 MP 회수
	A_DOUBLE_DMG_PROB_BY_DEFAULT_SKILL	= 61,	// 평타 추가 타격 발동 확률
	A_PVP_DMG_INC					= 62,		// PVP 스킬 데미지(+ ?%)///
	A_PVP_DMG_DEC					= 63,		// PVP 스킬 데미지(- ?%)///
	/// <summary>
	/// One past the highest attribute (63), so it can size a per-attribute array of 64 entries. A
	/// new attribute takes 64, and this value then moves up.
	/// </summary>
	A_ATTR_MAX						= 64,
}

/// <summary>
/// The values are implicit, 0-7 in listed order: A_GM is 4 and A_SUPERADMIN is 7. A_RESERVED1 holds
/// 2 so that A_OBSERVER and the levels above it keep their numbers.
/// </summary>
public enum AdminType
{
	A_USER			= 0,
	A_BLOCKED,
	A_RESERVED1,
	A_OBSERVER,
	A_GM,
	A_LGM,
	A_ADMIN,
	A_SUPERADMIN
}

#endregion
}// namespace

namespace VelveVio
{
/// <summary>
/// Starts at 0, so an unset value reads as ISC_RANDOM_BOX_ITEM. Members after ISC_POTION are
/// implicit and the trailing numbers only describe them, so inserting one shifts every later value.
/// </summary>
public enum ITEMSUBTYPE
{
	ISC_RANDOM_BOX_ITEM = 0,
	ISC_POTION = 1,
	ISC_SKILL_POINT_BOOK,								//	2
	ISC_TELEPORT_SCROLL,								//	3
	ISC_BUFF,											//	4
	ISC_DUNGEON_CLEANUP,								//	5  DK_05_BUG_6235 Add since 2015.12.16
	ISC_INFINITY_TOWER_DUNGEON_MOP_UP_TICKET,			//	6
	ISC_RAID_DUNGEON_TICKET,							//	7
	ISC_WEAPON_ENCHANT_SCROLL,							//	8
	ISC_WEAPON_ENCHANT_SCROLL_BLESS,					//	9
	ISC_ARMOR_ENCHANT_SCROLL,							//	10
	ISC_ARMOR_ENCHANT_SCROLL_BLESS,						//	11
	ISC_ACCESSORY_ENCHANT_SCROLL,						//	12
	ISC_ACCESSORY_ENCHANT_SCROLL_BLESS,					//	13
	ISC_MAPHR,											//	14 // STONE_UPDATE_201609
	ISC_FLOATSTONE_WEAPON,								//	15
	ISC_FLOATSTONE_ARMOR,								//	16
	ISC_FLOATSTONE_ACCESSORY,							//	17
	ISC_GRADE_UP_STONE_WEAPON,							//	18
	ISC_GRADE_UP_STONE_ARMOR,							//	19
	ISC_GRADE_UP_STONE_ACCESSORY,						//	20
	ISC_TRANSCEND_STONE,								//	21	// STONE_UPDATE_201609
	ISC_SIGNATURE_SKILL_UP_STONE,						//	22

	ISC_GUARDIAN_PIECE,									//	23	// 가디언 조각
	ISC_GUARDIAN_SUMMON_TICKET,							//	24	// 가디언 소환권
	ISC_GUARDIAN_CARD,									//	25	// 가디언 카드

	ISC_SPIRIT_BULLET,									//	26 	총격 정령 소환 리필
};

public enum ITEM_EQUIP_SLOT
{
	BASE = 0,
	WEAPON,
	HEAD,
	ARMOR,
	GLOVES,
	BOOTS,
	BELT,
	NECKLACE,
	EARRING1,
	EARRING2,
	RING1,
	/// <summary>
	/// RING2 shares RING1's value of 10, so WING continues at 11, COSTUME at 12, HPPOTION at 13 and
	/// MPPOTION at 14.
	/// </summary>
	RING2 = RING1,
	WING,
	COSTUME,
	HPPOTION,
	MPPOTION
};

public enum INVEN_TAB_TYPE
{
	WEAPON,
	ARMOR,
	ACCESSORY,
	GENERAL,
	COSTUME,
	MONEY,
	NONE,		// in no tab
};

/// <summary>
/// E_NONE is 0, so an unset value means no item type; real types start at 1.
/// </summary>
public enum E_ITEM_TYPE
{
	E_NONE,
	E_SWORDANDSHILD,//(sword)
	E_SPEAR,//(spear)
	E_DUALSWORD, //(longsword)
	E_ROGUE, //(gun)
	E_RIFLE, //(rifle)
	E_STAFF, //(staff)
	E_HELMET, //(head)
	E_ARMOR, //(chest)
	E_GLOVES, //(glove)
	E_BOOTS, //(boots)
	E_NECKLACE, //(necklace)
	E_EARRING, //(earring)
	E_RING, //(ring)
	E_COSTUME, //(costume)
};


/// <summary>
/// IMT_DIAMOND_BLUE to IMT_COIN_GUILD follow IMT_DIAMOND_RED implicitly (14003-14008). IMT_PK_POINT
/// is pinned to 14013, which leaves 14009-14012 unnamed.
/// </summary>
public enum ITEM_MONEY_TYPE
{
	IMT_NONE = 0,
	IMT_GOLD = 14001,
	IMT_DIAMOND_RED = 14002,
	IMT_DIAMOND_BLUE,//						14003
	IMT_TOPAZ,//							14004
	IMT_COIN_FRIENDSHIP,//					14005
	IMT_MILEAGE,//							14006
	IMT_COIN_HONOR,							// 					14007
	IMT_COIN_GUILD,							// 					14008
	IMT_PK_POINT = 14013,				//					14013
};

/// <summary>
/// Indices and masks share this enum. The BSF_ values are 1, 2, 4 and 8, so BSF_TRANSFORM (1)
/// equals BS_CHAOS and BSF_CHAOS (2) equals BS_TRANSFORMDEBUFF. Inside the initializers, members
/// act as int, which lets the shift compile without a cast.
/// </summary>
public enum BUFF_STATE
{
	BS_TRANSFORM,
	BS_CHAOS,
	BS_TRANSFORMDEBUFF,
	BS_SILENCE,
	
	BSF_TRANSFORM				= 1 << BUFF_STATE.BS_TRANSFORM,
	BSF_CHAOS					= 1 << BUFF_STATE.BS_CHAOS,
	BSF_TRANSFORMDEBUFF			= 1 << BUFF_STATE.BS_TRANSFORMDEBUFF,
	BSF_SILENCE					= 1 << BUFF_STATE.BS_SILENCE
};

/// <summary>
/// Grouped in blocks with pinned starts (1, 51, 102, 151, 200, 300, 1000). Members after a block's
/// first are implicit, so inserting one shifts only the rest of that block. Each down member shown
/// is its up member plus 100: BT_ATTACK_UP_PER 2 becomes BT_ATTACK_DOWN_PER 102, and BT_MAX_HP_UP
/// 51 becomes BT_MAX_HP_DOWN 151.
/// </summary>
public enum BUFF_TYPE
{
	BT_INIT						=  0,
	BT_HEAL						=  1,
	BT_ATTACK_UP_PER			=  2,
	BT_DEFENCE_UP_PER			=  3,
	BT_RESIST_UP_PER			=  4,
	BT_EVADE_UP_PER				=  5,
	BT_CRITICAL_RATE_UP_PER		=  6,
	BT_CRITICAL_DMG_UP_PER		=  7,
	BT_MOVE_SPEED_UP_PER		=  8,
	BT_DAMAGE_REDUCE_PER		=  9,
	BT_KILL_HEAL_PER			= 10,

	BT_SKILL_COOL_PER			= 11,

	BT_STAGE_ATTACK_UP_PER		= 12,
	BT_STAGE_DEFENCE_UP_PER		= 13,
	BT_STAGE_MAX_HP_UP_PER		= 14,

	BT_MAX_HP_UP				= 51,
	BT_ATTACK_UP,
	BT_DEFENCE_UP,
	BT_RESIST_UP,

	BT_ATTACK_DOWN_PER			=	102,
	BT_DEFENCE_DOWN_PER,
	BT_RESIST_DOWN_PER,
	BT_EVADE_DOWN_PER,
	BT_CRITICAL_RATE_DOWN_PER,
	BT_CRITICAL_DMG_DOWN_PER,
	BT_MOVE_SPEED_DOWN_PER,

	BT_MAX_HP_DOWN				= 151,
	BT_ATTACK_DOWN,
	BT_DEFENCE_DOWN,
	BT_RESIST_DOWN,
	
	BT_KNOCK_BACK				= 200,
	BT_FALL_DOWN,
	BT_STUN,
	BT_PROVOKE,
	BT_PULL,
	BT_JUMP_KNOCK_BACK,
	BT_PUSH_NORMAL,
	BT_PUSH_WALL,

	BT_BARRIER_PER				= 300,
	BT_INVINCIBLE,
	BT_AUTO_SKILL,
	BT_ABSOLUTE_INVINCIBLE,
	BT_PHASE			= 1000
};

/// <summary>
/// NONE is -1, so an unset value (0) reads as BASE, not NONE.
/// </summary>
public enum MONSTERTYPE
{
	NONE			=  -1,
	BASE			=  0,
	NAMED,
	BOSS
};

/// <summary>
/// The values are implicit, 0-21 in listed order. Blank lines skip no numbers, so CRITICAL is 8 and
/// GOLD_INC is 16.
/// </summary>
public enum COMBAT_RATE_TYPE
{
	PDAMAGE,
	MDAMAGE,
	PDEFENSE,
	MDEFENSE,
	MAXHP,
	MAXMP,
	ATTACK_SPEED,
	MOVE_SPEED,

	CRITICAL,
	CRITICAL_RESIST,
	CRITICAL_DAMAGE_INC,
	CRITICAL_DAMAGE_DEC,
	DAMAGE_INC,
	DAMAGE_DEC,
	ACCURACY,
	EVADE,

	GOLD_INC,
	COOLTIME_DEC,
	HP_RECOVERY,
	MP_RECOVERY,

	HP_ABSORB,
	MP_ABSORB
};

/// <summary>
/// NONE is last (4), so an unset value is NUMBERING, not NONE.
/// </summary>
public enum STRINGFORMATTYPE
{
	NUMBERING,
	PER,
	PLUS,
	MINUS,
	NONE
};
}// namespace
