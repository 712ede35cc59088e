/// <summary>
/// Five lens effect choices, 0 to 4, mixing bloom, dirt and chromatic aberration.
/// </summary>
public enum LensEffect : int
{
	BloomOnly = 0,
	ChromaticAberrationOnly = 1,
	DirtOnly = 2,
	DirtAndBloom = 3,
	DirtAndChromaticAberration = 4,
}
