/*
 * Shows a guardian card's four main stats before and after a grade-up, with the before side built
 * at level 30 from one guardian index and the after side from the next index. Each of the four
 * stat rows is shown only when its attribute name is set, and is formatted by the format type of
 * that attribute. While the popup is open it hides the guardian model on the info page and
 * registers itself in the menu's popup list.
 */
using UnityEngine;

// 강화했을 때 보여주는 창 강화창 마지막에 나옴
// 상태값보여주는 단일창
[System.Serializable]
public class GradeStatViewLabel {
	public UILabel Title;
	public UILabel CurrValue;
	public UILabel NextValue;
	public UISprite arrowSpr;

}

public class UIGuardianGradeUpResultPopup : MonoBehaviour {
	/// <summary>
	/// Level forced on the current card so its stats are shown at level 30.
	/// </summary>
	private const int maxLaevel = 30;

	public UISprite icon;
	public UISprite iconBg;
	public UISprite currGradeIcon;
	public UISprite nextGradeIcon;
	/// <summary>
	/// Both arrays need at least four entries, one per main stat slot.
	/// </summary>
	public StatviewLabel[] currStats;
	public StatviewLabel[] nextStats;
	public TweenScale popupTweenScale;

	/// <summary>
	/// gdIndex is the card being upgraded; nextIndex is the guardian it turns into.
	/// </summary>
	public void Open( int gdIndex, int nextIndex) {
		popupTweenScale.enabled = true;
		popupTweenScale.ResetToBeginning();

		// 강화 카드
		var card = new VelveVio.GuardianData();
		card.SetGuardianIndex( gdIndex );
		card.SetLevel( maxLaevel ); // 최대 레벨로 만들어줌.

		// 강화 결과
		var resultCard = new VelveVio.GuardianData();
		resultCard.SetGuardianIndex( nextIndex );
		icon.spriteName = resultCard.guardianicon + "_ss";
		iconBg.spriteName = CommonUtil.GetGuardianGradeBGName( resultCard.grade );
		currGradeIcon.spriteName = CommonUtil.GetItemGradeCommonAtlas( card.grade );
		nextGradeIcon.spriteName = CommonUtil.GetItemGradeCommonAtlas( resultCard.grade );
		if( string.IsNullOrEmpty( card.main_01 ) == false ) {
			currStats[0].title.gameObject.SetActive( true );
			currStats[0].title.text = CommonUtil.GetAttributeText( CommonUtil.GetAttributeTextIndex( card.main_01 ) );
			currStats[0].value.text = CommonUtil.ConvertValueStringFormat( card.value_01, CommonUtil.GetAttributeTextFormatType( CommonUtil.GetAttributeTextIndex( card.main_01 ) ) );
		}
		else {
			// Only the title object is hidden; the value label keeps whatever text it showed
			// before.
			currStats[0].title.gameObject.SetActive( false );
		}
		if( string.IsNullOrEmpty( card.main_02 ) == false ) {
			currStats[1].title.gameObject.SetActive( true );
			currStats[1].title.text = CommonUtil.GetAttributeText( CommonUtil.GetAttributeTextIndex( card.main_02 ) );
			currStats[1].value.text = CommonUtil.ConvertValueStringFormat( card.value_02, CommonUtil.GetAttributeTextFormatType( CommonUtil.GetAttributeTextIndex( card.main_02 ) ) );
		}
		else {
			currStats[1].title.gameObject.SetActive( false );
		}
		if( string.IsNullOrEmpty( card.main_03 ) == false ) {
			currStats[2].title.gameObject.SetActive( true );
			currStats[2].title.text = CommonUtil.GetAttributeText( CommonUtil.GetAttributeTextIndex( card.main_03 ) );
			currStats[2].value.text = CommonUtil.ConvertValueStringFormat( card.value_03, CommonUtil.GetAttributeTextFormatType( CommonUtil.GetAttributeTextIndex( card.main_03 ) ) );
		}
		else {
			currStats[2].title.gameObject.SetActive( false );
		}
		if( string.IsNullOrEmpty( card.main_04 ) == false ) {
			currStats[3].title.gameObject.SetActive( true );
			currStats[3].title.text = CommonUtil.GetAttributeText( CommonUtil.GetAttributeTextIndex( card.main_04 ) );
			currStats[3].value.text = CommonUtil.ConvertValueStringFormat( card.value_04, CommonUtil.GetAttributeTextFormatType( CommonUtil.GetAttributeTextIndex( card.main_04 ) ) );
		}
		else {
			currStats[3].title.gameObject.SetActive( false );
		}

		if( string.IsNullOrEmpty( resultCard.main_01 ) == false ) {
			nextStats[0].title.gameObject.SetActive( true );
			nextStats[0].title.text = CommonUtil.GetAttributeText( CommonUtil.GetAttributeTextIndex( resultCard.main_01 ) );
			nextStats[0].value.text = CommonUtil.ConvertValueStringFormat( resultCard.value_01, CommonUtil.GetAttributeTextFormatType( CommonUtil.GetAttributeTextIndex( resultCard.main_01 ) ) );
		}
		else {
			nextStats[0].title.gameObject.SetActive( false );
		}
		if( string.IsNullOrEmpty( resultCard.main_02 ) == false ) {
			nextStats[1].title.gameObject.SetActive( true );
			nextStats[1].title.text = CommonUtil.GetAttributeText( CommonUtil.GetAttributeTextIndex( resultCard.main_02 ) );
			nextStats[1].value.text = CommonUtil.ConvertValueStringFormat( resultCard.value_02, CommonUtil.GetAttributeTextFormatType( CommonUtil.GetAttributeTextIndex( resultCard.main_02 ) ) );
		}
		else {
			nextStats[1].title.gameObject.SetActive( false );
		}
		if( string.IsNullOrEmpty( resultCard.main_03 ) == false ) {
			nextStats[2].title.gameObject.SetActive( true );
			nextStats[2].title.text = CommonUtil.GetAttributeText( CommonUtil.GetAttributeTextIndex( resultCard.main_03 ) );
			nextStats[2].value.text = CommonUtil.ConvertValueStringFormat( resultCard.value_03, CommonUtil.GetAttributeTextFormatType( CommonUtil.GetAttributeTextIndex( resultCard.main_03 ) ) );
		}
		else {
			nextStats[2].title.gameObject.SetActive( false );
		}
		if( string.IsNullOrEmpty( resultCard.main_04 ) == false ) {
			nextStats[3].title.gameObject.SetActive( true );
			nextStats[3].title.text = CommonUtil.GetAttributeText( CommonUtil.GetAttributeTextIndex( resultCard.main_04 ) );
			nextStats[3].value.text = CommonUtil.ConvertValueStringFormat( resultCard.value_04, CommonUtil.GetAttributeTextFormatType( CommonUtil.GetAttributeTextIndex( resultCard.main_04 ) ) );
		}
		else {
			nextStats[3].title.gameObject.SetActive( false );
		}

		// Activated last, after all labels are filled, so OnEnable runs on a fully set popup.
		gameObject.SetActive( true );
	}

	public void OnClickOk() {
		gameObject.SetActive( false );
	}

	private void OnEnable() {
		UIGameMenu.instance.uiPopupObjList.Add( gameObject );

		// The model is hidden only when the guardian book manager exists.
		if( UIGuardianBookManager.instance != null ) {
			UIGuardianBookManager.instance.guardianinfoPage.guardianModelPos.gameObject.SetActive(false);
		}
	}

	private void OnDisable() {
		// Shows the model again through UIGuardianInfoPage.instance, a different reference from
		// the one OnEnable checks.
		UIGuardianInfoPage.instance.guardianModelPos.gameObject.SetActive(true);
	}
}

/// <summary>
/// Title and value label pair for one stat row in currStats and nextStats.
/// </summary>
[System.Serializable]
public class StatviewLabel {
	public UILabel title;
	public UILabel value;
}
