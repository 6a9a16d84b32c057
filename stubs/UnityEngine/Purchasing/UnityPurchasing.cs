// Stand-in for UnityEngine.Purchasing (Unity IAP): the store initializes; every purchase fails unpaid unless a test says otherwise.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId, string payload);
    }

    public interface IExtensionProvider
    {
    }

    public class Product
    {
        internal Product(string receipt)
        {
            this.receipt = receipt;
        }

        public string receipt { get; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        // For tests only: while true, purchases succeed (ProcessPurchase with a fake receipt) instead of
        // failing unpaid. Nothing in the game or the host sets it.
        public static bool TestPaid;

        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> products = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // As the real store, the answer comes later: OnInitialized runs at the start of the next frame.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController controller = new StoreController(listener, builder.products);
            Engine.Post(() => listener.OnInitialized(controller, controller));
        }
    }

    internal sealed class StoreController : IStoreController, IExtensionProvider
    {
        private static int transactions;
        private readonly IStoreListener listener;
        private readonly List<string> products;

        public StoreController(IStoreListener listener, List<string> products)
        {
            this.listener = listener;
            this.products = new List<string>(products);
        }

        // The player pays nothing here, so the purchase fails as unpaid in the next frame.
        public void InitiatePurchase(string productId, string payload)
        {
            if (StandardPurchasingModule.TestPaid && products.Contains(productId))
            {
                transactions++;
                string receipt = "{\"Store\":\"fake\",\"TransactionID\":\"test-" + transactions + "\",\"Payload\":\"" + productId + "\"}";
                Product paid = new Product(receipt);
                Engine.Post(() => listener.ProcessPurchase(new PurchaseEventArgs(paid)));
                return;
            }
            Product unpaid = new Product(null);
            Engine.Post(() => listener.OnPurchaseFailed(unpaid, PurchaseFailureReason.PaymentDeclined));
        }
    }
}
