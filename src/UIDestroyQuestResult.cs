/*
 * Result popup for a quest task played in its own scene. OpenResult stores the task and quest and
 * shows the success or fail panel. ClickOk only disables the object, and OnDisable then does all
 * cleanup: it unloads the task scene and teleports the player back if still on the task's
 * move_map. It also reports completion when the task is complete, then destroys the popup.
 */
using System;
using UnityEngine;


public class UIDestroyQuestResult : MonoBehaviour
{
	public GameObject successObj;
	public GameObject failObj;
	private QuestManager.QuestData quest;
	private LantaRex.XML_Quest2_Task_Info taskInfo;

	private void Awake ()
	{
		this.successObj.SetActive(false) ;
		this.failObj.SetActive(false) ;
	}

	private void OnEnable ()
	{
		UIGameMenu.instance.uiPopupObjList.Add( this.gameObject) ;
	}

	private void OnDisable ()
	{
		// The scene is looked up among the bundle's scene paths by case-insensitive substring, so
		// a scene name of "cave" matches a path ending in "Cave01.unity"; without a bundle it is
		// unloaded by plain name.
		if (!string.IsNullOrEmpty( this.taskInfo.scene))
		{
			string mapName = this.taskInfo.scene;
			AssetBundleManager.AssetInfo assetInfo = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle( this.taskInfo.bundle + ".unity3d" );
			if ( assetInfo != null )
			{
				string[] paths = assetInfo.bundle.GetAllScenePaths();
				for (int i = 0; i < paths.Length; ++i)
				{
					if ( paths[ i
						].ToLower().Contains( mapName.ToLower() ) )
					{
						UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync( paths[ i
							]) ;
						break;
					}
				}
			}
			else
			{
				UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync( mapName) ;
			}
		}
		if ( ObjectManager.instance.playerData.nMapID == this.taskInfo.move_map)
		{
			ObjectManager.instance.playerData.objectData.ClearBuff() ;
			ObjectManager.instance.playerData.InitCoolTime() ;
			MiroZa.Network_Send.Instance.singleMode = false;
			// Position goes out as truncated integers: x and z times 10, height times 100, e.g. x
			// 12.34 becomes 123 and y 1.5 becomes 150.
			MiroZa.Network_Send.Instance.C2G_Teleport_Quest( this.taskInfo.map_id, (int)( ObjectManager.instance.playerObject.gameObject.transform.position.x * 10 ), (int)( ObjectManager.instance.playerObject.gameObject.transform.position.z * 10 ), (int)( ObjectManager.instance.playerObject.gameObject.transform.position.y * 100 ), this.quest.questNum, this.quest.step) ;
			ObjectManager.instance.playerObject.GState = ObjectManager.instance.playerObject.serverState;
			ObjectManager.instance.playerObject.animator.animator.SetBool( "IsDead", false) ;
			MiroZa.Network_Send.Instance.C2G_Request_Attribute_Packet() ;
		}
		if ( UIGame.instance != null )
		{
			UIGame.instance.SetAutoBtn( false) ;
		}
		if ( this.quest.getTask().complete )
		{
			MiroZa.Network_Send.Instance.C2G_Quest_Complete_Packet( (byte)( this.quest.questInfo.quest_type ), this.quest.questNum, this.quest.step, this.quest.getTask().MaxValue) ;
		}
		UnityEngine.Object.Destroy( this.gameObject) ;
	}

	public void OpenResult (LantaRex.XML_Quest2_Task_Info taskInfo, QuestManager.QuestData quest )
	{
		this.taskInfo = taskInfo;
		this.quest = quest;
		if ( quest.getTask().complete )
		{
			this.successObj.SetActive(true) ;
		}
		else
		{
			this.failObj.SetActive(true) ;
		}
	}

	public void ClickOk ()
	{
		this.gameObject.SetActive(false) ;
	}

}
