/*
 * Keeps one persistent loading screen: Awake publishes the component as the static instance, Start
 * builds the page from the UI/LoadingPage resource and hides it, and ShowPage toggles the page.
 * Each time the page is shown, ShowPage picks its background sprite from the player's current map
 * ID.
 */
using UnityEngine;

public class UILoading : MonoBehaviour
{
	private static UILoading _instance = null;

	public static UILoading instance { get { return _instance; } }

	GameObject _loadingPage;

	public Sprite town;
	public Sprite fild;
	public Sprite fild2;

	void Awake()
	{
		_instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad(gameObject);

		// ShowPage needs Start to have run first, because until then _loadingPage is null.
		_loadingPage = Instantiate(Resources.Load("UI/LoadingPage")) as GameObject;
		_loadingPage.transform.parent = gameObject.transform;
		_loadingPage.transform.position = Vector3.zero;
		_loadingPage.transform.localScale = Vector3.one;


		_loadingPage.SetActive(false);
		
	}
	
	public void ShowPage(bool isShow)
	{
		_loadingPage.SetActive(isShow);

		if (isShow == true)
		{
			SpriteRenderer changeLoadImg = _loadingPage.GetComponentInChildren<SpriteRenderer>();
			if (changeLoadImg != null)
			{
				// The town map gets town, the field battle map gets fild2, and any other map ID
				// gets fild.
				if (ObjectManager.instance.playerData.nMapID == (int)E_MAP_ID.E_MAP_TOWN)
				{ changeLoadImg.sprite = town; }
				else if (ObjectManager.instance.playerData.nMapID == (int)E_MAP_ID.E_MAP_FIELD_BATTLE)
				{ changeLoadImg.sprite = fild2; }
				else { changeLoadImg.sprite = fild; }
			}
		}
	}
}
