/// <summary>
/// Sits on the character light (prefab "Light/CharLight") that the game creates with the player's
/// model and keeps across maps; the light is destroyed through this instance when the player leaves
/// the game.
/// </summary>
public class CharLightMgr : MonoSingleton<CharLightMgr>
{
}
