/*
 * Keeps one quest row in step with its quest's live state. Update calls resetQuestInfo every
 * frame, and assigning questData calls it at once. It compares the cached completion flag, current
 * task and task value with the quest, and sets two dirty flags so labels are rebuilt only after a
 * change. When the quest is first seen complete, the row calls ClickQuest itself, which makes the
 * quest QuestManager's start quest.
 */
using UnityEngine;


public class QuestItem : MonoBehaviour
{
	public QuestManager.QuestData _questData;
	public int questNum;
	public UILabel questType;
	public UILabel questNameLabel;
	public UILabel qusetTaskLabel;
	public UILabel questTaskCountLabel;
	public UILabel levelLabel;
	public GameObject glowObj;
	public GameObject clearIcon;
	public GameObject qusetProgress;
	public GameObject clickEffect;
	public GameObject ruuningEffect;
	/// <summary>
	/// _reset marks the header (icons, type tag, name) for rebuilding and _restValue marks the task
	/// labels; both start true so the first pass fills everything.
	/// </summary>
	private bool _reset = true;
	private bool _isComplete;
	private bool _restValue = true;
	private int _currentValue;
	/// <summary>
	/// Never cleared once raised, so the automatic ClickQuest on completion runs at most once per
	/// instance.
	/// </summary>
	private bool sendQuestComplete;
	private QuestManager.QuestTaskBase _currentTask;

	public QuestManager.QuestData questData
	{
		get
		{
			return this._questData;
		}
		set
		{
			this._questData = value;
			this._reset = true;
			this.resetQuestInfo() ;
		}
	}

	private void Awake ()
	{
		this.glowObj.SetActive(false) ;
	}

	private void resetQuestInfo ()
	{
		if ( this._questData != null )
		{
			// The running effect is checked on every call, outside the dirty flags: it is on only
			// while the player's animator runs a task whose quest is this row's quest.
			if ( ObjectManager.instance.playerObject != null && ObjectManager.instance.playerObject.animator != null )
			{
				if ( ObjectManager.instance.playerObject.animator.runQuestTask != null && ObjectManager.instance.playerObject.animator.runQuestTask.quest == this.questData )
				{
					this.ruuningEffect.SetActive(true) ;
				}
				else
				{
					this.ruuningEffect.SetActive(false) ;
				}
			}
			else
			{
				this.ruuningEffect.SetActive(false) ;
			}
			if ( this._isComplete != this.questData.isComplete )
			{
				this._isComplete = this.questData.isComplete;
				this._reset = true;
			}
			QuestManager.QuestTaskBase currentTask = this.questData.getTask();
			if ( this._currentTask != currentTask )
			{
				this._currentTask = currentTask;
				this._restValue = true;
			}
			if ( currentTask != null && this._currentValue != currentTask.CurValue )
			{
				this._currentValue = currentTask.CurValue;
				this._restValue = true;
			}
			if ( this._reset )
			{
				this._reset = false;
				if ( this.questData.isComplete )
				{
					this.clearIcon.SetActive(true) ;
					this.qusetProgress.SetActive(false) ;
					this.questType.text = string.Empty;
					if ( !this.sendQuestComplete )
					{
						this.sendQuestComplete = true;
						this.ClickQuest() ;
					}
				}
				else
				{
					this.clearIcon.SetActive(false) ;
					this.qusetProgress.SetActive(true) ;
					if ( this._questData.questInfo.quest_type == LantaRex.E_QUEST_TYPE.qt_sub )
					{
						this.questType.text = "[서브]";
					}
					else if ( this._questData.questInfo.quest_type == LantaRex.E_QUEST_TYPE.qt_main )
					{
						this.questType.text = "[메인]";
					}
					else if ( this._questData.questInfo.quest_type == 0 )
					{
						this.questType.text = "[안내]";
					}
				}
				// The name uses the blue code unless the quest level is above the player's, e.g.
				// quest Lv 12 with player level 10 turns red.
				string colorCode = "[7CD1FD]";
				if ( ObjectManager.instance.playerObject != null && ObjectManager.instance.playerObject.status != null )
				{
					if ( this._questData.questInfo.lv > ObjectManager.instance.playerObject.status.level )
					{
						colorCode = "[FF1212]";
					}
					this.questNameLabel.text = string.Format( "{0}[Lv.{1}][-]" , colorCode, this._questData.questInfo.lv) ;
				}
				this.questNameLabel.text += string.Format( "{0}{1}[-]" , colorCode, ObjectManager.instance.getText(this._questData.questInfo.namestring )) ;
			}
			if ( this._restValue )
			{
				this._restValue = false;
				if ( currentTask != null )
				{
					this._currentValue = currentTask.CurValue;
					this.qusetTaskLabel.text = currentTask.taskName;
					// Once complete, the count label keeps its last text and the task label gets a
					// suffix instead.
					if ( !this._questData.isComplete )
					{
						this.questTaskCountLabel.text = currentTask.toString();
					}
					else
					{
						this.qusetTaskLabel.text += " 완료";
					}
				}
			}
		}
	}

	private void Update ()
	{
		this.resetQuestInfo() ;
	}

	public void ClickQuest ()
	{
		// Switching off then on restarts the effect even when it is already active.
		this.clickEffect.SetActive(false) ;
		this.clickEffect.SetActive(true) ;
		MonoSingleton<QuestManager>.instance.startQuest = this.questData;
		ObjectManager.instance.playerObject.animator._targetData = null;
	}

}
