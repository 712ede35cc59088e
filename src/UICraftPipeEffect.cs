/*
 * Hides itself on Awake. StartCraftEffect passes the call on to the craft window, if one exists,
 * and hides the effect again.
 */
using UnityEngine;

public class UICraftPipeEffect : MonoBehaviour
{
    void Awake()
    {
        if (base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(false);
        }
    }
    public void StartCraftEffect()
    {
        if (UIItemCraft.instance != null)
        {
            UIItemCraft.instance.StartCraftEffect();
        }
        base.gameObject.SetActive(false);
    }
}
