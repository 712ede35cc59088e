/// <summary>
/// Character classes as the challenge ranking names them: the class byte (charType.byClass).
/// MiroZa.PC_CLASS holds the first four; mystic is class 4.
/// </summary>
public enum AI_CLASS //: int
{
	AI_CLASS_EXIRESS		= 0,
	AI_CLASS_LANCER			= 1,
	AI_CLASS_EDGEWORKER		= 2,
	AI_CLASS_GUNNER			= 3,
	AI_CLASS_MYSTIC			= 4,
}
