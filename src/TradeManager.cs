/*
 * Singleton that handles the client side of a player-to-player trade: it shows the incoming trade
 * request box, opens the trade window for a chosen partner, and sends item registrations.
 * tradeTarget is set when a trade opens, and the trade chat later reads it to address its
 * whispers. If the target cannot be found in ObjectManager, the trade is cancelled instead of
 * opening the window.
 */
using UnityEngine;
using VelveVio;

public class TradeManager : MonoSingleton<TradeManager>
{
    private ObjectData _tradeTarget;

    public ObjectData tradeTarget
    {
        get { return _tradeTarget; }
        set { _tradeTarget = value; }
    }

	public override void Init ()
	{
		base.Init ();

		// Kept across scene loads, so the manager and its trade target survive a scene change.
		DontDestroyOnLoad(gameObject);
	}

	public void RecvTradeAsk(int key, int OID, int PID, string AskName)
	{
		// An open request box is reused. Only when none exists is the prefab loaded, and its Awake
		// sets UITradeAskBox.instance before the call below reads it.
		if(UITradeAskBox.instance == null)
		{
			GameObject preload;
			string path = "UI/Main/UITradeAskBox";
			preload = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI(path);
		
			preload = Instantiate(preload);
			preload.transform.parent = UIGameMenu.instance.goMenuRoot.transform;
			CommonUtil.InitTransform(preload.transform);
		}

		UITradeAskBox.instance.SetAskUserData(key, OID, PID, AskName);
	}

	public void RecvOpenTrade(int OID)
	{
		tradeTarget = ObjectManager.instance.GetObject(OID);

		// A target that is gone sends a trade cancel and opens no trade window.
		if(tradeTarget == null)
		{
			MiroZa.Network_Send.Instance.C2G_Trade_Cancel();
			return;
		}

		GameObject preload;
		string path = "UI/Main/UI_Trade";
		preload = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI(path);
		
		preload = Instantiate(preload);
		preload.transform.parent = UIGameMenu.instance.goMenuRoot.transform;
		CommonUtil.InitTransform(preload.transform);
	}

	public void SendRegisterItem(ItemData data)
	{
            // A single item is registered at once, while a stack opens the counter popup so the
            // player can choose how many to offer.
            if (data.itemCount == 1)
            {
                UITrade.instance.SetCheckItem(data.itemUID);
                MiroZa.Network_Send.Instance.C2G_Trade_Register_Item(data);
            }
            else
                UITrade.instance.popupItemCounter.Open(data);
	}
}
