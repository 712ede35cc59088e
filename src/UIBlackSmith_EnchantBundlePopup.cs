/*
 * Lets the player pick grades for a bundle: opening clears every check and adds the popup to the
 * game menu's popup list, the all toggle and grade toggles keep each other in sync, and OK sends
 * the checked grades to the level-up screen, then closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBlackSmith_EnchantBundlePopup : MonoBehaviour {
    public UITabBase allBtn;
    public UITabBase[] gradeArray;

    public TweenScale popupTweenScale;

    private void OnEnable() {
        UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
        popupTweenScale.enabled = true;
        popupTweenScale.ResetToBeginning();
        // Each opening starts with nothing checked.
        for (int i = 0; i < gradeArray.Length; i++) {
            gradeArray[i].CheckImage.gameObject.SetActive(false);
        }

        allBtn.CheckImage.gameObject.SetActive(false);
    }

    public void OnClickClose() {
        this.gameObject.SetActive(false);
    }

    public void OnClickAll() {
        allBtn.Toggle();
        // Grades that differ are set to the all box's new state.
        for (int i = 0; i < gradeArray.Length; i++)
        {
            if (gradeArray[i].CheckImage.gameObject.activeSelf != allBtn.CheckImage.gameObject.activeSelf)
            {
                gradeArray[i].CheckImage.gameObject.SetActive(allBtn.CheckImage.gameObject.activeSelf);
            }
        }
    }

    public void OnclickGrade(string index) {
        // A non-numeric or out-of-range index throws.
        int _index = int.Parse(index);
        gradeArray[_index].Toggle();
        bool allChk = true;
        // The all box ends checked only when every grade is.
        for (int i = 0; i < gradeArray.Length; i++) {
            if (gradeArray[i].CheckImage.gameObject.activeSelf == false) {
                allChk = false;
                break;
            }
        }

        if (allChk)
        {
            allBtn.CheckImage.gameObject.SetActive(true);
        }
        else
        {
            allBtn.CheckImage.gameObject.SetActive(false);
        }
    }

    public void OnClickOk() {
        List<int> bundleList = new List<int>();
        for (int i = 0; i < gradeArray.Length; i++) {
            if (gradeArray[i].CheckImage.gameObject.activeSelf) {
                // Slot i is grade i + 1, so slots 0 and 2 give [1, 3].
                bundleList.Add(i + 1);
            }
        }
        bundleList.Sort();

        // Without a level-up screen the selection is dropped, but the popup still closes.
        if (UIBlackSmith_Levelup.instance != null) {
            UIBlackSmith_Levelup.instance.BundleSelect(bundleList);
        }
        OnClickClose();
    }
}
