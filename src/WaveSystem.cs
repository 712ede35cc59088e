/*
 * One wave of a scene-built dungeon: it keeps its child monsters hidden until its start time,
 * counts their deaths, and on the last death marks itself complete and starts the wave
 * SingleGameManager linked after it. Its clock only runs while the manager's isStart is set.
 */
using UnityEngine;

public class WaveSystem : MonoBehaviour
{
    MonsterAI[] Monsters;
    public WaveSystem nextWave;
    public float startTime;
    private float _playingTime;
    private bool play;
    private int _deadCount;
    public bool isComplete;

    void Awake()
    {
        // Includes inactive children, so monsters placed disabled still belong to the wave.
        Monsters = GetComponentsInChildren<MonsterAI>(true);

        if(Monsters != null)
        {
            for(int i = 0; i < Monsters.Length; i++)
            {
                Monsters[i].gameObject.SetActive(false);
            }
        }
    }

    public void SingleModeDeadObject(GameObject obj)
    {
        if(Monsters != null)
        {
            for(int i = 0; i < Monsters.Length; i++)
            {
                if (Monsters[i] == null) continue;

                if(Monsters[i].gameObject == obj)
                {
                    // The killed slot is nulled so the same object is not counted twice.
                    Monsters[i] = null;
                    _deadCount++;
                }
            }
        }
    }

    public void waveStart()
    {
        // Jumping the clock to startTime makes the next Update start this wave at once instead of
        // waiting out its delay: with startTime 30 and a predecessor cleared at 12 s, it starts at
        // 12 s.
        _playingTime = startTime;
    }

    void Update()
    {
        if (!SingleGameManager.instance.isStart) return;

        _playingTime += Time.deltaTime;

        if (!play)
        {
            if(_playingTime >= startTime)
            {
                play = true;

                if (Monsters != null)
                {
                    for (int i = 0; i < Monsters.Length; i++)
                    {
                        Monsters[i].gameObject.SetActive(true);
                    }
                }

                if (UINotice.instance != null)
                {                    
                    UINotice.instance.noticeText = "Wave Start";
                }
            }
        }
        else
        {
            if (Monsters != null)
            {
                // Completion fires once, when deaths reach the monster count; a wave with no
                // monsters completes on the frame after it starts.
                if (_deadCount >= Monsters.Length && !isComplete)
                {
                    if (nextWave != null)
                    {
                        nextWave.waveStart();
                    }
                    isComplete = true;
                }
            }
        }
    }
}
