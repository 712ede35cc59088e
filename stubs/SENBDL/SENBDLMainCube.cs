// Stand-in for the SENBDL demo's main cube (Sonic Ether's bloom and dirty lens demo): it registers
// itself as SENBDLGlobal.mainCube and holds the glow colour that the orbiting cubes follow.
using UnityEngine;

public class SENBDLMainCube : MonoBehaviour
{
	public Color glowColor = Color.white;

	void Awake()
	{
		SENBDLGlobal.mainCube = this;
	}
}
