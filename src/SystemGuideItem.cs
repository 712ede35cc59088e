using UnityEngine;
using LantaRex;

/// <summary>
/// Quest tracker row for the system guide waiting to be played. Tapping it opens that guide.
/// </summary>
public class SystemGuideItem : MonoBehaviour
{
    public UILabel guideNameLabel;

    int _systemGuideIndex = 0;
    public int systemGuideIndex
    {
        get { return _systemGuideIndex; }
        set
        {
            _systemGuideIndex = value;
            XML_GameData_Table gameDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
            XML_GameData_System_Guide_Data guideData = gameDataTable.tabledata[0].system_guide[0].system_guide.Find(s => s.index == _systemGuideIndex);
            guideNameLabel.text = guideData != null ? guideData.name : string.Empty;
        }
    }

    public void ClickGuide()
    {
        UIGameMenu.instance.OpenIngameTutorial(_systemGuideIndex);
    }
}
