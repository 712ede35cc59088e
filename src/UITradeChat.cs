/*
 * Chat panel of the trade window. Incoming lines are appended or prepended to the text list, and
 * outgoing text is sent as a whisper to the trade target held by TradeManager.
 */
using UnityEngine;
using UnityEngine.UI;
using VelveVio;

public class UITradeChat : MonoBehaviour
{
    public UIChatTextList textList;
    public UIInput inputBox;
    public UILabel inputLabel;

    public void OnRecvChat(string msg, bool isReverse = false, bool updateVisible = true)
    {
        if (!isReverse)
        {
            textList.Add(msg);
        }
        else
        {
            textList.ReverseAdd(msg, updateVisible);
        }

        textList.LabelSizeRebuild();
    }

    public void SendChat()
    {
        if (!string.IsNullOrEmpty(inputLabel.text))
        {
            // The target's name and a space are put before the text, and the whisper goes to the
            // target's PID, so a trade must be open when this runs.
            string msg = MonoSingleton<TradeManager>.instance.tradeTarget.playerData.szName + " " + inputLabel.text;
            msg = MonoSingleton<BWFManager>.instance.convertWord(msg);
            MonoSingleton<ChatManager>.instance.SendChat((int)MiroZa.CHAT_TYPE.CT_WISPER, msg, MonoSingleton<TradeManager>.instance.tradeTarget.nPID);

            inputBox.value = string.Empty;
            inputLabel.text = string.Empty;
        }
    }

    public void selectInputBox()
    {
        // Clears the placeholder and any typed text when the box is selected.
        inputBox.defaultText = string.Empty;
        inputBox.value = string.Empty;
        inputLabel.text = string.Empty;
    }
}
