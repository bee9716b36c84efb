// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid. A purchase
// fails (payment declined) and a restore finds nothing, unless a test's own call sets
// StandInStore.Pays, which nothing in the game or host/ does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Initialize builds a store from the builder's product list and hands it at once to the
    /// listener's OnInitialized, and that store answers purchases and restores by calling the same
    /// listener back.
    /// </summary>
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore { listener = listener, products = builder.products };
            // Initialization finishes within this call, where Unity IAP reports it later through
            // the listener.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>Not Unity's: the store behind the stand-in. It takes no payment unless a test sets Pays.</summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public static bool Pays;
        internal IStoreListener listener;
        internal List<Product> products;

        public void InitiatePurchase(string productId)
        {
            var product = products.Find(p => p.definition.id == productId);
            if (Pays)
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(IStoreExtension)this;

        public void RestoreTransactions(Action<bool> callback)
        {
            if (Pays)
                foreach (var product in products)
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            callback(Pays);
        }
    }
}
