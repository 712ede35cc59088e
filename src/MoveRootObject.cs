using UnityEngine;

public class MoveRootObject : MonoBehaviour
{
    public Transform root;
    private Transform _trans;

    // Use this for initialization
    void Start()
    {
        _trans = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (root != null)
        {
            // Copies local position only, so world positions match only under matching parents.
            _trans.localPosition = root.localPosition;
        }
    }
}
