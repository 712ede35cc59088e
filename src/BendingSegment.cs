/*
 * Serializable data for a segment between firstTransform and lastTransform: Unity serializes the
 * public fields with the defaults shown, and skips the internal ones.
 */
using System;
using UnityEngine;

[Serializable]
public class BendingSegment
{
    public Transform firstTransform;
    public Transform lastTransform;
    public float bendingMultiplier = 0.6f;
    public float maxAngleDifference = 30;
    public float maxBendingAngle = 80;
    public float responsiveness = 5;
    public float thresholdAngleDifference;
    internal float angleH;
    internal float angleV;
    internal Vector3 dirUp;
    internal Vector3 referenceLookDir;
    internal Vector3 referenceUpDir;
    internal int chainLength;
    internal Quaternion[] origRotations;
}
