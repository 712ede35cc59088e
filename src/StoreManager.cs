using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using LantaRex;

/// <summary>
/// Sells the real-money goods (store table main_category 1, under ProductID_Google) through the
/// app store and redeems coupons. Both talk to the web server at WebServerIP (host:port):
///   coupon:  GET http://{WebServerIP}/shop/Coupon/?uid={userID}&code={code}
///            reply {"Result":"true" or "false","Message":"text shown to the player"}
///   receipt: GET http://{WebServerIP}/shop/Billing/?uid={userID}&product={product id}&transaction={transaction id}
///            reply {"Result":"true" or "false"}; on "true" the game server is asked to deliver
///            the bought goods (C2G_Billing_Item).
/// userID is the account's sign-in id; the values are URL-escaped. A purchase is only delivered
/// after the app store has reported it paid.
/// </summary>
public class StoreManager : MonoSingleton<StoreManager>, IStoreListener
{
    public static string FileServerIP = string.Empty;
    public static string WebServerIP = string.Empty;

    public class WebResult
    {
        public string Result;
        public string Message;
    }

    private IStoreController _controller = null;
    private bool _isInitializing = false;

    public override void Init()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Registers the real-money goods of the store table with the app store; runs once.
    /// </summary>
    public void StartIAP()
    {
        if (_controller != null || _isInitializing)
            return;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        List<XML_Store_Goods> goods = GetProductGoods();
        for (int i = 0; i < goods.Count; ++i)
        {
            builder.AddProduct(goods[i].ProductID_Google, ProductType.Consumable);
        }

        _isInitializing = true;
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _isInitializing = false;
        _controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        _isInitializing = false;
        Debug.Log("[IAP] initialize failed: " + error);
    }

    /// <summary>
    /// Sends OnRecvProductList with the goods that the app store sells, keyed by goods index.
    /// </summary>
    public void ReqProductList()
    {
        if (_controller == null)
            return;

        Dictionary<int, Product> products = new Dictionary<int, Product>();
        List<XML_Store_Goods> goods = GetProductGoods();
        for (int i = 0; i < goods.Count; ++i)
        {
            Product product = _controller.products.WithID(goods[i].ProductID_Google);
            if (product != null && product.availableToPurchase)
                products[goods[i].index] = product;
        }

        CommonUtil.SendMSG("OnRecvProductList", products);
    }

    public void BuyProductID(string productId)
    {
        if (_controller == null)
        {
            Debug.Log("[IAP] store not ready: " + productId);
            return;
        }

        Product product = _controller.products.WithID(productId);
        if (product == null || product.availableToPurchase == false)
        {
            Debug.Log("[IAP] product not on sale: " + productId);
            return;
        }

        _controller.InitiatePurchase(product);
    }

    /// <summary>
    /// Called by the app store for a paid purchase. It stays pending until the web server has
    /// answered the receipt.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        StartCoroutine(CoSendReceipt(e.purchasedProduct));
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("[IAP] purchase failed: " + product.definition.id + " " + reason);
    }

    IEnumerator CoSendReceipt(Product product)
    {
        string url = string.Format("http://{0}/shop/Billing/?uid={1}&product={2}&transaction={3}",
            WebServerIP,
            System.Uri.EscapeDataString(SelsaLia.AccountManager.instance.userID),
            System.Uri.EscapeDataString(product.definition.id),
            System.Uri.EscapeDataString(product.transactionID));

        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            // Without an answer the purchase stays pending, and the app store hands it over again
            // at the next start.
            if (www.isNetworkError)
            {
                Debug.Log("[Error]Billing Protocol:" + www.error);
                yield break;
            }

            WebResult result = ReadResult(www);
            if (result != null && result.Result == "true")
            {
                MiroZa.Network_Send.Instance.C2G_Billing_Item();
            }
        }

        _controller.ConfirmPendingPurchase(product);
    }

    /// <summary>
    /// The coupon popup waits for isRecv; without an answer its own time-out warns the player.
    /// </summary>
    public void UseCoupon(string code)
    {
        StartCoroutine(CoUseCoupon(code));
    }

    IEnumerator CoUseCoupon(string code)
    {
        string url = string.Format("http://{0}/shop/Coupon/?uid={1}&code={2}",
            WebServerIP,
            System.Uri.EscapeDataString(SelsaLia.AccountManager.instance.userID),
            System.Uri.EscapeDataString(code));

        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError)
            {
                Debug.Log("[Error]Coupon Protocol:" + www.error);
                yield break;
            }

            WebResult result = ReadResult(www);
            if (result != null && string.IsNullOrEmpty(result.Message) == false)
            {
                UIMessageBox.Open(result.Message);
            }
        }

        if (UIOption_Account_CouponPopup.instance != null)
            UIOption_Account_CouponPopup.instance.isRecv = true;
    }

    WebResult ReadResult(UnityWebRequest www)
    {
        if (www.downloadHandler == null || string.IsNullOrEmpty(www.downloadHandler.text))
            return null;

        Debug.Log(www.downloadHandler.text);
        return LitJson.JsonMapper.ToObject<WebResult>(www.downloadHandler.text);
    }

    List<XML_Store_Goods> GetProductGoods()
    {
        List<XML_Store_Goods> goods = new List<XML_Store_Goods>();
        XML_Store_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Store_Table>() as XML_Store_Table;
        if (table == null)
            return goods;

        return table.store[0].goods_list[0].goods.FindAll(s => s.main_category == (int)Store.EquipBox && string.IsNullOrEmpty(s.ProductID_Google) == false);
    }
}
