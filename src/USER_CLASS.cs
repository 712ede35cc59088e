/// <summary>
/// Item use classes that pick a weapon enchant effect, in class-byte numbers (charType.byClass):
/// the warrior is the exiless, the assassin the edgewalker, the mage the mystic.
/// </summary>
public enum USER_CLASS //: int
{
	WARRIOR					= 0,
	ASASIN					= 2,
	GUNNER					= 3,
	MAGE					= 4,
}
