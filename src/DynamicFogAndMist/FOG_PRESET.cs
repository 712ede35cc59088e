using UnityEngine;

namespace DynamicFogAndMist {
	/// <summary>
	/// Values are implicit, 0 to 7 by position, so inserting a preset shifts every later number,
	/// including values stored as ints.
	/// </summary>
	public enum FOG_PRESET {
		Clear,			// Clear air, no ground fog
		Mist,			// Light haze, gentle movement
		WindyMist,		// Hazy with wind and gusting
		GroundFog,		// Heavier ground fog, gentle movement
		Fog,			// Standard fog, lower visibility over the ground
		HeavyFog,		// Very low visibility near ground
		SandStorm,		// Fast moving fog/dust swirling around
		Custom,			// This is not a true preset, but just says the fog will not be affected by setPreset and is always taken from current custom settings
	}
}
