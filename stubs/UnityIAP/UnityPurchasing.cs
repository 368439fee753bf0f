// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: initialisation reports the
// configured products, none with a receipt; a purchase is refused (unpaid) and a restore restores
// nothing, unless a test's own call marked the product paid. Every answer comes on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
        public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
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
        ProductCollection products { get; }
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

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The type argument is ignored and each product is stored with its id only, whereas Unity
        /// IAP records the type in the definition, so this stub does not tell consumables from
        /// other products.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static readonly HashSet<string> paid = new HashSet<string>();

        /// <summary>For tests only: the store treats the product as bought and paid.</summary>
        public static void MarkPaid(string productId) { paid.Add(productId); }

        internal static void Reset() { paid.Clear(); }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products.Select(d => new Product { definition = d, hasReceipt = paid.Contains(d.id) }).ToArray());
            Player.Later(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener _listener;
            public ProductCollection products { get; }

            public Store(IStoreListener listener, Product[] all)
            {
                _listener = listener;
                products = new ProductCollection { all = all };
            }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            public void InitiatePurchase(string productId)
            {
                Debug.Log("[Store] purchase " + productId);
                var product = products.WithID(productId);
                Player.Later(() =>
                {
                    if (product == null) _listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                    else if (!paid.Contains(productId)) _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    else Process(product);
                });
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("[Store] restore");
                Player.Later(() =>
                {
                    foreach (var product in products.all.Where(p => paid.Contains(p.definition.id))) Process(product);
                    callback(true);
                });
            }

            void Process(Product product)
            {
                product.hasReceipt = true;
                // The listener's Complete or Pending result is ignored and the receipt is already
                // set; in Unity IAP a Pending result leaves the purchase open until it is
                // confirmed.
                _listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
        }
    }
}
