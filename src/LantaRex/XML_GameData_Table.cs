/*
 * Holds game settings as serializable classes made only of public fields, with no behavior.
 * XML_GameData_Table.tabledata lists XML_GameData objects. Each XML_GameData has an index and one
 * list per section. Sections such as map_teleport or item_grade_info list wrapper objects, and
 * each wrapper keeps its rows in a single list of its own, so a row sits two list levels below
 * XML_GameData. Every list field starts as an empty list, so a newly built object has no null
 * list. No class here checks or links its values, so ranges and cross-references are left to the
 * code that reads them.
 */
using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One teleport row: an index, a map, a position in x, y and z, a dir value and two float
    /// camera values. These rows are kept in XML_GameData_map.tel.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_map_teleport : XML_Base
    {
        public int			index				;	
        public int			map					;	
        
        /// <summary>
        /// x, y and z are int, so each coordinate holds whole numbers only, while the camera pair
        /// below is float.
        /// </summary>
        public int			x					;	
        public int			y					;	
        public int			z					;	
        
        public int			dir					;	
        
        public float		cameraX				;	
        public float		cameraY				;	
    }

    /// <summary>
    /// Wrapper for one list of teleport rows. XML_GameData.map_teleport is a list of these, so
    /// reaching a row takes two lookups, for example map_teleport[0].tel[2].
    /// </summary>
    [System.Serializable]
    public class XML_GameData_map : XML_Base
    {
        public List<XML_GameData_map_teleport>	tel						= new List<XML_GameData_map_teleport>();
    }

    /// <summary>
    /// One full set of settings. Each list field is a section, and the section's element type
    /// decides which row class it holds. Nothing ties an object to its position in tabledata, so
    /// finding a set by index means searching that list.
    /// </summary>
    [System.Serializable]
    public class XML_GameData : XML_Base
    {
        /// <summary>
        /// A plain field: nothing here keeps it unique or equal to the object's position in
        /// XML_GameData_Table.tabledata.
        /// </summary>
        public int															index									;
        /// <summary>
        /// Holds XML_GameData_map wrappers rather than teleport rows, and each wrapper keeps its
        /// rows in tel.
        /// </summary>
        public List<XML_GameData_map>                                       map_teleport                    = new List<XML_GameData_map>();
        public List<XML_GameData_general>                                   general_const_value             = new List<XML_GameData_general>();
        public List<XML_GameData_level>                                     level_up_exp                    = new List<XML_GameData_level>();
        /// <summary>
        /// From here down, each list holds wrapper objects whose rows sit in a list field of the
        /// wrapper. Examples are item_grade_info inside XML_GameData_item_grade and
        /// infinitytower_dungeon inside XML_GameData_infinitytower_dungeon_info.
        /// </summary>
        public List<XML_GameData_item_grade>                                item_grade_info                 = new List<XML_GameData_item_grade>();
        public List<XML_GameData_item_enchant>                              item_enchant_info               = new List<XML_GameData_item_enchant>();
        /// <summary>
        /// The wrapper XML_GameData_item_levelup holds XML_GameData_levelup_infoData rows in its
        /// own item_levelup_info list.
        /// </summary>
        public List<XML_GameData_item_levelup>                              item_levelup_info               = new List<XML_GameData_item_levelup>();
        public List<XML_GameData_item_sub_attr_info>                        item_sub_attr_info              = new List<XML_GameData_item_sub_attr_info>();
        public List<XML_GameData_gold_dungeon_info>                         gold_dungeon_info               = new List<XML_GameData_gold_dungeon_info>();
        public List<XML_GameData_exp_dungeon_info>                          exp_dungeon_info                = new List<XML_GameData_exp_dungeon_info>();
        public List<XML_GameData_day_dungeon_info>                          day_dungeon_info                = new List<XML_GameData_day_dungeon_info>();
        public List<XML_GameData_raid_dungeon_info>                         raid_dungeon_info               = new List<XML_GameData_raid_dungeon_info>();
        public List<XML_GameData_equip_dungeon_info>                        equip_dungeon_info              = new List<XML_GameData_equip_dungeon_info>();
        public List<XML_GameData_infinitytower_dungeon_info>                infinitytower_dungeon_info      = new List<XML_GameData_infinitytower_dungeon_info>();
        public List<XML_GameData_infinity_honor_dungeon_info>               infinity_honor_dungeon_info     = new List<XML_GameData_infinity_honor_dungeon_info>();
        public List<XML_GameData_elite_dungeon_info>                        elite_dungeon_info              = new List<XML_GameData_elite_dungeon_info>();
        public List<XML_GameData_shadow_dungeon_info>                       shadow_dungeon_info             = new List<XML_GameData_shadow_dungeon_info>();
        /// <summary>
        /// The wrapper XML_GameData_CombatRateList keeps its rows in combat_point, so this
        /// section's name, its wrapper's name and its row list's name all differ.
        /// </summary>
        public List<XML_GameData_CombatRateList>                            status_combat                   = new List<XML_GameData_CombatRateList>();
        public List<XML_GameData_Guardian_GradeList>						guardian_grade_info				= new List<XML_GameData_Guardian_GradeList>();
        public List<XML_GameData_Guardian_LevelupList>						guardian_levelup_info			= new List<XML_GameData_Guardian_LevelupList>();
        public List<XML_GameData_Guardian_CollectionList>					guardian_collection_info		= new List<XML_GameData_Guardian_CollectionList>();
        /// <summary>
        /// The wrapper XML_GameData_pvpv_tier_info keeps its rows in a list that is also named
        /// pvp_tier_info, so the same name appears at both levels.
        /// </summary>
        public List<XML_GameData_pvpv_tier_info>							pvp_tier_info					= new List<XML_GameData_pvpv_tier_info>();
        public List<XML_GameData_System_Guide_DataList>						system_guide					= new List<XML_GameData_System_Guide_DataList>();
        public List<XML_GameData_achievement_levelup_infoList>				achievement_levelup_info		= new List<XML_GameData_achievement_levelup_infoList>();
        public List<XML_GameData_attendance_week_infoList>					attendance_week_info			= new List<XML_GameData_attendance_week_infoList>();
        public List<XML_GameData_attendance_month_infoList>					attendance_month_info			= new List<XML_GameData_attendance_month_infoList>();
        public List<XML_GameData_attendance_keep_connection_infoList>		attendance_keep_connection_info	= new List<XML_GameData_attendance_keep_connection_infoList>();
    }

	/// <summary>
	/// Wrapper whose achievement_levelup list holds XML_GameData_achievement_levelup_info rows. The
	/// section list in XML_GameData has a different name, achievement_levelup_info.
	/// </summary>
	[System.Serializable]
	public class XML_GameData_achievement_levelup_infoList : XML_Base
	{
		public List<XML_GameData_achievement_levelup_info>					achievement_levelup			= new List<XML_GameData_achievement_levelup_info>();
	}
	
	/// <summary>
	/// Achievement row: index, desc, level and exp, then eight numbered attribute pairs, 1 to 8.
	/// The slots are separate fields rather than an array, so code that walks all of them must name
	/// each one.
	/// </summary>
	[System.Serializable]
	public class XML_GameData_achievement_levelup_info : XML_Base
	{
		public int           index              ;
		public string        desc               ;
		public int           level              ;
		public int           exp                ;
		
		/// <summary>
		/// Each pair is a string attr_type_N with an int attr_value_N. Because the type is a
		/// string, this class does not limit it to a fixed set. A slot never set stays null and 0.
		/// </summary>
		public string        attr_type_1        ;
		public int           attr_value_1       ;
		
		public string        attr_type_2        ;
		public int           attr_value_2       ;
		
		public string        attr_type_3        ;
		public int           attr_value_3       ;
		
		public string        attr_type_4        ;
		public int           attr_value_4       ;
		
		public string        attr_type_5        ;
		public int           attr_value_5       ;

		public string        attr_type_6        ;
		public int           attr_value_6       ;

		public string        attr_type_7        ;
		public int           attr_value_7       ;

		public string        attr_type_8        ;
		public int           attr_value_8       ;
	}
	
	/// <summary>
	/// Wrapper whose attendance_week list holds the weekly rows.
	/// </summary>
	[System.Serializable]
	public class XML_GameData_attendance_week_infoList : XML_Base
	{
		public List<XML_GameData_attendance_week_info>				attendance_week			= new List<XML_GameData_attendance_week_info>();
	}
	
	/// <summary>
	/// Weekly row: an index and two numbered reward pairs. The month and keep_connection rows have
	/// the same layout but are separate classes sharing only XML_Base, so adding a slot to one
	/// leaves the others unchanged.
	/// </summary>
	[System.Serializable]
	public class XML_GameData_attendance_week_info : XML_Base
	{
		public int           index						;			
		                    	                    	
		/// <summary>
		/// Pairs are matched only by their suffix, _1 with _1 and _2 with _2; nothing links them
		/// beyond that.
		/// </summary>
		public int           reward_item_index_1        ;
		public int           reward_item_num_1          ;

		public int           reward_item_index_2        ;
		public int           reward_item_num_2          ;
	}
	
	
	/// <summary>
	/// Wrapper whose attendance_month list holds the monthly rows.
	/// </summary>
	[System.Serializable]
	public class XML_GameData_attendance_month_infoList : XML_Base
	{
		public List<XML_GameData_attendance_month_info>				attendance_month			= new List<XML_GameData_attendance_month_info>();
	}
	
	/// <summary>
	/// Monthly row with the same fields as the weekly row: index plus two reward pairs.
	/// </summary>
	[System.Serializable]
	public class XML_GameData_attendance_month_info : XML_Base
	{
		public int           index						;
		
		public int           reward_item_index_1        ;
		public int           reward_item_num_1          ;

		public int           reward_item_index_2        ;
		public int           reward_item_num_2          ;
	}
	
	/// <summary>
	/// Wrapper whose attendance_keep_connection list holds rows of the third attendance kind.
	/// </summary>
	[System.Serializable]
	public class XML_GameData_attendance_keep_connection_infoList : XML_Base
	{
		public List<XML_GameData_attendance_keep_connection_info>				attendance_keep_connection			= new List<XML_GameData_attendance_keep_connection_info>();
	}
	
	/// <summary>
	/// Same layout as the weekly and monthly rows: index plus two reward pairs.
	/// </summary>
	[System.Serializable]
	public class XML_GameData_attendance_keep_connection_info : XML_Base
	{
		public int           index						;

		public int           reward_item_index_1        ;
		public int           reward_item_num_1          ;

		public int           reward_item_index_2        ;
		public int           reward_item_num_2          ;
	}
	
    /// <summary>
    /// Wrapper whose infinitytower_dungeon list holds XML_GameData_infinityTower_dungeonData rows.
    /// The capital T appears only in the row class name.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_infinitytower_dungeon_info : XML_Base
    {
        public List<XML_GameData_infinityTower_dungeonData>		infinitytower_dungeon	= new List<XML_GameData_infinityTower_dungeonData>();
    }

    /// <summary>
    /// Tower row: index and floor, one mopup pair and one clear pair (slot _1 only), then power,
    /// Level and limit_play_time.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_infinityTower_dungeonData : XML_Base
    {
        public int                  index			;	
        /// <summary>
        /// The floor this row is for, the same number as index.
        /// </summary>
        public int                  floor           ;
        public int                  mopup_item_index_1;
        public int                  mopup_item_num_1;
        public int                  clear_item_index_1;
        public int                  clear_item_num_1;
        public int                  power           ;
        /// <summary>
        /// Level is capitalized here and in the other dungeon rows but lowercase in the achievement
        /// and guardian rows. C# member names are case-sensitive, so the two spellings are
        /// different fields.
        /// </summary>
        public int                  Level           ;
        public int                  limit_play_time ;
    }

    /// <summary>
    /// Wrapper whose infinity_honor_dungeon list holds the honor rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_infinity_honor_dungeon_info : XML_Base
    {
        public List<XML_GameData_infinity_honor_dungeonData> infinity_honor_dungeon = new List<XML_GameData_infinity_honor_dungeonData>();
    }

    /// <summary>
    /// Honor row: unlike the tower row, it has no floor and no mopup pair. It has combat_point
    /// where the tower row has power, and keeps one clear pair plus Level and limit_play_time.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_infinity_honor_dungeonData : XML_Base
    {
        public int index;
        public int clear_item_index_1;
        public int clear_item_num_1;
        public int combat_point;
        public int Level;
        public int limit_play_time;
    }

    /// <summary>
    /// Wrapper whose raid_dungeon list holds the raid rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_raid_dungeon_info : XML_Base
    {
        public List<XML_GameData_raid_dungeonData> raid_dungeon = new List<XML_GameData_raid_dungeonData>();
    }

    /// <summary>
    /// The largest dungeon row. It has index, desc, map_index, difficulty, trigger_index,
    /// limit_play_time and max_party_member, then five open/revival ints, reward_exp, reward_gold
    /// and Level, then ten numbered reward pairs.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_raid_dungeonData : XML_Base
    {
        public int index                        ;   
        public string desc                      ;
        public int map_index                    ;
        public int difficulty                   ;
        public int trigger_index                ;
        public int limit_play_time              ;
        public int max_party_member             ;

        public int open_time                    ;
        public int open_time_continue           ;
        public int revival_time_default         ;
        public int revival_time_inc             ;
        /// <summary>
        /// An int with no type link to XML_GameData_map_teleport; any match with a teleport row's
        /// index is made by whoever reads it.
        /// </summary>
        public int revival_teleport_index       ;
        
        public int reward_exp                   ;
        public int reward_gold                  ;
        public int Level                        ;

        /// <summary>
        /// Ten reward pairs, _1 through _10, each a separate field rather than an array entry. A
        /// slot never set stays 0 in both its index and its num.
        /// </summary>
        public int reward_item_index_1          ;
        public int reward_item_num_1            ;
        public int reward_item_index_2          ;
        public int reward_item_num_2            ;
        public int reward_item_index_3          ;
        public int reward_item_num_3            ;
        public int reward_item_index_4          ;
        public int reward_item_num_4            ;
        public int reward_item_index_5          ;
        public int reward_item_num_5            ;
        public int reward_item_index_6          ;
        public int reward_item_num_6            ;
        public int reward_item_index_7          ;
        public int reward_item_num_7            ;
        public int reward_item_index_8          ;
        public int reward_item_num_8            ;
        public int reward_item_index_9          ;
        public int reward_item_num_9            ;
        public int reward_item_index_10         ;
        public int reward_item_num_10           ;
    }

    /// <summary>
    /// Wrapper whose gold_dungeon list holds the gold rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_gold_dungeon_info : XML_Base
    {
        public List<XML_GameData_gold_dungeonData>  gold_dungeon    = new List<XML_GameData_gold_dungeonData>();
    }

    /// <summary>
    /// Gold row: index, desc, map_index, difficulty, limit_play_time, power and Level, with no
    /// reward pairs. The exp row has exactly the same fields but is a separate class.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_gold_dungeonData : XML_Base
    {
        public int          index       ;   
        public string       desc        ;
        public int          map_index   ;
        public int          difficulty  ;
        public int          limit_play_time;
        public int          power       ;
        public int          Level       ;
    }

    /// <summary>
    /// Wrapper whose exp_dungeon list holds the exp rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_exp_dungeon_info : XML_Base
    {
        public List<XML_GameData_exp_dungeonData>   exp_dungeon     = new List<XML_GameData_exp_dungeonData>();
    }

    /// <summary>
    /// Same fields as XML_GameData_gold_dungeonData. A change to one class does not carry over to
    /// the other.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_exp_dungeonData : XML_Base
    {
        public int          index       ;   
        public string       desc        ;
        public int          map_index   ;
        public int          difficulty  ;
        public int          limit_play_time;
        public int          power       ;
        public int          Level       ;
    }

    /// <summary>
    /// Wrapper whose day_dungeon list holds the day rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_day_dungeon_info : XML_Base
    {
        public List<XML_GameData_day_dungeonData>   day_dungeon     = new List<XML_GameData_day_dungeonData>();
    }

    /// <summary>
    /// Day row: it has a day field where the other dungeon rows have map_index. It adds
    /// revival_cost, reward_exp and reward_gold, and has two reward pairs instead of ten.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_day_dungeonData : XML_Base
    {
        public int          index                   ;   
        public string       desc                    ;
        public int          day                     ;
        public int          difficulty              ;
        public int          revival_cost            ;
        public int          reward_exp              ;
        public int          reward_gold             ;
        public int          limit_play_time         ;
        public int          power                   ;
        public int          Level                   ;
        
        public int          reward_item_index_1     ;
        public int          reward_item_num_1       ;
        public int          reward_item_index_2     ;
        public int          reward_item_num_2       ;      
    }

    /// <summary>
    /// Wrapper whose equip_dungeon list holds the equip rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_equip_dungeon_info : XML_Base
    {
        public List<XML_GameData_equip_dungeonData>     equip_dungeon   = new List<XML_GameData_equip_dungeonData>();
    }

    /// <summary>
    /// Equip row: index, desc, map_index, difficulty, limit_play_time, power and Level plus ten
    /// reward pairs. The elite and shadow rows repeat this exact field set as separate classes.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_equip_dungeonData : XML_Base
    {
        public int          index                   ;   
        public string       desc                    ;
        public int          map_index               ;
        public int          difficulty              ;
        public int          limit_play_time         ;
        public int          power                   ;
        public int          Level                   ;
        public int          reward_item_index_1     ;
        public int          reward_item_num_1       ;
        public int          reward_item_index_2     ;
        public int          reward_item_num_2       ;  
        public int          reward_item_index_3     ;
        public int          reward_item_num_3       ;
        public int          reward_item_index_4     ;
        public int          reward_item_num_4       ;  
        public int          reward_item_index_5     ;
        public int          reward_item_num_5       ;
        public int          reward_item_index_6     ;
        public int          reward_item_num_6       ;  
        public int          reward_item_index_7     ;
        public int          reward_item_num_7       ;
        public int          reward_item_index_8     ;
        public int          reward_item_num_8       ;  
        public int          reward_item_index_9     ;
        public int          reward_item_num_9       ;
        public int          reward_item_index_10    ;
        public int          reward_item_num_10      ;               
    }

    /// <summary>
    /// Wrapper whose elite_dungeon list holds the elite rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_elite_dungeon_info : XML_Base
    {
        public List<XML_GameData_elite_dungeonData>     elite_dungeon   = new List<XML_GameData_elite_dungeonData>();
    }

    /// <summary>
    /// Same fields as the equip and shadow rows; each class must be edited on its own.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_elite_dungeonData : XML_Base
    {
        public int          index                   ;   
        public string       desc                    ;
        public int          map_index               ;
        public int          difficulty              ;
        public int          limit_play_time         ;
        public int          power                   ;
        public int          Level                   ;
        public int          reward_item_index_1     ;
        public int          reward_item_num_1       ;
        public int          reward_item_index_2     ;
        public int          reward_item_num_2       ;  
        public int          reward_item_index_3     ;
        public int          reward_item_num_3       ;
        public int          reward_item_index_4     ;
        public int          reward_item_num_4       ;  
        public int          reward_item_index_5     ;
        public int          reward_item_num_5       ;
        public int          reward_item_index_6     ;
        public int          reward_item_num_6       ;  
        public int          reward_item_index_7     ;
        public int          reward_item_num_7       ;
        public int          reward_item_index_8     ;
        public int          reward_item_num_8       ;  
        public int          reward_item_index_9     ;
        public int          reward_item_num_9       ;
        public int          reward_item_index_10    ;
        public int          reward_item_num_10      ;               
    }

    /// <summary>
    /// Wrapper whose shadow_dungeon list holds the shadow rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_shadow_dungeon_info : XML_Base
    {
        public List<XML_GameData_shadow_dungeonData>    shadow_dungeon   = new List<XML_GameData_shadow_dungeonData>();
    }

    /// <summary>
    /// Same fields as the equip and elite rows, ten reward pairs included.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_shadow_dungeonData : XML_Base
    {
        public int          index                   ;   
        public string       desc                    ;
        public int          map_index               ;
        public int          difficulty              ;
        public int          limit_play_time         ;
        public int          power                   ;
        public int          Level                   ;
        public int          reward_item_index_1     ;
        public int          reward_item_num_1       ;
        public int          reward_item_index_2     ;
        public int          reward_item_num_2       ;  
        public int          reward_item_index_3     ;
        public int          reward_item_num_3       ;
        public int          reward_item_index_4     ;
        public int          reward_item_num_4       ;  
        public int          reward_item_index_5     ;
        public int          reward_item_num_5       ;
        public int          reward_item_index_6     ;
        public int          reward_item_num_6       ;  
        public int          reward_item_index_7     ;
        public int          reward_item_num_7       ;
        public int          reward_item_index_8     ;
        public int          reward_item_num_8       ;  
        public int          reward_item_index_9     ;
        public int          reward_item_num_9       ;
        public int          reward_item_index_10    ;
        public int          reward_item_num_10      ;               
    }

    /// <summary>
    /// Wrapper whose item_grade_info list has the same name as the XML_GameData section that holds
    /// these wrappers.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_item_grade : XML_Base
    {
        public List<XML_GameData_item_grade_infoData>   item_grade_info = new List<XML_GameData_item_grade_infoData>();
    }

    /// <summary>
    /// Grade row: an int grade and a string item_main_type, then level caps and costs, all int.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_item_grade_infoData : XML_Base
    {
        public int              index                               ;
        public int              grade                               ;
        public string           item_main_type                      ;
        public int              enchant_max_level                   ;
        public int              item_exp_per_level                  ;
        public int              levelup_max_level                   ;
        public int              gradeup_cost_gold                   ;
        public int              gradeup_cost_gradeup_stone          ;
        public int              compound_cost_gold                  ;
        public int              sub_option_change_all_cost_diamond  ;
        public int              sub_option_change_select_cost_diamond;
    }

    /// <summary>
    /// Wrapper whose item_sub_attr list holds the sub-attribute rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_item_sub_attr_info : XML_Base
    {
        public List<XML_GameData_item_sub_attr_infoData>    item_sub_attr   = new List<XML_GameData_item_sub_attr_infoData>();
    }

    /// <summary>
    /// Sub-attribute row: strings slot_type and attr, then six int min/max pairs with the suffixes
    /// c, b, a, s, r and sr, and a string S_Text. Nothing here keeps each _min at or below its
    /// _max.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_item_sub_attr_infoData : XML_Base
    {
        public string           slot_type           ;
        public string           attr                ;
        public int              c_min               ;
        public int              c_max               ;
        public int              b_min               ;
        public int              b_max               ;
        public int              a_min               ;
        public int              a_max               ;
        public int              s_min               ;
        public int              s_max               ;
        public int              r_min               ;
        public int              r_max               ;
        public int              sr_min              ;
        public int              sr_max              ;
        public string           S_Text              ;
    }

    /// <summary>
    /// Wrapper whose item_levelup_info list holds XML_GameData_levelup_infoData rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_item_levelup : XML_Base
    {
        public List<XML_GameData_levelup_infoData>      item_levelup_info    = new List<XML_GameData_levelup_infoData>();
    }

    /// <summary>
    /// Levelup row: index, level and main_attr_up_per, all int.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_levelup_infoData : XML_Base
    {
        public int              index                               ;
        public int              level                               ;
        public int              main_attr_up_per                    ;
    }

    /// <summary>
    /// Wrapper whose item_enchant_info list holds the enchant rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_item_enchant : XML_Base
    {
        public List<XML_GameData_item_enchant_infoData>     item_enchant_info   = new List<XML_GameData_item_enchant_infoData>();
    }

    /// <summary>
    /// Enchant row: desc, then three int costs, enchant_prob, enchant_level, six string effectpath
    /// fields (1 to 6) and main_attr_up_per.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_item_enchant_infoData : XML_Base
    {
        public int              index               ;
        public string           desc                ;
        public int              cost_scroll         ;
        public int              cost_maphr          ;
        public int              cost_gold           ;       
        public int              enchant_prob        ;
        public int              enchant_level       ;

        public string           effectpath1         ;       
        public string           effectpath2         ;       
        public string           effectpath3         ;       
        public string           effectpath4         ;              
        public string           effectpath5         ;       
        public string           effectpath6         ;       

        public int              main_attr_up_per    ;
    }


    /// <summary>
    /// Wrapper whose combat_point list holds the combat rate rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_CombatRateList : XML_Base
    {
        public List<XML_GameData_CombatRateData>    combat_point    = new List<XML_GameData_CombatRateData>();
    }
    
    /// <summary>
    /// Rate row: index, a string attr and an int combat_point. The row field shares its name with
    /// the wrapper's list.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_CombatRateData : XML_Base
    {
        public int              index;
        public string           attr;
        public int              combat_point;
    }
    
    /// <summary>
    /// Wrapper whose guardian_grade_info list holds the guardian grade rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_Guardian_GradeList : XML_Base
    {
        public List<XML_GameData_guardian_grade_infoData>    guardian_grade_info    = new List<XML_GameData_guardian_grade_infoData>();
    }

    /// <summary>
    /// Guardian grade row: grade plus a max level and two gradeup costs, all int.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_guardian_grade_infoData : XML_Base
    {
        public int												index;
        public int												grade;
        public int                                              guardian_max_level;
        public int                                              guardian_gradeup_cost_gold;
        public int                                              guardian_gradeup_cost_guardian_piece;
    }

    /// <summary>
    /// Wrapper whose guardian_levelup_info list holds the guardian levelup rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_Guardian_LevelupList : XML_Base
    {
        public List<XML_GameData_guardian_levelup_infoData>    guardian_levelup_info    = new List<XML_GameData_guardian_levelup_infoData>();
    }

    /// <summary>
    /// Guardian levelup row: it carries both grade and level, so a lookup may need both values to
    /// pick one row.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_guardian_levelup_infoData : XML_Base
    {
        public int												index;
        public int												grade;
        public int                                              level;
        public int                                              exp;
        public int                                              main_attr_up_per;
    }

    /// <summary>
    /// Wrapper whose list is named guardian_collect_info, not guardian_collection_info like the
    /// section in XML_GameData.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_Guardian_CollectionList : XML_Base
    {
        public List<XML_GameData_guardian_collection_infoData>    guardian_collect_info    = new List<XML_GameData_guardian_collection_infoData>();
    }
    
    /// <summary>
    /// Collection row: desc, ten guardian index slots and three attribute pairs.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_guardian_collection_infoData : XML_Base
    {
        public int												index;
        public string											desc;
        /// <summary>
        /// The guardian slots use two-digit suffixes 01 to 10, while the attribute pairs below use
        /// one digit, 1 to 3. Code that builds these names must use each style in its place.
        /// </summary>
        public int												guardian_index_01;
        public int												guardian_index_02;
        public int												guardian_index_03;
        public int												guardian_index_04;
        public int												guardian_index_05;
        public int												guardian_index_06;
        public int												guardian_index_07;
        public int												guardian_index_08;
        public int                                              guardian_index_09;    
        public int                                              guardian_index_10;    
        public string                                           attr_type_1;
        public int                                              attr_value_1;
        public string                                           attr_type_2;
        public int                                              attr_value_2;
        public string                                           attr_type_3;
        public int                                              attr_value_3;
    }

    /// <summary>
    /// Wrapper whose system_guide list holds the guide rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_System_Guide_DataList : XML_Base
    {
        public List<XML_GameData_System_Guide_Data>    system_guide    = new List<XML_GameData_System_Guide_Data>();
    }
    
    /// <summary>
    /// Guide row: name, restart, need_index and five numbered reward pairs.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_System_Guide_Data : XML_Base
    {
        public int												index;
        public string											name;
        /// <summary>
        /// A byte, so restart holds only 0 to 255.
        /// </summary>
        public byte												restart;
        public int												need_index;
        public int                                              reward_item_index_1;
        public int                                              reward_item_num_1;
        public int                                              reward_item_index_2;
        public int                                              reward_item_num_2;
        public int                                              reward_item_index_3;
        public int                                              reward_item_num_3;
        public int                                              reward_item_index_4;
        public int                                              reward_item_num_4;
        public int                                              reward_item_index_5;
        public int                                              reward_item_num_5;
    }

    /// <summary>
    /// Tier row: desc, tier, rank and rank_per, then three reward pairs with two-digit suffixes 01
    /// to 03, unlike the one-digit suffixes in most other rows.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_pvpv_tier_infoData : XML_Base
    {
        public int               index;
        public string            desc;
        public int               tier;
        public int               rank;
        public int               rank_per;
        public int               reward_item_index_01;
        public int               reward_item_num_01;
        public int               reward_item_index_02;
        public int               reward_item_num_02;
        public int               reward_item_index_03;
        public int               reward_item_num_03;
    }

    /// <summary>
    /// Wrapper whose pvp_tier_info list holds the tier rows declared just above.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_pvpv_tier_info : XML_Base
    {
        public List<XML_GameData_pvpv_tier_infoData> pvp_tier_info = new List<XML_GameData_pvpv_tier_infoData>();
    }

    /// <summary>
    /// Top of the structure: tabledata lists the XML_GameData sets, each holding every section
    /// described above.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_Table : XML_Base
    {
        public List<XML_GameData>   tabledata = new List<XML_GameData>();
    }
    
}
