// Stand-in for Unity Purchasing (UnityEngine.Purchasing): a store that offers the products and answers every purchase unpaid. Not the real service.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        /// <summary>
        /// Only NonConsumable exists here, while Unity Purchasing also has Consumable and
        /// Subscription.
        /// </summary>
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition = new ProductDefinition();
        public bool availableToPurchase = true;

        internal Product(string id)
        {
            definition.id = id;
        }
    }

    public class ProductCollection
    {
        internal List<Product> all;

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;

        public PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        // Off: every purchase is declined. Only a test's own call switches it on.
        internal static bool takePayments;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store();
            store.listener = listener;
            store.products = new ProductCollection();
            store.products.all = builder.products;

            // OnInitialized is called at once, inside Initialize, while Unity Purchasing
            // initialises asynchronously and calls back later.
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// Stand-in only: makes the store take (true) or decline (false) payments.
        /// </summary>
        public static void TakePaymentsForTests(bool take)
        {
            takePayments = take;
        }
    }

    // The store controller and its extensions (the Apple one has nothing to restore).
    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal IStoreListener listener;

        public ProductCollection products { get; internal set; }

        public void InitiatePurchase(Product product)
        {
            // The result of ProcessPurchase is ignored here, while Unity Purchasing keeps a
            // purchase pending until it gets Complete.
            if (UnityPurchasing.takePayments)
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
