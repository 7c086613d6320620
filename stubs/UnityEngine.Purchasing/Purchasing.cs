// Stand-in for Unity IAP's UnityEngine.Purchasing (store not available): initializes a frame later; every purchase answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseFailureReason { PaymentDeclined, DuplicateTransaction }
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseProcessingResult { Complete }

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
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		/// <summary>
		/// The store-specific id is always the plain id here, with no per-store mapping.
		/// </summary>
		public string storeSpecificId { get { return id; } }
		public ProductType type { get; private set; }
		public bool enabled { get { return true; } }

		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; private set; }

		internal Product(ProductDefinition definition, bool availableToPurchase, string receipt)
		{
			this.definition = definition;
			this.availableToPurchase = availableToPurchase;
			this.receipt = receipt;
		}
	}

	public class ProductCollection
	{
		readonly List<Product> all = new List<Product>();

		internal ProductCollection(IEnumerable<ProductDefinition> definitions)
		{
			// Every product is listed as purchasable with no receipt.
			foreach (ProductDefinition d in definitions)
				all.Add(new Product(d, true, null));
		}

		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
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
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			definitions.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// Initialization always succeeds a frame later; OnInitializeFailed is never called,
			// whereas Unity IAP reports a failure when the store cannot be reached.
			Store store = new Store(listener, new ProductCollection(builder.definitions));
			Debug.Log("[Billing] initializing: " + string.Join(", ", builder.definitions.Select(d => d.id + " (" + d.type + ")")));
			Engine.NextFrame(() =>
			{
				Debug.Log("[Billing] initialized");
				listener.OnInitialized(store, store);
			});
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;

			public ProductCollection products { get; private set; }

			public Store(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(Product product)
			{
				// Every purchase fails with PaymentDeclined a frame later; no payment sheet is
				// shown and ProcessPurchase is never called.
				Debug.Log("[Billing] purchase " + product.definition.id + ": payment declined");
				Engine.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
			}

			public T GetExtension<T>()
			{
				// Casts the store itself to the requested type, so only the interfaces the store
				// implements work, and any other type throws InvalidCastException.
				return (T)(object)this;
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				// Always reports success a frame later and restores nothing.
				Debug.Log("[Billing] restore: nothing to restore");
				Engine.NextFrame(() => callback(true));
			}
		}
	}
}
