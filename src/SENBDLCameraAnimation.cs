/*
 * Orbits the camera around the world origin about a random axis picked at start, keeping it aimed
 * at the origin.
 */
using UnityEngine;

public class SENBDLCameraAnimation : MonoBehaviour
{
    Vector3 randomRotation;
    Vector3 randomModRotation;
    
    // Use this for initialization
    void Start ()
    {
        randomRotation = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        randomRotation = Vector3.Normalize(randomRotation);

        randomModRotation = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        randomModRotation = Vector3.Normalize(randomModRotation);
    }

    // Update is called once per frame
    void Update ()
    {
        // Distance swings between 15 and 50 over a 30-second cycle. At time 0 the cosine term is
        // 1, giving 15 + 35 = 50. At 15 seconds it is 0, giving 15.
        float distance = 15 + Mathf.Pow(Mathf.Cos(Time.time * Mathf.PI / 15) * 0.5f + 0.5f, 3) * 35;

        Quaternion angle = Quaternion.Euler(randomRotation * Time.time * 25);

        Vector3 my_pos = angle * (Vector3.up * distance);

        transform.position = my_pos;
        transform.LookAt(Vector3.zero);
    }
}
