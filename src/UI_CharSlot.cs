using UnityEngine;

/// <summary>
/// One character slot. Assigning playerUID redraws the slot at once.
/// </summary>
public class UI_CharSlot : MonoBehaviour
{
	public int slotNum = -1;
	int _playerUID;
	public int playerUID {
		get {
            return _playerUID;		
        }

		set {
			_playerUID = value;
			ResetSlot ();
		}
	}

	public UILabel charName;
	public UISprite charIcon;
	public UILabel charLevel;
	public UILabel charPower;
	public UILabel charClass;

	public GameObject normal;
	public GameObject empty;
	public GameObject disabled;
	public GameObject highLight;

	/// <summary>
	/// A slot with player data shows name, level, combat power and class, and is highlighted when
	/// it holds the current player. Without data, a slot whose slotNum is still -1 is shown as
	/// disabled, and any other slot as empty.
	/// </summary>
	public void ResetSlot ()
	{
		PlayerData playerData = ObjectManager.instance.GetPlayer (_playerUID);
		if (playerData != null) {

			empty.SetActive (false);
			disabled.SetActive (false);
			normal.SetActive (true);

			charName.text = playerData.szName;
			charLevel.text = "LV." + playerData.nLevel.ToString ();
			charPower.text = "전투력 " + playerData.combatPoint.ToString ();

			// An unlisted class value leaves the class label and icon from the previous redraw.
			switch (playerData.charType.byClass) {
			case (byte)ECharacterType.Paladin:
					charClass.text = "팔라딘";
					charIcon.spriteName = "image_EXILESS";
					break;
			case (byte)ECharacterType.Lancer:
					charClass.text = "랜서";
					charIcon.spriteName = "image_LANCER";
					break;
			case (byte)ECharacterType.EdgeWalker:
					charClass.text = "엣지워커";
					charIcon.spriteName = "image_EDGEWORKER";
					break;
			case (byte)ECharacterType.Gunner:
					charClass.text = "거너";
					charIcon.spriteName = "image_GUNNER";
					break;
			}

			if (_playerUID == ObjectManager.instance.playerUID) {
				highLight.SetActive (true);
			} else {
				highLight.SetActive (false);
			}


		} else {
			if (slotNum == -1) {
				empty.SetActive (false);
				disabled.SetActive (true);
				highLight.SetActive (false);
				normal.SetActive (false);
			} else {
				empty.SetActive (true);
				disabled.SetActive (false);
				highLight.SetActive (false);
				normal.SetActive (false);
			}
		}
	}
}
