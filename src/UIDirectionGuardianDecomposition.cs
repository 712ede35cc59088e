/*
 * Plays the decomposition effect. Clones of the cards on the decomposition page slide to this
 * object's center, then the timeline plays and the result popup opens. StartDirectionRoutine
 * clears leftover clones and restarts the StartDirection coroutine. That coroutine clones and
 * hides each page card, moves the clones over DelayTime seconds, destroys them and calls
 * PlayDirection. OpenResult shows the page cards again, opens the page's result popup and brings
 * back the guardian model. tempCardList holds the clones between frames so either a restart or the
 * end of the move can destroy them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDirectionGuardianDecomposition : UIDirectionPageBase
{
    /// <summary>
    /// The length, in seconds, of the slide from each card's position to the center.
    /// </summary>
    public float DelayTime;
    public UIGuardianCardListItem centerItemIcon;

    private Coroutine currRoutine;
    private GameObject cashingObj;
    private List<TempCardMember> tempCardList = new List<TempCardMember>();

    public override void InitDirction()
    {
        // The prefab is loaded only while the cache is empty, so repeated initialisation does not
        // load it again.
        if (cashingObj == null)
            cashingObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIGuardianCardListItem") as GameObject;

        // 해당 UI가 떠있는 상황에서 연출이 나오는데, 모델이 침범할 수 있으므로 꺼준다.
        if (UIGuardianBookManager.instance != null)
            UIGuardianBookManager.instance.guardianinfoPage.guardianModelPos.gameObject.SetActive(false);

        // The base call runs last; it resets the timeline, hides this object and clears isSkip.
        base.InitDirction();
    }

    public override void PlayDirectionSound()
    {
        // The handle is kept in audioSound so the base OpenResult can stop the sound when the
        // effect is skipped.
        audioSound = UIGuardianBookManager.instance.playerUISound("UI_Enchant_03");
    }

    public override void OpenResult()
    {
        // The base call stops the sound on a skip and hides this object before the page cards and
        // popup are restored.
        base.OpenResult();

        if (UIGuardianDecompositionPage.instance != null)
        {
            List<UIGuardianCardListItem> itemlist = UIGuardianDecompositionPage.instance.decompositionCardItemList;
            for (int i = 0; i < itemlist.Count; ++i)
            {
                itemlist[i].gameObject.SetActive(true);
            }
        }

        if (UIGuardianDecompositionPage.instance != null)
            UIGuardianDecompositionPage.instance.resultPopup.Open();

        gameObject.SetActive(false);

        // 연출 완료 후에 다시 활성화 
        if (UIGuardianBookManager.instance != null)
            UIGuardianBookManager.instance.guardianinfoPage.guardianModelPos.gameObject.SetActive(true);
    }

    public override void PlayDirection()
    {
        base.PlayDirection();
    }

    public void StartDirectionRoutine()
    {
       // The object must be active before StartCoroutine, because Unity cannot start a coroutine
       // on an inactive GameObject.
       gameObject.SetActive(true);

        for (int i = 0; i < tempCardList.Count; ++i)
        {
            // This removes clones left by a run that was interrupted before its own cleanup.
            DestroyImmediate(tempCardList[i].obj);
        }
        tempCardList.Clear();
        centerObj.gameObject.SetActive(false);

        if (currRoutine != null)
        {
            // The stop uses the same string name the coroutine was started with, so a running copy
            // is halted before a new one begins.
            StopCoroutine("StartDirection");
        }
        currRoutine = StartCoroutine("StartDirection");
    }

    IEnumerator StartDirection()
    {
        float currTime = 0f;

        List<UIGuardianCardListItem> itemlist = UIGuardianDecompositionPage.instance.decompositionCardItemList;
        for (int i = 0; i < itemlist.Count; ++i)
        {
            GameObject newobj = Instantiate(itemlist[i].gameObject);
            // Setting the world position before parenting keeps the clone on top of its original.
            // Its local position is read only after parenting, so originPos is in this object's
            // space.
            newobj.transform.position = itemlist[i].gameObject.transform.position;
            newobj.transform.parent = transform;
            newobj.transform.localScale = Vector3.one;
            newobj.GetComponent<UIGuardianCardListItem>().SetData(itemlist[i].data, UIGuardianCardListItem.LISTTYPE.INVEN);

            TempCardMember temp = new TempCardMember();
            temp.obj = newobj;
            temp.originPos = newobj.transform.localPosition;
            tempCardList.Add(temp);

            // The original is hidden so only the moving clone is visible; OpenResult shows it
            // again.
            itemlist[i].gameObject.SetActive(false);

            // 가운데 캐릭 정보
            if (i == itemlist.Count-1)
            {
                centerItemIcon.SetData(itemlist[i].data, UIGuardianCardListItem.LISTTYPE.INVEN);
            }
        }


        yield return new WaitForSeconds(0.2f);

        while (currTime <= DelayTime)
        {
            // This is the fraction of the move done. For example, with DelayTime 0.5 and currTime
            // 0.25 it is 0.5, so each clone sits halfway between its start and the local origin.
            float time = currTime / DelayTime;
            for (int i = 0; i < tempCardList.Count; ++i)
            {
                tempCardList[i].obj.transform.localPosition = Vector3.Lerp(tempCardList[i].originPos, Vector3.zero, time);
            }
            currTime += Time.deltaTime;
            yield return null;
        }

        for (int i = 0; i < tempCardList.Count; ++i)
        {
            DestroyImmediate(tempCardList[i].obj);
        }
        tempCardList.Clear();

        // Once the clones are gone, the timeline is started through the base PlayDirection.
        PlayDirection();
    }

    /// <summary>
    /// Pairs one clone with the local position it slides from.
    /// </summary>
    private class TempCardMember
    {
        public GameObject obj;
        public Vector3 originPos;
    }
}
