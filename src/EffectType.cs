using UnityEngine;

/// <summary>
/// Marks an effect prefab with how CharEvents places it: an E_TARGET effect is offset to the
/// caster's current target.
/// </summary>
public class EffectType : MonoBehaviour
{
	public enum E_TYPE
	{
		E_NONE = 0,
		E_TARGET,
	}

	public E_TYPE effectType;
}
