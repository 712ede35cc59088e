/*
 * Sends FunctionName with SceneNumber through CommonUtil.SendMSG once, on the first collider
 * entering after each enable.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour {

	public int SceneNumber;
	public string FunctionName;

	private bool isCheck = false;

	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	void OnEnable(){
		isCheck = false;
	}

	void OnTriggerEnter(Collider other){

		// The flag makes later entries do nothing until OnEnable clears it.
		if (!isCheck) {
			isCheck = true;
			CommonUtil.SendMSG (FunctionName, SceneNumber);
		}
	}
}
