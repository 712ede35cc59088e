/// <summary>
/// Fills a grid with 40 emoticon buttons cloned from a template, registers itself in the game
/// menu's popup list when shown, and on a click appends the emoticon's character to the chat input,
/// then hides.
/// </summary>
public class UIChatPopupEmoticon : UIChatPopup
{
	public UnityEngine.GameObject cashingObj;

	public UIGrid objGrid;

	public UIChatPopupEmoticon()
		: base()
	{
	}

	private void Awake()
	{
		int baseCode = 970;
		for (int index = 0; index < 40; index++)
		{
			UnityEngine.GameObject item = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(cashingObj);
			// The name stores a character code, e.g. index 0 gives "970", which ClickEmoticon
			// parses back into a character.
			item.name = (baseCode + index).ToString();
			item.transform.parent = objGrid.transform;
			string number = string.Format("{0:D2}", index + 1);
			item.GetComponent<UISprite>().spriteName = "40_emoticon_" + number;
			CommonUtil.InitTransform(item.transform);
		}
		UnityEngine.Object.DestroyImmediate(cashingObj);
		objGrid.Reposition();
	}

	private void OnEnable()
	{
		UIGameMenu.instance.uiPopupObjList.Add(gameObject);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	public void ClickEmoticon(string name)
	{
		UIChat.instance.OnChangeChat(UIChat.instance.inputText.value + "[ffffff]" + System.Convert.ToChar(int.Parse(name)) + "[-]");
		Close();
	}
}
