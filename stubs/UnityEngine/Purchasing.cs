// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service. There is no store here: the
// store initializes with the products it is given, each at one flat test price ("$0.01"), there
// being no app store's price list here, and answers every purchase unpaid
// (OnPurchaseFailed, PaymentDeclined). Only a test's own call,
// TestStore.MarkPaid(productId), makes the next purchase of that product go through
// (ProcessPurchase with a transaction id). Callbacks come in the next frame, as the store's do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }
    public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }
    public enum InitializationFailureReason { PurchasingUnavailable = 0, NoProductsAvailable = 1, AppNotKnown = 2 }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable = 0, ExistingPurchasePending = 1, ProductUnavailable = 2, SignatureInvalid = 3,
        UserCancelled = 4, PaymentDeclined = 5, DuplicateTransaction = 6, Unknown = 7
    }

    public sealed class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; }
        public string id { get; }
    }

    public sealed class ProductMetadata
    {
        public string localizedPriceString { get; } = "$0.01";
    }

    public sealed class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public string transactionID { get; internal set; }
        /// <summary>Every product the store was set up with can be offered.</summary>
        public bool availableToPurchase => true;
    }

    public sealed class ProductCollection
    {
        internal ProductCollection(Product[] products) { all = products; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public sealed class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule { }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => s_Instance;
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (m_Products.All(p => p.id != id)) m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, builder.m_Products.Select(d => new Product(d)).ToArray());
            if (controller.products.all.Length == 0) TestStore.Later(() => listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable));
            else TestStore.Later(() => listener.OnInitialized(controller, new Extensions()));
        }

        sealed class Extensions : IExtensionProvider { }

        sealed class StoreController : IStoreController
        {
            readonly IStoreListener m_Listener;
            internal StoreController(IStoreListener listener, Product[] products) { m_Listener = listener; this.products = new ProductCollection(products); }

            public ProductCollection products { get; }
            public void InitiatePurchase(Product product)
            {
                if (product == null) { TestStore.Later(() => m_Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable)); return; }
                if (!TestStore.TakePaid(product.definition.id))
                {
                    TestStore.Later(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                TestStore.Later(() => m_Listener.ProcessPurchase(new PurchaseEventArgs(product)));
            }
            public void ConfirmPendingPurchase(Product product) { }
        }
    }

    /// <summary>Not part of Unity IAP: the test's own hook. MarkPaid lets the next purchase of
    /// the product go through; nothing else in the stand-in sets a purchase as paid.</summary>
    public static class TestStore
    {
        static readonly Dictionary<string, int> s_Paid = new Dictionary<string, int>();

        public static void MarkPaid(string productId) => s_Paid[productId] = s_Paid.TryGetValue(productId, out int n) ? n + 1 : 1;

        internal static bool TakePaid(string productId)
        {
            if (!s_Paid.TryGetValue(productId, out int n) || n == 0) return false;
            s_Paid[productId] = n - 1;
            return true;
        }

        sealed class Callback : AsyncOperation
        {
            internal Action m_Action;
            internal override void Poll()
            {
                Complete();
                try { m_Action(); }
                catch (Exception e) { StandIn.Report(e, null, "store callback"); }
            }
        }

        /// <summary>Runs the callback at the start of the next frame.</summary>
        internal static void Later(Action action) => StandIn.AddPending(new Callback { m_Action = action });
    }
}
