/*
 * Draws a bone view of rootNode's hierarchy in the Scene view while this object is selected. The
 * root gets a green cube, and every other transform gets a blue line to its parent and a small red
 * cube.
 */
using UnityEngine;

public class ViewSkeleton : MonoBehaviour
{
    public Transform rootNode;
    public Transform[] childNodes;

    void OnDrawGizmosSelected()
    {
        if (rootNode != null)
        {
            // A list that already holds transforms is kept as it is. Call PopulateChildren to
            // rebuild it.
            if (childNodes == null)
                PopulateChildren();
            else if (childNodes.Length == 0)
                PopulateChildren();

            foreach (Transform t in childNodes)
            {
                if (t != rootNode)
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawLine(t.position, t.parent.position);
                    Gizmos.color = Color.red;
                    Gizmos.DrawCube(t.position, new Vector3(0.01f, 0.01f, 0.01f));
                } else
                {
                    Gizmos.color = Color.green;
                    Gizmos.DrawCube(t.position, new Vector3(0.1f, 0.1f, 0.1f));
                }
            }
        }
    }

    public void PopulateChildren()
    {
        // GetComponentsInChildren includes rootNode itself, which is why the drawing loop has a
        // root branch.
        childNodes = rootNode.GetComponentsInChildren<Transform>();
    }
}
