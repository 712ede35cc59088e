/*
 * Draws a jagged line through an ordered list of target transforms using the LineRenderer on the
 * same object. Each added target rebuilds the line, and Update rebuilds it every frame, so the
 * random vertical offsets change every frame. OnDisable clears both the list and the drawn points.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChainEffectPlay : MonoBehaviour
{
    LineRenderer _renderer;

    public Transform startObj
    {
        get;
        set;
    }
    public List<Transform> _targetList = new List<Transform>();
    private void Awake()
    {
        _renderer = GetComponent<LineRenderer>();
    }


    /// <summary>
    /// Empties the chain so a reused object starts with no targets and nothing drawn.
    /// </summary>
    private void OnDisable()
    {
        _targetList.Clear();
        _renderer.positionCount = 0;
    }

    public void AddTarget(Transform target)
    {
        _targetList.Add(target);
        resetChain();
    }

    void resetChain()
    {
        // A chain needs at least two targets; with fewer, whatever points were drawn before stay
        // unchanged.
        if (_targetList.Count < 2)
            return;
        // Each pair of neighbouring targets gets two bent midpoints plus the end point. For
        // example, 3 targets give 2 segments and 7 points: index 0 is target 0, indices 1 and 2
        // are the bends, index 3 is target 1, and indices 4 to 6 cover the second segment.
        int pointCount = _targetList.Count - 1;

        _renderer.positionCount = pointCount * 3 + 1;
        Vector3[] pos = new Vector3[pointCount * 3 + 1];
        // If a target has been destroyed, the point keeps the position the renderer last held at
        // that index.
        pos[0] = _renderer.GetPosition(0);
        if (_targetList[0] != null)
        {
            pos[0] = _targetList[0].position;
        }
        for (int i = 1; i < _targetList.Count; i++)
        {

            Vector3 prevPos = _renderer.GetPosition((i-1) * 3);
            if (_targetList[i - 1] != null)
            {
               prevPos = _targetList[i - 1].position;
            }
            Vector3 targetPos = _renderer.GetPosition((i - 1) * 3 + 3);
            if (_targetList[i] != null)
            {
               targetPos = _targetList[i].position;
            }

            Vector3 first = Vector3.Lerp(prevPos, targetPos, 0.33f);
            // The bends sit at about one third and two thirds along the segment and are raised by
            // a random amount between -0.3 and 1.
            first.y = first.y+Random.Range(-0.3f, 1);
            Vector3 second = Vector3.Lerp(prevPos, targetPos, 0.66f);
            second.y = second.y + Random.Range(-0.3f, 1);

            pos[(i-1) * 3 + 1] = first;
            pos[(i-1) * 3 + 2] = second;
            pos[(i-1) * 3 + 3] = targetPos;

        }


        _renderer.SetPositions(pos);
    }

    // Update is called once per frame
    void Update()
    {
        if(_targetList.Count>1)
        {
            resetChain();
        }
    }
}
