/*
 * A user row in a list that stores a player's name and PID. Clicking it switches the chat window
 * to the whisper tab, aimed at that player.
 */
using UnityEngine;

public class UIUserListItem : MonoBehaviour
{
    public UILabel NameLabel;
    public string Name;
    public int PID;
    public UISprite checkspr;
    public void SetData(PlayerData data)
    {
        this.NameLabel.text = data.szName;
        this.Name = data.szName;
        this.PID = data.nPID;
    }
    public void CickItem()
    {
        // Does nothing when no chat window exists. The target is always marked as connected.
        if (UIChat.instance != null)
        {
            UIChat.instance.SetTab(MiroZa.CHAT_TYPE.CT_WISPER);
            VelveVio.BaseMember member = new VelveVio.BaseMember();
            member.Name = this.Name;
            member.PID = this.PID;
            member.isConnect = true;
            UIChat.instance.SetWisperTarget(member);
        }
    }

}
