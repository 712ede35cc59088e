/*
 * Runs a popup for choosing how many copies of the selected guardian card to decompose, from zero
 * up to the number owned. Awake builds the card icon once, and each OnEnable fills it from the
 * decomposition page's current selection and resets the count to zero. The count changes through
 * step buttons, held buttons repeated each frame, the slider, or the jump buttons. OK moves the
 * chosen amount out of the stack and into the page's decomposition list.
 */
using UnityEngine;
using LantaRex;

public class UIGuardianDecompositionCountPopup : MonoBehaviour
{
	public GameObject IconPos;
	public UILabel nameLabel;
	public UILabel currCountLabel;
	public UILabel maxCountLabel;
	public UISlider progressBar;
	private UIGuardianCardListItem icon;

	private int maxCount;
	private int currCount;

	private bool isUpdateBar;

	public TweenScale popupTweenScale;
	public UIGuardianLevelupPopup.PressBtns[] pressBtns;

	void Awake()
	{
		GameObject obj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIGuardianCardListItem") as GameObject;
		GameObject temp = Instantiate(obj) as GameObject;
		temp.transform.parent = IconPos.transform;
		temp.transform.localPosition = Vector3.zero;
		temp.transform.localRotation = Quaternion.identity;
		temp.transform.localScale = Vector3.one;
		icon = temp.GetComponent<UIGuardianCardListItem>();
	}

	void OnEnable()
	{
		UIGameMenu.instance.uiPopupObjList.Add(gameObject);
		popupTweenScale.enabled = true;
		popupTweenScale.ResetToBeginning();
		ItemData itemdata = UIGuardianBookManager.instance.guardianDecompositionPage.currSelectItem.data;
		icon.SetData(itemdata, UIGuardianCardListItem.LISTTYPE.INVEN);
		maxCount = itemdata.itemCount;
		currCount = 0;
		progressBar.value = 0f;
		maxCountLabel.text = "보유 : " + maxCount;

		XML_Guardian_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Guardian_Table>();
		// Looks up the display name by the guardian index of the item's first guardian card entry.
		nameLabel.text = table.guardian.Find(s => s.index == itemdata.item_Effect.iut_guardian_card[0].guardian_index).name;
	}

	void Update()
	{
		// Runs every frame while a button is held, so holding LEFT or RIGHT steps the count by one
		// per frame.
		for (int i = 0; i < pressBtns.Length; i++) {
			if (pressBtns[i].state) {
				OnClickBtn(pressBtns[i].btnObj.name);
			}
		}
	}

	public void changeValue()
	{
		// Button handlers clear isUpdateBar before setting the slider from code, so the first
		// callback after that is skipped and the flag is re-armed; later drags set the count, e.g.
		// maxCount 20 at value 0.5 gives 10.
		if (isUpdateBar) {
			float value = progressBar.value;
			currCount = Mathf.RoundToInt(maxCount * value);
			currCountLabel.text = currCount.ToString();
		} else {
			isUpdateBar = true;
		}

	}

	public void OnClickBtn(string name)
	{
		// The button object's name is its numeric BTNTYPE value.
		BTNTYPE btnType = (BTNTYPE)int.Parse(name);
		int beforeValue = currCount;
		isUpdateBar = false;
		switch (btnType) {
		case BTNTYPE.MINUS:
			if (currCount > 0) currCount--;
			break;
		case BTNTYPE.PLUS:
			if (currCount < maxCount) currCount++;
			break;
		case BTNTYPE.LEFT:
			if (currCount > 0) currCount--;
			break;
		case BTNTYPE.RIGHT:
			if (currCount < maxCount) currCount++;
			break;
		}

		// The count only changes when maxCount is above zero, so this division never runs with a
		// zero divisor.
		if (beforeValue != currCount) {
			progressBar.value = (float)currCount / (float)maxCount;
			currCountLabel.text = currCount.ToString();
		}
	}

	public void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	public void OnClickOk()
	{
		if (currCount > 0) {
			// The count is subtracted first, so the copy below starts from the reduced stack and
			// then gets the chosen amount.
			UIGuardianBookManager.instance.guardianDecompositionPage.currSelectItem.data.itemCount -= currCount;
			UIGuardianBookManager.instance.guardianDecompositionPage.currSelectItem.Recount();
			ItemData itemdata = new ItemData();
			itemdata.CopyData(UIGuardianBookManager.instance.guardianDecompositionPage.currSelectItem.data);
			itemdata.itemCount = currCount;

			UIGuardianBookManager.instance.guardianDecompositionPage.AddDecompositionList(itemdata, true);
		}
		OnClickClose();
	}

	private void ButtonPress(GameObject sender, bool state)
	{
		// Objects named "2" and "3" (LEFT and RIGHT) feed the hold states that Update polls.
		switch (sender.name) {
		case "2":
			pressBtns[0].state = state;
			break;
		case "3":
			pressBtns[1].state = state;
			break;
		}
	}

	public void ClickCountBtn(string name)
	{
		int beforeValue = currCount;
		isUpdateBar = false;
		// Codes 0–5 mean +1, +10, max, −1, −10 and zero; e.g. maxCount 25, count 20, code 1 gives
		// 30, which is clamped to 25, and the slider moves to 1.0.
		switch (int.Parse(name)) {
		case 0:
			currCount += 1;
			if (currCount > maxCount) currCount = maxCount;
			break;
		case 1:
			currCount += 10;
			if (currCount > maxCount) currCount = maxCount;
			break;
		case 2:
			currCount = maxCount;
			break;
		case 3:
			currCount -= 1;
			if (currCount > maxCount) currCount = maxCount;
			if (currCount < 0) currCount = 0;
			break;
		case 4:
			currCount -= 10;
			if (currCount > maxCount) currCount = maxCount;
			if (currCount < 0) currCount = 0;
			break;
		case 5:
			currCount = 0;
			break;

		}

		if (beforeValue != currCount) {
			progressBar.value = (float)currCount / (float)maxCount;
			currCountLabel.text = currCount.ToString();
		}
	}

	private enum BTNTYPE
	{
		MINUS = 0,
		PLUS = 1,
		LEFT = 2,
		RIGHT = 3,
	}
}
