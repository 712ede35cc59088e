/// <summary>
/// Map ids of the dungeon maps, as a dungeon-clear quest task holds them in map_id. The dungeon
/// scripts test the same ids against the respawn table.
/// </summary>
public enum DEFINE_CONFIG //: int
{
	ID_GoldDungeon			= 101,
	ID_ExpDungeon			= 102,
	ID_DayDungeon			= 103,
	ID_InfinToweDungeon		= 105,
	ID_InfinHonorDungeon	= 106,
	ID_PVPDungeon			= 107,
	ID_EliteDungeon			= 108,
	ID_ShadowDungeon		= 109,
	ID_EquipmentDungeon		= 110,
}
