using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Guide path for quests and the tutorial: while a target is set, the way over the NavMesh from the
/// player to the target is found again every REFRESH_TIME seconds and drawn as a line. Clear
/// removes the target and the line.
/// </summary>
public class PathFinder : MonoSingleton<PathFinder>
{
    const float REFRESH_TIME = 0.5f;

    private Vector3 _target;
    private bool _hasTarget = false;
    private float _refreshTime = 0f;
    private NavMeshPath _path;
    private LineRenderer _line;

    public Vector3 target
    {
        get { return _target; }
        set
        {
            _target = value;
            _hasTarget = true;
            _refreshTime = 0f;
            FindPath();
        }
    }

    public override void Init()
    {
        DontDestroyOnLoad(this.gameObject);
        _path = new NavMeshPath();
        _line = gameObject.AddComponent<LineRenderer>();
        _line.positionCount = 0;
    }

    public void Clear()
    {
        _hasTarget = false;
        _line.positionCount = 0;
    }

    void Update()
    {
        if (_hasTarget == false)
            return;

        _refreshTime += Time.deltaTime;
        if (_refreshTime >= REFRESH_TIME)
        {
            _refreshTime = 0f;
            FindPath();
        }
    }

    void FindPath()
    {
        GameObject player = (ObjectManager.instance != null) ? ObjectManager.instance.playerGameObject : null;
        if (player != null
            && NavMesh.CalculatePath(player.transform.position, _target, NavMesh.AllAreas, _path)
            && _path.status != NavMeshPathStatus.PathInvalid)
        {
            _line.positionCount = _path.corners.Length;
            _line.SetPositions(_path.corners);
        }
        else
        {
            _line.positionCount = 0;
        }
    }
}
