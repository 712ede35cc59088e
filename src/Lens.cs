/// <summary>
/// Lens choice stored as int: blur is 0 and chromatic is 1.
/// </summary>
public enum Lens : int
{
	BlurLens = 0,
	ChromaticLens = 1,
}
