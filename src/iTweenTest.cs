/*
 * At start, moves this object at constant speed over 10.3 seconds along a path from the origin to
 * (0,0,100) and then (100,0,100). Over the same time it rotates the object to 45 degrees about y.
 */
using UnityEngine;

public class iTweenTest : MonoBehaviour
{
    void Start()
    {
        Vector3[] points = new Vector3[3];
        points[0] = Vector3.zero;
        points[1] = new Vector3(0, 0, 100);
        points[2] = new Vector3(100, 0, 100);

        iTween.MoveTo(this.gameObject, iTween.Hash("path", points, "time", 10.3f, "easetype", iTween.EaseType.linear));
        iTween.RotateTo(this.gameObject, iTween.Hash("y", 45.0f, "time", 10.3f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none));
    }

    void Update()
    {
    }
}
