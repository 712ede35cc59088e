/*
 * Map data: XML_Map_Table.smap holds XML_Map rows of plain fields. Strings hold file, scene, asset
 * and path text, ints hold the index links, sp_ values and minimap sizes and offsets, and only the
 * camera pair is float.
 */
namespace LantaRex
{
	[System.Serializable]
	public class XML_Map : XML_Base 
	{			
		public int					index					;	
		public string				filename				;
		public string				scene					;	
		public string				asset					;
		public string				name					;
		public string				type					;
		public string				map_sub_type			;
		
		/// <summary>
		/// These four ints have no type link to other rows, and nothing here checks that they name
		/// an existing entry.
		/// </summary>
		public int					front_map_index			;
		public int					next_map_index			;
		public int					dead_town_tel_index		;
		public int					dead_tel_index			;
		public int					parallel				;
		public int					parallelnum				;
		public int					pvp						;
		
		public int					sp_x					;
		public int					sp_y					;
		public int					sp_z					;
		
		public int					sp_dir					;
		public int					chapter					;
		public int					entrancelevel			;
		
		
		public string				xver					;
		public string				scene_path				;
		public int					minimap_size_x			;
		public int					minimap_size_y			;
		public int					minimap_offset_x		;
		public int					minimap_offset_y		;
		public float				cameraX					;
		public float				cameraY					;
		public int					Foot_sound				;
	}
	
	[System.Serializable]
	public class XML_Map_Table : XML_Base
	{
		public System.Collections.Generic.List<XML_Map>			smap	= new System.Collections.Generic.List<XML_Map>();
	}		
	
}
