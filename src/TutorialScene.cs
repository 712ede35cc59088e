/*
 * Hides every child at start, then shows or hides them all when a scene-open or scene-close
 * message carries this object's SceneNumber, and toggles InDoor separately.
 */
using UnityEngine;

public class TutorialScene : MonoBehaviour {

	public int SceneNumber;

	public GameObject InDoor;
	public GameObject OutDoor;

	void Start () {
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).gameObject.SetActive(false);
		}
	}

	private void OnRecvSceneOpen(int num){
		if (SceneNumber == num) {
			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild (i).gameObject.SetActive (true);
			}
		}

		// Runs for any num, so InDoor is hidden whenever any scene opens.
		if (InDoor != null) {
			InDoor.SetActive (false);
		}
	}

	private void OnRecvSceneClose(int num){
		if (SceneNumber == num) {
			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild (i).gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Shows InDoor again only for a matching number.
	/// </summary>
	private void OnRecvCloseIndoor(int num){
		if (SceneNumber == num) {
			if (InDoor != null) {
				InDoor.SetActive (true);
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
