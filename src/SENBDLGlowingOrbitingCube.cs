/*
 * Each frame sets this cube's emission and light colour to a pulsing form of the main cube's
 * inverted glow colour, moved 10% toward white.
 */
using UnityEngine;

public class SENBDLGlowingOrbitingCube : MonoBehaviour
{
    float pulseSpeed;
    float phase;

    Vector3 Vec3(float x)
    {
        return new Vector3(x, x, x);
    }

    // Use this for initialization
    void Start ()
    {
        transform.localScale = Vec3(1.5f);

        pulseSpeed = Random.Range(4f, 8f);
        phase = Random.Range(0, Mathf.PI * 2);
    }
	
	// Update is called once per frame
	void Update ()
    {
        Color glowColor = SENBDLGlobal.mainCube.glowColor;
        glowColor.r = 1 - glowColor.r;
        glowColor.g = 1 - glowColor.g;
        glowColor.b = 1 - glowColor.b;
        glowColor = Color.Lerp(glowColor, Color.white, 0.1f);

        // The brightness factor runs from (0.51 − 0.49)² = 0.0004 at the sine's low to (0.49 +
        // 0.51)² = 1 at its peak. Speed and phase are random per cube.
        glowColor *= Mathf.Pow(Mathf.Sin(Time.time * pulseSpeed + phase) * 0.49f + 0.51f, 2);

        GetComponent<Renderer>().material.SetColor("_EmissionColor", glowColor);

        GetComponent<Light>().color = glowColor;
    }
}
