/*
 * On every enable, rewinds all UITweeners here and in children and plays them forward.
 */
using UnityEngine;

public class ResetObject : MonoBehaviour
{
    void OnEnable()
    {
        UITweener[] arrTween = GetComponentsInChildren<UITweener>();

        for (int i = 0; i < arrTween.Length; i++)
        {
            arrTween [i].ResetToBeginning();
            arrTween [i].Play(true);
        }

    }
}
