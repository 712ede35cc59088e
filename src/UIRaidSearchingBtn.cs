using UnityEngine;
using LantaRex;

/// <summary>
/// HUD button shown while raid matching searches: members found against the raid's party size and
/// the time spent searching. Matching ends when the party is full, when it is cancelled, or when
/// the player is moved elsewhere.
/// </summary>
public class UIRaidSearchingBtn : MonoBehaviour
{
    static UIRaidSearchingBtn _instance = null;
    public static UIRaidSearchingBtn instance
    {
        get { return _instance; }
    }

    public UILabel countLabel;
    public UILabel timeLabel;

    bool _isSearching = false;
    public bool isSearching
    {
        get { return _isSearching; }
    }

    byte _raidIndex = 0;
    int _maxMemberCount = 0;
    float _searchTime = 0f;

    int _currMemberCount = 0;
    /// <summary>
    /// Set from the server's matching state; a full party ends the search without a leave request.
    /// </summary>
    public int currMemberCount
    {
        get { return _currMemberCount; }
        set
        {
            _currMemberCount = value;
            countLabel.text = _currMemberCount + " / " + _maxMemberCount;
            if (_isSearching && _maxMemberCount > 0 && _currMemberCount >= _maxMemberCount)
            {
                CloseNonSend();
            }
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Called when the server has put the player in matching for raidIndex. The index is kept as
    /// the raid being played, which the cancel request and the raid dungeon read.
    /// </summary>
    public void StartSearching(byte raidIndex)
    {
        _instance = this;
        _raidIndex = raidIndex;
        ObjectManager.instance.playerData.PLAY_RAID_INDEX = raidIndex;

        XML_GameData_Table gameDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_raid_dungeonData raidData = gameDataTable.tabledata[0].raid_dungeon_info[0].raid_dungeon.Find(s => s.index == raidIndex);
        _maxMemberCount = raidData != null ? raidData.max_party_member : 0;

        _searchTime = 0f;
        timeLabel.text = "00:00";
        gameObject.SetActive(true);
        _isSearching = true;
        currMemberCount = 1;
    }

    void Update()
    {
        if (!_isSearching)
        {
            return;
        }

        _searchTime += Time.deltaTime;
        int seconds = (int)_searchTime;
        timeLabel.text = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// Leaves matching on the server if it is still searching, then hides the button.
    /// </summary>
    public void Close()
    {
        if (_isSearching)
        {
            MiroZa.Network_Send.Instance.C2G_RAID_MATCHING_LEAVE(_raidIndex);
        }
        CloseNonSend();
    }

    /// <summary>
    /// Hides the button without telling the server.
    /// </summary>
    public void CloseNonSend()
    {
        _isSearching = false;
        gameObject.SetActive(false);
    }
}
