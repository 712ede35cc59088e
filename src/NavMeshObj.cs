using UnityEngine;

public class NavMeshObj : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The context menu entry has an empty body and does nothing.
    /// </summary>
    [ContextMenu("Delete Tri")]
    static void DeleteTri()
    {
    }
}
