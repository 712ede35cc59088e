/*
 * Plays the guardian level-up timeline for inputData, drawing the card straight from that data
 * with no table lookup. When it ends, it passes the data to the info page and opens the level-up
 * result with GuardianIndex, currLevel and nextLevel. Callers must fill these fields before
 * PlayDirection.
 */
using UnityEngine;
using UnityEngine.Timeline;
using VelveVio;

public class UIDirectionGuardianLevelup : UIDirectionPageBase
{
	int _GuardianIndex;
    public int GuardianIndex
    {
        get { return _GuardianIndex; }
        set { _GuardianIndex = value; }
    }

    public GuardianData inputData;
    public int         currLevel;
    public int         nextLevel;
    public GameObject  ModelSlot;
    public UISprite cardIcon;
    public UISprite cardBg;

    public override void InitDirction()
    {
        // 해당 UI가 떠있는 상황에서 연출이 나오는데, 모델이 침범할 수 있으므로 꺼준다.
        if (UIGuardianBookManager.instance != null)
            UIGuardianBookManager.instance.guardianinfoPage.guardianModelPos.gameObject.SetActive(false);

        base.InitDirction();
    }

    public override void PlayDirection()
    {
        // inputData must already be assigned here, since its icon and grade are read without a
        // check.
        cardIcon.spriteName = inputData.guardianicon;
        cardBg.spriteName = CommonUtil.GetGuardianGradeLargetBGName(inputData.grade);
        
        base.PlayDirection();
    }

    public override void PlayDirectionSound()
    {
        audioSound = UIGuardianBookManager.instance.playerUISound("UI_Enchant_03");
    }

    public override void OpenResult()
    {
        // The base call stops the sound on a skip before the info page is updated.
        base.OpenResult();

        if (UIGuardianBookManager.instance != null)
        {
            UIGuardianBookManager.instance.guardianinfoPage.OnRecvGuardianLevelup(inputData);
            // The level-up result receives the index and both levels exactly as the caller set
            // them.
            UIGuardianBookManager.instance.guardianinfoPage.levelupResult.Open(GuardianIndex, currLevel, nextLevel);
        }

        gameObject.SetActive(false);
    }
}
