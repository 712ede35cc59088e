/*
 * Guardian data: XML_Guardian_Table.guardian holds XML_Guardian rows of plain fields. Nothing here
 * builds a lookup map over them, so finding a row by index means searching the list.
 */
namespace LantaRex
{
    [System.Serializable]
    public class XML_Guardian : XML_Base 
    {             
        public int                                              index ;	
        public string                                           name;
        public int                                              name_index;
        public int                                              grade;
        /// <summary>
        /// An int with no type link to another row; matching it to a guardian's index is left to
        /// the reader.
        /// </summary>
        public int                                              gradeup_guardian_index;
        
        /// <summary>
        /// Four main/value pairs, _01 to _04, each made of a string and an int. A slot never set
        /// stays null and 0.
        /// </summary>
        public string											main_01;
        public int												value_01;
        public string											main_02;
        public int												value_02;
        public string											main_03;
        public int												value_03;  
		public string											main_04;
		public int												value_04;

        /// <summary>
        /// guardianicon and path are strings. scale, distance, distance_min, attack_distance and
        /// skill_scale are ints, so they hold whole numbers only.
        /// </summary>
        public string                                           guardianicon;
        public string                                           path;
        public int                                              scale;
        public int                                              distance;
        public int                                              distance_min;
		public int												attack_distance;
		public int												skill_scale;
		public int												transform;

		public int												skill_index;
		public int												skill_index2;
		public int												skill_index_by_transform;
		public int												ui_skillicon_type;
		public int												ui_scale;
		public int												ui_pos_x;
		public int												ui_pos_y;
    }	


	[System.Serializable]
	public class XML_Guardian_Table : XML_Base
	{
		public System.Collections.Generic.List<XML_Guardian>	guardian	= new System.Collections.Generic.List<XML_Guardian>();
	}
}
