// Stand-in for Unity IAP's billing (UnityEngine.Purchasing): the store initializes at once with the configured products
// (Unity's fake-store metadata, "$0.01"), answers every purchase unpaid (PaymentDeclined) and keeps no purchases, so
// initializing again (how the game restores) restores nothing. Only a test's own in-process call to
// FakeBilling.MarkNextPurchasePaid makes the next purchase of that product succeed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    /// <summary>
    /// Empty here because initialization never fails; Unity IAP's enum names reasons such as
    /// PurchasingUnavailable.
    /// </summary>
    public enum InitializationFailureReason { }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The ProductType argument is dropped, whereas Unity IAP keeps it as the definition's
            // type.
            products.Add(new Product(new ProductDefinition(id)));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata("$0.01", 0.01m);
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true here, whereas in Unity IAP it reflects what the store reported for the
        /// product.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        internal ProductCollection(List<Product> products) { all = products.ToArray(); }
        public Product[] all { get; }
        public Product WithID(string id) => Array.Find(all, p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new FakeBilling(listener, new ProductCollection(builder.products));
            listener.OnInitialized(store, store);
        }
    }

    public class FakeBilling : IStoreController, IExtensionProvider
    {
        static readonly List<string> paidByTest = new List<string>();
        readonly IStoreListener listener;

        internal FakeBilling(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

        /// For tests only, called in-process: the next purchase of productId is paid.
        public static void MarkNextPurchasePaid(string productId) { lock (paidByTest) paidByTest.Add(productId); }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            bool paid;
            lock (paidByTest) paid = paidByTest.Remove(product.definition.id);
            if (paid) listener.ProcessPurchase(new PurchaseEventArgs(product));
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
