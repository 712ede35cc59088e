/*
 * Drives a raid dungeon from a trigger table. It tracks how many monsters of each npc id the
 * current step still needs, asks the server for the next step when they are all dead or the boss
 * dies, and opens the matching door when the server answers. Awake picks the trigger index from
 * the raid difficulty, Start loads step 0 and shows only its gate, and then MonsterDead and
 * OnRecvTriggerExecute alternate. Doors open by moving tweened parts and then removing their
 * NavMesh obstacle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

// 공격대 던전 객체
public class RaidDungeon : MonoBehaviour
{
    public GameObject[] Doors;
    public GameObject[] Gates;

    static RaidDungeon _instance = null;

    public static RaidDungeon instance
    {
        get
        {
            return _instance;
        }
    }

    int _currentTriggerIndex = 0;
    int _bossIndex = 0;
    LantaRex.XML_Step_Info _currentStep = null;
    /// <summary>
    /// Remaining kills per npc id for the current step; entries are removed at zero, so an empty
    /// dictionary means the step is done.
    /// </summary>
    Dictionary<int, int> _monsterCount = new Dictionary<int, int>();

    private LantaRex.XML_Step_Info currentStep
    {
        get
        {
            return _currentStep;
        }
        set
        {
            _currentStep = value;
            // Setting a step always rebuilds the counts from scratch; a null step leaves them
            // empty.
            _monsterCount.Clear();
            if (_currentStep == null)
            {
                return;
            }
            // Only the first execute list is read. Counts for the same npc are added together:
            // entries npc 5 max 3, npc 5 max 2 and npc 7 max 1 give {5: 5, 7: 1}.
            for (int i = 0; i < _currentStep.execute_list[0].execute.Count; i++)
            {
                int temp = 0;
                if (_monsterCount.TryGetValue(_currentStep.execute_list[0].execute[i].npc, out temp))
                {
                    temp += _currentStep.execute_list[0].execute[i].max;
                    _monsterCount[_currentStep.execute_list[0].execute[i].npc] = temp;
                }
                else
                {
                    _monsterCount.Add(_currentStep.execute_list[0].execute[i].npc, _currentStep.execute_list[0].execute[i].max);
                }
            }
        }
    }

    public void MonsterDead(int charID)
    {
        int temp = 0;
        // Deaths of npc ids that the step does not list are ignored and never advance the step.
        if (_monsterCount.TryGetValue(charID, out temp))
        {
            temp--;
            if (temp <= 0)
            {
                _monsterCount.Remove(charID);
            }
            else
            {
                _monsterCount[charID] = temp;
            }

            // The boss test runs only for ids still in the counts. The request sends step + 1, and
            // the step itself changes only when OnRecvTriggerExecute arrives.
            if(_monsterCount.Count == 0 || charID == _bossIndex)
            {
                // 다음 단계를 요청합니다
                MiroZa.Network_Send.Instance.C2G_Trigger_Execute(_currentTriggerIndex, _currentStep.step+1);
            }
        }
    }

    public void OnRecvTriggerExecute(int index, int step)
    {
        // The door of the step being left opens before the new step replaces it. Door numbers are
        // 1-based, so door 2 opens Doors[1]. The coroutine is started by method name, so renaming
        // RunOpenDoor breaks this call.
        if (_currentStep != null)
        {
            StartCoroutine("RunOpenDoor", _currentStep.door - 1);
        }

        LantaRex.XML_Trigger_Table triggerTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Trigger_Table>() as LantaRex.XML_Trigger_Table;
        LantaRex.XML_Trigger triggerInfo = triggerTable.trigger.Find(delegate (LantaRex.XML_Trigger s) {
            return s.index == index;
        });

        if (triggerInfo != null)
        {
            // A missing trigger keeps the old step. A missing step number sets the step to null
            // and empties the counts, so MonsterDead then requests nothing.
            currentStep = triggerInfo.trigger_step_info_list[0].trigger_step_info.Find(delegate (LantaRex.XML_Step_Info s) {
                return s.step == step;
            });
        }

    }

    void Awake()
    {
        // Awake has to run before Start, which reads the trigger index chosen here. A raid row
        // whose difficulty equals PLAY_RAID_INDEX has to exist for the read below.
        _instance = this;

        LantaRex.XML_GameData_Table gameDataTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table;
        LantaRex.XML_GameData_raid_dungeonData raidInfo = gameDataTable.tabledata[0].raid_dungeon_info[0].raid_dungeon.Find(delegate (LantaRex.XML_GameData_raid_dungeonData s) {
            return s.difficulty == ObjectManager.instance.playerData.PLAY_RAID_INDEX;
        });

        _currentTriggerIndex = raidInfo.trigger_index;
    }

    void Start()
    {
        LantaRex.XML_Trigger_Table triggerTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Trigger_Table>() as LantaRex.XML_Trigger_Table;
        LantaRex.XML_Trigger triggerInfo = triggerTable.trigger.Find(delegate (LantaRex.XML_Trigger s) {
            return s.index == _currentTriggerIndex;
        });

        if (triggerInfo != null)
        {
            // The boss npc id lets MonsterDead end a step early.
            _bossIndex = triggerInfo.boss;

            currentStep = triggerInfo.trigger_step_info_list[0].trigger_step_info.Find(delegate (LantaRex.XML_Step_Info s) {
                return s.step == 0;
            });

            if(currentStep != null)
            {
                // Gate i belongs to door number i + 1. Only the gate matching step 0's door gets
                // its PortalObject enabled and its children shown; every other gate is disabled
                // and hidden.
                for (int i = 0; i < Gates.Length; i++)
                {
                    if(i + 1 == currentStep.door)
                    {
                        Gates[i].GetComponent<PortalObject>().enabled = true;

                        for (int j = 0; j < Gates[i].transform.childCount; j++)
                        {
                            Gates[i].transform.GetChild(j).gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        Gates[i].GetComponent<PortalObject>().enabled = false;
                        for (int j = 0; j < Gates[i].transform.childCount; j++)
                        {
                            Gates[i].transform.GetChild(j).gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    // 현재 던전에서 공격대 -> 각 문 하나씩을 열도록 한다.
    // 단 각 문 이벤트는 1회용이며 문이 열린 이후 애니메이션 기반으로 문이 닫히고
    // 트리거 발동에 의해서 열릴 수 있으며 열린 이후에는 활성화가 해제된다.
    // 미리 지정된 문은 고정된 순서로 열리나 트리거 발동에 의해 닫힐땐 번호가 넘어옴

    void OpenDoor1()
    {
        // The method names are 1-based while Doors is indexed from 0, so OpenDoor1 opens Doors[0].
        StartCoroutine("RunOpenDoor", 0);
    }

    void OpenDoor2()
    {
        StartCoroutine("RunOpenDoor", 1);
    }

    void OpenDoor3()
    {
        StartCoroutine("RunOpenDoor", 2);
    }

    void OpenDoor4()
    {
        StartCoroutine("RunOpenDoor", 3);
    }

    void OpenDoor5()
    {
        StartCoroutine("RunOpenDoor", 4);
    }

    void OpenDoor6()
    {
        StartCoroutine("RunOpenDoor", 5);
    }

    void OpenDoor7()
    {
        StartCoroutine("RunOpenDoor", 6);
    }

    public void CloseDoor(int DoorIndex)
    {

    }

    void CloseDoor1()
    {

    }

    void CloseDoor2()
    {

    }

    void CloseDoor3()
    {

    }

    void CloseDoor4()
    {

    }

    void CloseDoor5()
    {

    }

    void CloseDoor6()
    {

    }

    void CloseDoor7()
    {

    }

    IEnumerator RunOpenDoor(int doorNum)
    {
        // 문 열기 처리는 단순 애니메이션만 보내고
        // 네비게이션 메시 처리만 진행하면 될 것으로 보임

        TweenPosition[] arrTween = Doors[doorNum].GetComponentsInChildren<TweenPosition>();
        for (int j = 0; j < arrTween.Length; j++)
        {
            arrTween[j].PlayForward();
        }

        // The obstacle stays in place for one second while the tweens play, so navigation cannot
        // pass until the door has moved.
        yield return new WaitForSeconds(1.0f);

        Doors[doorNum].GetComponent<NavMeshObstacle>().enabled = false;
    }

    IEnumerator RunCloseDoor(int doorNum)
    {
        // 문 닫기는 네비게이션 메시 처리 후에 뚜껑 닫힘 처리하면 될 것으로 보임

        Doors[doorNum].GetComponent<NavMeshObstacle>().enabled = true;

        TweenPosition[] arrTween = Doors[doorNum].GetComponentsInChildren<TweenPosition>();
        for (int j = 0; j < arrTween.Length; j++)
        {
            arrTween[j].PlayReverse();
        }

        // The coroutine finishes without waiting, unlike the one-second pause when opening.
        yield break;
    }
}
