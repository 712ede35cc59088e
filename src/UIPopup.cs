using Firebase.Messaging;
using Firebase.Analytics;

using UnityEngine;
using UnityEngine.Purchasing;

using Xsolla.Core;
using Xsolla.Catalog;
using Newtonsoft.Json.Linq;


using MiroZa;

using VelveVio;
using LantaRex;

/// <summary>
/// Simple popup showing one number; closing it closes the main menu entry.
/// </summary>
public class UIPopup : MonoBehaviour
{
	public UILabel valueLabel;
	public UILabel[] storyLabel;

	public void ClickClose()
	{
		UIGameMenu.instance.CloseMenu(UIGameMenu.UI_TYPE.MENU);
	}



	/// <summary>
	/// Shows the value as plain digits with no grouping.
	/// </summary>
	public void SetValue(int value)
	{
		valueLabel.text = value.ToString();
		
	}
}
