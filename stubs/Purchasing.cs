// Stand-in for Unity IAP (UnityEngine.Purchasing): a plain billing stand-in with no store behind it.
// Initialize reports the builder's products on a later frame (available, no receipt, plain metadata).
// A purchase answers unpaid (OnPurchaseFailed on a later frame) unless a test's own call sets
// UnityPurchasing.grant_purchases; the stand-in never sets it. Restoring reports back and restores nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum PurchaseProcessingResult { Complete, Pending }

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance () { return new StandardPurchasingModule (); }
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> definitions = new List<ProductDefinition> ();

		/// <summary>
		/// Both module arguments are ignored in this stub; Unity IAP uses them to choose the store
		/// that backs the configuration.
		/// </summary>
		public static ConfigurationBuilder Instance (IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder (); }

		public ConfigurationBuilder AddProduct (string id, ProductType type)
		{
			definitions.Add (new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedTitle { get; internal set; }
		public decimal localizedPrice { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public bool hasReceipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal List<Product> all = new List<Product> ();

		public Product WithID (string id) { return all.Find (p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
		void OnPurchaseFailed (Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T> ();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions (Action<bool> callback);
	}

	public static class UnityPurchasing
	{
		/// <summary>Set only by a test's own call: purchases then reach ProcessPurchase with a receipt.</summary>
		public static bool grant_purchases;

		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener };
			foreach (var d in builder.definitions) {
				// Every product gets its own id as title, a price of 0.99 and currency USD, unlike
				// Unity IAP, which takes this metadata from the store.
				store.products.all.Add (new Product {
					definition = d, availableToPurchase = true,
					metadata = new ProductMetadata { localizedTitle = d.id, localizedPrice = 0.99m, isoCurrencyCode = "USD" }
				});
			}
			Engine.Later (() => listener.OnInitialized (store, store));
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection ();

			public void InitiatePurchase (Product product)
			{
				Engine.Later (() => {
					if (grant_purchases) {
						product.hasReceipt = true;
						// The result of ProcessPurchase is ignored in this stub; in Unity IAP a
						// Pending result keeps the transaction open until ConfirmPendingPurchase
						// is called.
						listener.ProcessPurchase (new PurchaseEventArgs { purchasedProduct = product });
					} else {
						listener.OnPurchaseFailed (product, PurchaseFailureReason.PaymentDeclined);
					}
				});
			}

			public T GetExtension<T> () { return this is T t ? t : default (T); }

			public void RestoreTransactions (Action<bool> callback) { Engine.Later (() => callback (true)); }
		}
	}
}
