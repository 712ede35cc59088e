/*
 * Serializable pairing of a joint transform with an effect value.
 */
using System;
using UnityEngine;

[Serializable]
public class NonAffectedJoints
{
    public Transform joint;
    public float effect;
}
