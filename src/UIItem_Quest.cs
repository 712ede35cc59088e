using UnityEngine;

/// <summary>
/// Quest and achievement list entry. Its refresh type tells a list how an entry changed: RECV when
/// it was newly completed, REWARD when its reward was claimed.
/// </summary>
public class UIItem_Quest : MonoBehaviour
{
    public enum UIQuestRefreshType
    {
        NONE = 0,
        RECV = 1,
        REWARD = 2,
    }
}
