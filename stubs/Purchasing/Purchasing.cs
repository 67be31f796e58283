// Stands in for Unity IAP (UnityEngine.Purchasing), a billing service that is not rebuilt. It answers
// unpaid: the products are those of the catalog the host set up (StandInStore.AddProduct), none has a
// receipt unless the host gives one (StandInStore.GiveReceipt), and every purchase ends as one the user
// cancelled.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseFailureReason
    {
        UserCancelled
    }

    // Store names as they appear in a receipt's "Store" field.
    public class GooglePlay { public const string Name = "GooglePlay"; }
    public class AppleAppStore { public const string Name = "AppleAppStore"; }
    public class AmazonApps { public const string Name = "AmazonApps"; }
    public class MacAppStore { public const string Name = "MacAppStore"; }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;

        public string receipt => StandInStore.ReceiptOf(definition.id);
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal ProductCollection(IEnumerable<Product> products)
        {
            foreach (var p in products)
            {
                byId[p.definition.id] = p;
            }
        }

        public Product WithID(string id)
        {
            return id != null && byId.TryGetValue(id, out var p) ? p : null;
        }
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        Dictionary<string, string> GetIntroductoryPriceDictionary();
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    /// <summary>
    /// The listener of Unity IAP's codeless catalog. The catalog's automatic initialisation happens the
    /// first time anyone looks at the listener.
    /// </summary>
    public class CodelessIAPStoreListener : IStoreListener
    {
        static CodelessIAPStoreListener instance;
        static bool complete;
        IStoreController controller;

        public static CodelessIAPStoreListener Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CodelessIAPStoreListener();
                    StandInStore.Initialize(instance);
                }
                return instance;
            }
        }

        public static bool initializationComplete
        {
            get
            {
                _ = Instance;
                return complete;
            }
        }

        public IExtensionProvider ExtensionProvider { get; private set; }

        /// <summary>Host side: what an IAP button's onPurchaseFailed would be wired to.</summary>
        public event Action<Product, PurchaseFailureReason> purchaseFailed;

        public Product GetProduct(string productID)
        {
            return controller?.products.WithID(productID);
        }

        public void InitiatePurchase(string productID)
        {
            controller?.InitiatePurchase(productID);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            ExtensionProvider = extensions;
            complete = true;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            purchaseFailed?.Invoke(product, reason);
        }

        internal static void Forget()
        {
            instance = null;
            complete = false;
        }
    }

    /// <summary>Host side (not Unity's): the product catalog and the receipts the store holds.</summary>
    public static class StandInStore
    {
        static readonly List<Product> catalog = new List<Product>();
        static readonly Dictionary<string, string> receipts = new Dictionary<string, string>();

        public static void AddProduct(string id, ProductType type, decimal price = 0m, string isoCurrencyCode = "USD")
        {
            catalog.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = id, type = type },
                metadata = new ProductMetadata { localizedPrice = price, isoCurrencyCode = isoCurrencyCode }
            });
        }

        /// <summary>The product now owns this receipt (Unity IAP's JSON: Store, TransactionID, Payload).</summary>
        public static void GiveReceipt(string productId, string receiptJson)
        {
            receipts[productId] = receiptJson;
        }

        /// <summary>Tests: forget the catalog, the receipts and the initialised listener.</summary>
        public static void Reset()
        {
            catalog.Clear();
            receipts.Clear();
            CodelessIAPStoreListener.Forget();
        }

        internal static string ReceiptOf(string productId)
        {
            return receipts.TryGetValue(productId, out var r) ? r : null;
        }

        internal static void Initialize(IStoreListener listener)
        {
            var controller = new Controller(listener, new ProductCollection(catalog));
            listener.OnInitialized(controller, controller);
        }

        class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Controller(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                // No billing here: the purchase never goes through, as when the user backs out.
                listener.OnPurchaseFailed(products.WithID(productId), PurchaseFailureReason.UserCancelled);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ext ? ext : default;
            }

            // Not an Apple store: no introductory prices.
            public Dictionary<string, string> GetIntroductoryPriceDictionary()
            {
                return new Dictionary<string, string>();
            }
        }
    }
}
