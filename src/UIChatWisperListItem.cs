using UnityEngine;
using VelveVio;

/// <summary>
/// Row of the whisper target popup: one friend, or the player found by a nickname search. Tapping
/// it makes that player the chat's whisper target.
/// </summary>
public class UIChatWisperListItem : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel levelLabel;

    FriendMember _data = null;

    public void SetData(FriendMember data)
    {
        _data = data;
        nameLabel.text = data.Name;
        levelLabel.text = "Lv." + data.Level;
    }

    public void ClickItem()
    {
        if (_data == null || UIChat.instance == null)
        {
            return;
        }

        UIChat.instance.SetWisperTarget(_data);
    }
}
