/*
 * Map point data: XML_MapPoint_Table.tel holds XML_MapPoint rows, each with mainid, index, map and
 * whole-number x, y and z.
 */
namespace LantaRex
{
	[System.Serializable]
	public class XML_MapPoint : XML_Base 
	{			
		public int					mainid					;
		public int					index					;
		public int					map						;
		
		public int					x						;
		public int					y						;
		public int					z						;
	}
	
	[System.Serializable]
	public class XML_MapPoint_Table : XML_Base
	{
		public System.Collections.Generic.List<XML_MapPoint>		tel	= new System.Collections.Generic.List<XML_MapPoint>();
	}	
}
