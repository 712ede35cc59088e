/*
 * Panel whose search sends a party invite with the text of a passed label, then hides itself;
 * while a raid search runs, it shows a warning instead.
 */
using UnityEngine;






public class Party_Search : MonoBehaviour
{
	public UILabel					label_text;

	public void Open()
	{
		gameObject.SetActive(true);

		label_text.text = string.Empty;
	}

	public void OnSearch(GameObject goInput)
	{
        if( UIRaidSearchingBtn.instance != null && UIRaidSearchingBtn.instance.isSearching)
        {
            CommonUtil.OpenWarningMsg(20073, false);   //파티 가입 불가. 레이드 파견중. 
            return;
        }

        if ( goInput ) {
			string strInput = goInput.GetComponent<UILabel>().text;
			MiroZa.Network_Send.Instance.C2G_Party_Invite(strInput);
            // Closes only after an invite is sent; a null input leaves the panel open.
            OnClose();
		}

	}


	public void OnClose()
	{ 
		gameObject.SetActive(false); 
	}
}
