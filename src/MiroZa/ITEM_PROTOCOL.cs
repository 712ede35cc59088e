namespace MiroZa
{
    // 아이템 프로토콜
    public enum ITEM_PROTOCOL
    {
        /// <summary>
        /// Values are implicit and shared with the server. New requests go after
        /// IP_TRADE_UNREGISTER_ITEM so that existing codes keep their numbers.
        /// </summary>
        IP_LOAD = 0,				//SIS					
        IP_INSERT,				//SA
        IP_DELETE,				//SA
        IP_MOVE,					//C
        IP_MOVESLOT,				//S
        IP_MOVEINVEN,			//SA		
        IP_EXSLOT,				//SA	
        IP_DISCARD,				//C		
        IP_COLLECT,				//SIS
        IP_RELEASE,				//S3	
        IP_USE,					//SA			
        IP_BUY_STORE,				//SA
        IP_SELL,					//SA
        IP_PLUSNUM,				//SA
        IP_MINUSNUM,				//SA
        IP_PUTON,				//SA
        IP_PUTOFF,				//SA
        IP_FAVORITE,				//SA
        IP_DROP_ITEM,			//S
        IP_ENCHANT,				//SA
        IP_ENCHANT_BLESS,		//SA
        IP_SET_BIT,				// SA
        IP_LEVEL_UP,			// SA
        IP_GRADE_UP,			// SA
        IP_UPDATE_INFO,		// SA
        IP_UPDATE_ATTR,		// SA
        IP_SUB_OPTION_CHANGE_ALL,	//C
        IP_SUB_OPTION_CHANGE_SELECT,	//C
        IP_COMPOUND,			// SA
        IP_TRANSCEND,			// SA
        IP_SIGNATURE_SKILL_UP,		// SA
        IP_DECOMPOSITION,		// SA
        IP_BUY_STORE_RANDOM_BOX_RESULT,	// SA
        IP_USE_ITEM_RANDOM_BOX_RESULT,	// SA
        IP_LOOT,	// SA
        IP_RANDCAP_START,		// C
        IP_RANDCAP_RESULT,	// S
        IP_RANDCAP_TIME,		// S
        IP_DISPLAYPARCEL,	// S
        IP_DISCARDPARCEL,	// C
        /// <summary>
        /// A trade runs ask, answer and open, then register, lock and confirm, with items and
        /// diamonds handled separately. It ends in complete or cancel. Only items have an
        /// unregister step, and it is placed last.
        /// </summary>
        IP_TRADE_ASK,	//	C
        IP_TRADE_ANSWER,	// C
        IP_TRADE_OPEN,	// S
        IP_TRADE_REGISTER_ITEM,	// C
        IP_TRADE_REGISTER_DIAMOND, // C
        IP_TRADE_LOCK_ITEM, // S
        IP_TRADE_LOCK_DIAMOND, // S
        IP_TRADE_CONFIRM_ITEM, // C
        IP_TRADE_CONFIRM_DIAMOND, // C
        IP_TRADE_COMPLETE,	// SA
        IP_TRADE_CANCEL,	// S
        IP_TRADE_UNREGISTER_ITEM, // C

        // Request names of the send side, numbered as the codes above.
        INVENSLOT_EXTEND = IP_EXSLOT,
        IP_BUY = IP_BUY_STORE,
        IP_LEVELUP_REQUEST = IP_LEVEL_UP,
        IP_PROMOTION_REQUEST = IP_GRADE_UP,
        IP_OPTION_CHANGE_ALL = IP_SUB_OPTION_CHANGE_ALL,
        IP_OPTION_CHANGE_SELECT = IP_SUB_OPTION_CHANGE_SELECT,
        IP_COMPOSE_REQUEST = IP_COMPOUND,
        IP_SIGNATURE_SKILLUP = IP_SIGNATURE_SKILL_UP,
        IP_DECOMPOSITION_REQUEST = IP_DECOMPOSITION,
    };
}
