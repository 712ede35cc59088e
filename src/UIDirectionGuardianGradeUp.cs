/*
 * Plays the guardian grade-up timeline. PlayDirection looks up currGuardianIndex, shows that card,
 * stores the guardian it grades into, and unmutes only the timeline track for its grade.
 * ChangeCard swaps the card art to the stored next guardian. OpenResult notifies the info page and
 * opens the grade-up result with both indices. currGuardianIndex must be set before PlayDirection,
 * and PlayDirection must run first so nextguardianIndex is filled for ChangeCard and OpenResult.
 */
using UnityEngine;
using UnityEngine.Timeline;

public class UIDirectionGuardianGradeUp : UIDirectionPageBase
{
    public int currGuardianIndex;
    public TimelineAsset timeAsset;
    public UISprite cardIcon;
    public UISprite cardBg;

    private int nextguardianIndex;

    public override void InitDirction()
    {
        // 해당 UI가 떠있는 상황에서 연출이 나오는데, 모델이 침범할 수 있으므로 꺼준다.
        if (UIGuardianBookManager.instance != null)
            UIGuardianBookManager.instance.guardianinfoPage.guardianModelPos.gameObject.SetActive(false);

        base.InitDirction();

        // This is read after the base init, from the director's playable asset; it is null if that
        // asset is not a TimelineAsset.
        timeAsset = timelineDirector.playableAsset as TimelineAsset;
    }

    public override void PlayDirection()
    {
        LantaRex.XML_Guardian_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Guardian_Table>() as LantaRex.XML_Guardian_Table;
        LantaRex.XML_Guardian temp = table.guardian.Find(s => s.index == currGuardianIndex);
        // An index not in the table destroys this page instead of playing it.
        if (temp == null)
        {
            Close();
            return;
        }

        cardBg.spriteName = CommonUtil.GetGuardianGradeLargetBGName(temp.grade);
        cardIcon.spriteName = temp.guardianicon;
        nextguardianIndex = temp.gradeup_guardian_index;

        // Track "(n-1)_n" plays only for grade n, e.g. grade 3 unmutes "2_3" and mutes the other
        // four. Any grade outside 1 to 5 mutes all five, and tracks with other names are not
        // touched.
        foreach (TrackAsset track in timeAsset.GetOutputTracks())
        {
            if (track.name == "0_1")
            {
                if (temp.grade == 1)
                    track.muted = false;
                else
                    track.muted = true;
            }
            else if (track.name == "1_2")
            {
                if (temp.grade == 2)
                    track.muted = false;
                else
                    track.muted = true;
            }
            else if (track.name == "2_3")
            {
                if (temp.grade == 3)
                    track.muted = false;
                else
                    track.muted = true;
            }
            else if (track.name == "3_4")
            {
                if (temp.grade == 4)
                    track.muted = false;
                else
                    track.muted = true;
            }
            else if (track.name == "4_5")
            {
                if (temp.grade == 5)
                    track.muted = false;
                else
                    track.muted = true;
            }
        }

        base.PlayDirection();
    }

    public override void PlayDirectionSound()
    {
        audioSound = UIGuardianBookManager.instance.playerUISound("UI_Enchant_03");
    }

    public override void OpenResult()
    {
        // The base call stops the sound on a skip and hides this object.
        base.OpenResult();

        if (UIGuardianBookManager.instance != null)
        {
            // The info page is told about the grade-up before the result window opens, with the
            // old and new indices.
            UIGuardianBookManager.instance.guardianinfoPage.OnRecvGuardianGradeUP(currGuardianIndex);
            UIGuardianBookManager.instance.guardianinfoPage.gradeupResult.Open(currGuardianIndex, nextguardianIndex);
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches the card art to the next guardian; if that index is not in the table, the card
    /// stays unchanged.
    /// </summary>
    public void ChangeCard()
    {
        LantaRex.XML_Guardian_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Guardian_Table>() as LantaRex.XML_Guardian_Table;
        LantaRex.XML_Guardian temp = table.guardian.Find(s => s.index == nextguardianIndex);
        if (temp == null)
        {
            return;
        }

        cardBg.spriteName = CommonUtil.GetGuardianGradeLargetBGName(temp.grade);
        cardIcon.spriteName = temp.guardianicon;
    }
}
