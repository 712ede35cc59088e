/*
 * Controls the character selection scene and shows pages of only one type (select, create or
 * costume) by deactivating every other page in arrPage. Create and costume pages are loaded on
 * first use: from an asset bundle when one opens, otherwise from Resources. Each loaded page is
 * then parented here and appended to arrPage, so later switches find it instead of loading again.
 * The static instance is set in Awake and is null before that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_CharSelectScene : MonoBehaviour
{
	private static UI_CharSelectScene _instance = null;
	public static UI_CharSelectScene instance {
		get { return _instance; }
	}

	public UI_CharPage[] arrPage;
	public Camera uimainCam;

	public List<GameObject> uiEffectList = new List<GameObject>();

	/// <summary>
	/// Returns the first E_CREATE page, or synchronously loads the create prefab from Resources
	/// only, appends it and returns it. Returns null if the prefab is missing; the new page keeps
	/// the prefab's active state.
	/// </summary>
	public UI_CharCreate getCreatePage ()
	{
		for (int i = 0; i < arrPage.Length; ++i) {
			if (arrPage [i].page_type == UI_CharPage.E_PAGE_TYPE.E_CREATE) {
				return (UI_CharCreate)arrPage [i];
			}
		}

		List<UI_CharPage> tempPage = new List<UI_CharPage> ();
		for (int i = 0; i < arrPage.Length; ++i) {
			tempPage.Add (arrPage [i]);
		}

		GameObject ui = Resources.Load ("UI/Main/UI_CharSelect_Create") as GameObject;
		if (ui != null) {
			ui = Object.Instantiate (ui) as GameObject;

			ui.transform.parent = transform;
			CommonUtil.InitTransform (ui.transform);

			UI_CharPage page = ui.GetComponent<UI_CharPage> ();
            tempPage.Add(page);
			arrPage = tempPage.ToArray ();

			return (UI_CharCreate)page;
		}
		
		return null;
	}

	void Awake ()
	{
		_instance = this;
	}

	// Use this for initialization
	void Start ()
	{


		if (SoundManager.instance != null)
			SoundManager.instance.PlaySound_BGM (2002);

		for (int i = 0; i < arrPage.Length; ++i) {
			UI_CharPage page = arrPage [i];
			if (page.page_type == UI_CharPage.E_PAGE_TYPE.E_SELECT) {
				page.gameObject.SetActive (true);
			} else {
				page.gameObject.SetActive (false);
			}
		}
           
        SoundManager.instance.PlaySound_BGM(2002);
    }


	void Update ()
	{
		// Editor-only debug toggle: Left Alt+X blanks the UI camera, and pressing it again
		// restores only the UI and Bloom layers, whatever the mask was before.
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			if (Input.GetKey (KeyCode.LeftAlt) &&
				Input.GetKeyDown (KeyCode.X)) {
				if (uimainCam.cullingMask != LayerMask.GetMask ("Nothing")) {
					uimainCam.cullingMask = LayerMask.GetMask ("Nothing");
				} else {
					string[] layerList = new string[2]{ "UI", "Bloom" };
					uimainCam.cullingMask = LayerMask.GetMask (layerList);
				}
			}
		}
	}

	public void OnClickSelectPage ()
	{
		for (int i = 0; i < arrPage.Length; ++i) {
			UI_CharPage page = arrPage [i];
			if (page.page_type == UI_CharPage.E_PAGE_TYPE.E_SELECT) {
				page.gameObject.SetActive (true);
			} else {
				page.gameObject.SetActive (false);
			}
		}
	}

	public void OnClickCreatePage ()
	{
		// Started by name, so StopCoroutine("RunCreatePage") can stop it.
		StartCoroutine ("RunCreatePage");
	}

	IEnumerator RunCreatePage ()
	{
		bool find = false;

		for (int i = 0; i < arrPage.Length; ++i) {
			UI_CharPage page = arrPage [i];
			if (page.page_type == UI_CharPage.E_PAGE_TYPE.E_CREATE) {
				page.gameObject.SetActive (true);
				find = true;
			} else {
				page.gameObject.SetActive (false);
			}
		}

		if (find == false) {
			List<UI_CharPage> tempPage = new List<UI_CharPage> ();
			for (int i = 0; i < arrPage.Length; ++i) {
				tempPage.Add (arrPage [i]);
			}

			GameObject ui = null;

			AssetBundleManager.AssetInfo asset = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle ("vb_scene_charselect_ui.dat");
			if (asset != null) {
				// Waits one frame at a time until the bundle has finished opening, then loads the
				// prefab asynchronously over further frames.
				while (asset.bundle == null) {
					yield return null;
				}

				AssetBundleRequest req = asset.bundle.LoadAssetAsync ("Assets/Resources/UI/Main/UI_CharSelect_Create.prefab");
				while (!req.isDone) {
					yield return null;
				}

				ui = req.asset as GameObject;
			} else {
				ui = Resources.Load ("UI/Main/UI_CharSelect_Create") as GameObject;
			}

			if (ui != null) {
				ui = Object.Instantiate (ui) as GameObject;
				
				ui.transform.parent = transform;
				CommonUtil.InitTransform (ui.transform);
				
				UI_CharPage page = ui.GetComponent<UI_CharPage> ();
				// Rebuilt from arrPage as it stands after the waits, so pages added elsewhere
				// meanwhile are kept.
				tempPage = new List<UI_CharPage> (arrPage);
				tempPage.Add (page);
				arrPage = tempPage.ToArray ();

				// Activated explicitly because the loop above turned every other page off, and
				// this new page must be the visible one.
				ui.SetActive (true);
			}
		}
	}

	public void OnClickCostumePage ()
	{
		StartCoroutine ("RunCostumePage");
	}

	/// <summary>
	/// Same flow as RunCreatePage, applied to E_COSTUME pages and the costume prefab.
	/// </summary>
	IEnumerator RunCostumePage ()
	{
		bool find = false;

		for (int i = 0; i < arrPage.Length; ++i) {
			UI_CharPage page = arrPage [i];
			if (page.page_type == UI_CharPage.E_PAGE_TYPE.E_COSTUME) {
				page.gameObject.SetActive (true);
				find = true;
			} else {
				page.gameObject.SetActive (false);
			}
		}
		
		if (find == false) {
			List<UI_CharPage> tempPage = new List<UI_CharPage> ();
			for (int i = 0; i < arrPage.Length; ++i) {
				tempPage.Add (arrPage [i]);
			}
			
			GameObject ui = null;

			AssetBundleManager.AssetInfo asset = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle ("vb_scene_charselect_ui.dat");
			if (asset != null) {
				while (asset.bundle == null) {
					yield return null;
				}

				AssetBundleRequest req = asset.bundle.LoadAssetAsync ("Assets/Resources/UI/Main/UI_CharSelect_Costume.prefab");
				while (!req.isDone) {
					yield return null;
				}
				
				ui = req.asset as GameObject;
			} else {
				ui = Resources.Load ("UI/Main/UI_CharSelect_Costume") as GameObject;
			}

			if (ui != null) {
				ui = Object.Instantiate (ui) as GameObject;
				
				ui.transform.parent = transform;
				CommonUtil.InitTransform (ui.transform);
				
				UI_CharPage page = ui.GetComponent<UI_CharPage> ();
				tempPage = new List<UI_CharPage> (arrPage);
				tempPage.Add (page);
				arrPage = tempPage.ToArray ();

				ui.SetActive (true);
			}
		}
	}


	void OnRecvPlayerSlot ()
	{
		OnClickSelectPage ();
	}

	/// <summary>
	/// Finds an effect in uiEffectList by GameObject name and moves it to obj. It then toggles it
	/// off and on so that it restarts even if it was already active. Does nothing if obj is null or
	/// no name matches.
	/// </summary>
	public void PlayUIEffect (string name, GameObject obj)
	{
		if (obj != null) {
			GameObject effect = uiEffectList.Find (s => s.name == name);
			if (effect != null) {
				effect.transform.position = obj.transform.position;
				effect.gameObject.SetActive (false);
				effect.gameObject.SetActive (true);
			}
		}
	}
}
