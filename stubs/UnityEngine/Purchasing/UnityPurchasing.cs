// Stand-in for UnityEngine.Purchasing (Unity IAP): the store initializes; every purchase fails unpaid.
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

    // Only a failed purchase hands one on here, so it carries no receipt.
    public class Product
    {
        public string receipt { get; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // As the real store, the answer comes later: OnInitialized runs at the start of the next frame.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController controller = new StoreController(listener);
            Engine.Post(() => listener.OnInitialized(controller, controller));
        }
    }

    internal sealed class StoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener listener;

        public StoreController(IStoreListener listener)
        {
            this.listener = listener;
        }

        // The player pays nothing here, so the purchase fails as unpaid in the next frame.
        public void InitiatePurchase(string productId, string payload)
        {
            Product unpaid = new Product();
            Engine.Post(() => listener.OnPurchaseFailed(unpaid, PurchaseFailureReason.PaymentDeclined));
        }
    }
}
