/*
 * Popup that shows how many guardian pieces a decomposition yielded, using the icon of the first
 * table item with the piece sub-type. Showing it clears the page's isDecomposing flag, and hiding
 * it makes the page rebuild its lists.
 */
using UnityEngine;

public class UIGuardianDecompositionResult : MonoBehaviour {
    public UIItemIcon itemIcon;
    public UILabel CountLabel;
    public int pieceNum=0;
    public TweenScale popupTweenScale;

    public void Awake() {
        var item = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Item_Table>() as LantaRex.XML_Item_Table;
		var getItem = item.item.Find( s=>s.sub_type == "isc_guardian_piece" );
		itemIcon.SetItemData( getItem );
    }
    public void Open() {
        popupTweenScale.enabled = true;
        // Rewinds the scale tween so it plays from the start on every Open.
        popupTweenScale.ResetToBeginning();
        gameObject.SetActive( true );
        itemIcon.CountLabel.text = CommonUtil.ConvertValueStringFormat( pieceNum, VelveVio.STRINGFORMATTYPE.NUMBERING );
        CountLabel.text = "획득 개수: " + CommonUtil.ConvertValueStringFormat( pieceNum, VelveVio.STRINGFORMATTYPE.NUMBERING );
    }

    public void OnClickOkBtn() {
        gameObject.SetActive( false );
    }

    private void OnEnable() {
        UIGuardianDecompositionPage.instance.isDecomposing = false;
        UIGameMenu.instance.uiPopupObjList.Add( gameObject );
    }

    private void OnDisable() {
        // Closing through the OK button or any other deactivation refreshes the page.
        UIGuardianDecompositionPage.instance.OnRecvDecompositionGuardianCard();
    }

}
