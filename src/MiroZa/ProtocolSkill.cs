namespace MiroZa
{
    /// <summary>
    /// The casting steps use values 0 to 3 in order: ready, loop, execute ready, execute.
    /// </summary>
    public enum SKILL_PROTOCOL
    {
        SP_CASTING_READY = 0,								// 캐스팅 준비

        SP_CASTING_LOOP,									// 캐스팅 루프 

        SP_EXECUTE_READY,									// 스킬 발동 준비

        SP_EXECUTE,											// 스킬 발동 

        SP_CANCEL_CASTING,									// 캐스팅 캔슬

        SP_CANCEL_EXECUTE,

        SP_LOAD,
        SP_INSERT,
        SP_DELETE,
        SP_LEVEL_UP,
        SP_LEARN,

        SP_INIT,
        SP_LOAD_COMPLETE,

        // Request names of the send side, numbered as the codes above.
        SKILL_READY_EXECUTE = SP_EXECUTE_READY,
        SKILL_EXECUTE = SP_EXECUTE,
        SKILL_LEARN = SP_LEARN,
        SKILL_INIT = SP_INIT
    };

    // 스킬 실행 플래그
    // 스킬 실행 결과
    public enum SKILL_EXECUTE_FLAG
    {
        /// <summary>
        /// These are bit values that can be ORed together.
        /// </summary>
        SEF_SUCCESS = 0x00000001,							// 성공함
        SEF_PRE_EXECUTE = 0x00000002,						// 시전준비중 ( 캐스팅 컬쳐 전단계 )
    }

    public enum SKILL_EFFECT
    {
        /// <summary>
        /// Values are implicit from 0x00 and shared with the server, which puts SE_PASSIVE at 30.
        /// </summary>
        SE_DAMAGE = 0x00,									// 데미지 줌
        SE_KNOCK_DOWN,										// 넉다운	
        SE_AIRBORNE,										// 공중에 띄운다.
        SE_LINK_STUN,										// 대상 전체에게 공유함
        SE_DAMAGE_LINK,										// 설정한 대상에게만 데미지 공유

        SE_SUMMON_DAMAGE,									// 설정한 소환수에게 공유

        SE_STUN,											// blade step 에서 사용함
        SE_BUFF,											// 버프 ( 직선형 스킬에서만 다수에게 적용가능 )

        SE_CANCEL_CASTING,									// 캔슬됨
        SE_AGGRO_RESET,
        SE_DEBUFF,											// 디버프 ( 직선형 스킬에서만 다수에게 적용가능 )

        SE_BUFF_PARTY_OBJECT,								// 자기자신 혹은 파티 혹은 소환수에게 버프 줌
        SE_BUFF_PARTY_OBJECT_HEALING,						// 힐

        SE_SUMMON_OBJECT,									// 소환수 생성	
        SE_SUMMON_HEALING,									// 소환수 힐

        SE_DAMAGE_OBJECT,									// 소환수가 스킬사용
        SE_DAMAGE_TARGET_MAX_HP,							// 시전자의 최대 HP 비례로 데미지

        SE_DAMAGE_BY_TARGET_AC,								// AC 만큼 데미지 줌
        /// <summary>
        /// SE_CANCEL_BUFF (18) and SE_BUFF_RELEASE (20) share a description but are separate codes.
        /// </summary>
        SE_CANCEL_BUFF,										// 버프 해제

        SE_HP,												// 현재 HP 비례 데미지

        SE_BUFF_RELEASE,									// 버프 해제

        SE_INSTANT_DEATH, 									// 즉사
        SE_BUFF_HP,											// 버프 HP
        SE_GEM_EFFECT,										// 뱅글 젬 레벨없이 매니저에서 자동으로 타입 처리함
        SE_REVIVAL,											// 부활

        SE_BUFF_CURHP,										// 현재 HP 증가

        SE_BUFF_DAMAGE,										// 다음 데미지 x 증가, 아공 데미지 차감

        SE_DAMAGE_TARGET_HPPER,								// 대상의 HP 퍼센티지 감소
        // 내 cur hp 에 비례하여 대상의 hp 를 감소되고 나의 cur hp 를 lev 퍼센테이지로 회복시키는 스킬.

        SE_DAMAGE_FIX,										// 고정된 수치 데미지

        SE_BUFF_FREEZING,									// 빙결 버프

        SE_PASSIVE,											// 패시브

        /// <summary>
        /// SE_END is fixed at 0xFF (255) rather than one past SE_PASSIVE, and every effect code
        /// stays below it.
        /// </summary>
        SE_END = 0xFF,
    }
}
