/*
 * Lets the player pick card grades and a resistered flag, then hands them to the decomposition
 * page's CardBundleSelect and closes. Each tab's CheckImage being active is its selection state,
 * and the all tab and the grade tabs are kept in step through it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGuardianBundleSelectPopup : MonoBehaviour
{
    public UITabBase allBtn;
    public UITabBase resistered;
    public UITabBase[] gradeArray;

    public TweenScale popupTweenScale;

    /// <summary>
    /// Each opening adds the popup to the menu's popup list, restarts the scale tween and clears
    /// every check, so selections start empty.
    /// </summary>
    private void OnEnable()
    {
        UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);

        this.popupTweenScale.enabled = true;
        this.popupTweenScale.ResetToBeginning();

        for(int i = 0; i < gradeArray.Length; i++)
        {
            gradeArray[i].CheckImage.gameObject.SetActive(false);
        }

        allBtn.CheckImage.gameObject.SetActive(false);
        resistered.CheckImage.gameObject.SetActive(false);
    }

    public void OnClickClose()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickAll()
    {
        allBtn.Toggle();

        for(int i = 0; i < gradeArray.Length; i++)
        {
            // After allBtn toggles, each grade check copies its state; the inequality only skips
            // redundant SetActive calls.
            if (gradeArray[i].CheckImage.gameObject.activeSelf != allBtn.CheckImage.gameObject.activeSelf)
            {
                gradeArray[i].CheckImage.gameObject.SetActive(allBtn.CheckImage.gameObject.activeSelf);
            }
        }
    }

    public void OnclickGrade(string index)
    {
        // The index comes as text, so "2" toggles gradeArray[2].
        int num = int.Parse(index);
        gradeArray[num].Toggle();

        bool checkAll = true;
        for (int i = 0; i < gradeArray.Length; i++)
        {
            if (!gradeArray[i].CheckImage.gameObject.activeSelf)
            {
                checkAll = false;
                break;
            }
        }

        // All stays checked only while every grade is checked, and an empty gradeArray leaves
        // checkAll true.
        if(checkAll) allBtn.CheckImage.gameObject.SetActive(true);
        else allBtn.CheckImage.gameObject.SetActive(false);
    }

    public void OnClickOk()
    {
        List<int> gradeList = new List<int>();
        for(int i = 0; i < gradeArray.Length; i++)
        {
            if (gradeArray[i].CheckImage.gameObject.activeSelf)
            {
                // Grades are one-based, so checked slots 0 and 2 send [1, 3].
                gradeList.Add(i + 1);
            }
        }

        bool deckRegi = resistered.CheckImage.gameObject.activeSelf;

        UIGuardianBookManager.instance.guardianDecompositionPage.CardBundleSelect(gradeList, deckRegi);

        this.OnClickClose();
    }
}
