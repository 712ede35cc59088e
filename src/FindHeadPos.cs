using UnityEngine;

# if UNITY_EDITOR
using UnityEditor;
# endif

public class FindHeadPos : MonoBehaviour
{
    private bool isReset;

    // 寻找角色身上动画脚本
    private CharAnimator FindCharAnimator(Transform tr)
    {
        if (tr == null) return null;

        CharAnimator charAnimator = null;
        charAnimator = tr.gameObject.GetComponent<CharAnimator>();
        if (charAnimator != null) return charAnimator;
        return FindCharAnimator(tr.parent);
    }
    
    // Start is called before the first frame update
    void Start()
    {
        MoveHead();
    }

    private void MoveHead()
    {
        CharAnimator charAnimator = FindCharAnimator(transform);
        if (charAnimator != null && charAnimator.objData != null)
        {
            var pos = charAnimator.transform.position + new Vector3(0, charAnimator.objData.objHeight * 0.01f, 0);
            transform.localPosition = transform.parent.InverseTransformPoint(pos);
        }
    }

    private void OnEnable() {
        if (isReset)
        {
            MoveHead();
            isReset = false;
        }
    }

    private void OnDisable() {
        isReset = true;
    }
}
