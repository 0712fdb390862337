// Stand-in for Unity IAP (billing service): initializes at once; a purchase is declined unless a test set FakeStore.Pays.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { ProductUnavailable, UserCancelled, DuplicateTransaction }

	public interface IStoreListener {
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args);
		void OnPurchaseFailed (Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase (string productId);
	}

	public interface IExtensionProvider {
		T GetExtension<T> ();
	}

	public interface IGooglePlayStoreExtensions {
		void RestoreTransactions (Action<bool> callback);
	}

	public class ProductDefinition {
		public readonly string id, storeSpecificId;
		public readonly ProductType type;

		internal ProductDefinition (string id, ProductType type) {
			// The id and the store-specific id are always the same here, while Unity IAP can give
			// a product a different id for each store.
			this.id = storeSpecificId = id;
			this.type = type;
		}
	}

	public class ProductMetadata {
		/// <summary>
		/// Only the price string is kept; Unity IAP's metadata also carries the title, the
		/// description and the currency code.
		/// </summary>
		public readonly string localizedPriceString;

		internal ProductMetadata (string localizedPriceString) {
			this.localizedPriceString = localizedPriceString;
		}
	}

	public class Product {
		public readonly ProductDefinition definition;
		public readonly ProductMetadata metadata;

		internal Product (ProductDefinition definition, ProductMetadata metadata) {
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	public class ProductCollection {
		internal readonly List<Product> m_all = new List<Product> ();

		public Product WithStoreSpecificID (string id) {
			return m_all.Find (p => p.definition.storeSpecificId == id);
		}
	}

	public class PurchaseEventArgs {
		public readonly Product purchasedProduct;

		internal PurchaseEventArgs (Product product) {
			purchasedProduct = product;
		}
	}

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance () {
			return new StandardPurchasingModule ();
		}
	}

	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> m_products = new List<ProductDefinition> ();

		public static ConfigurationBuilder Instance (StandardPurchasingModule module) {
			return new ConfigurationBuilder ();
		}

		public ConfigurationBuilder AddProduct (string id, ProductType type) {
			m_products.Add (new ProductDefinition (id, type));
			return this;
		}
	}

	public static class UnityPurchasing {
		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder) {
			FakeStore store = new FakeStore (listener, builder.m_products);
			listener.OnInitialized (store, store);
		}
	}

	// The store's side (its console, the player's account); not part of Unity IAP.
	// Prices come from SetPrice; only a test sets Pays; paid non-consumables are kept for a restore.
	public class FakeStore : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions {
		static readonly Dictionary<string, string> m_prices = new Dictionary<string, string> ();
		static readonly HashSet<string> m_owned = new HashSet<string> ();

		public static bool Pays;

		readonly IStoreListener m_listener;
		readonly ProductCollection m_products = new ProductCollection ();

		public static void SetPrice (string id, string localizedPrice) {
			m_prices[id] = localizedPrice;
		}

		public static void Reset () {
			Pays = false;
			m_prices.Clear ();
			m_owned.Clear ();
		}

		internal FakeStore (IStoreListener listener, List<ProductDefinition> definitions) {
			m_listener = listener;
			foreach (ProductDefinition definition in definitions) {
				string price;
				m_prices.TryGetValue (definition.storeSpecificId, out price);
				m_products.m_all.Add (new Product (definition, new ProductMetadata (price ?? string.Empty)));
			}
		}

		public ProductCollection products {
			get { return m_products; }
		}

		public void InitiatePurchase (string productId) {
			Product product = m_products.WithStoreSpecificID (productId);
			if (product == null)
				m_listener.OnPurchaseFailed (null, PurchaseFailureReason.ProductUnavailable);
			else if (m_owned.Contains (productId))
				m_listener.OnPurchaseFailed (product, PurchaseFailureReason.DuplicateTransaction);
			else if (!Pays)
				m_listener.OnPurchaseFailed (product, PurchaseFailureReason.UserCancelled);
			else {
				if (product.definition.type == ProductType.NonConsumable)
					m_owned.Add (productId);
				// ProcessPurchase runs inside InitiatePurchase and its result is ignored, while
				// Unity IAP calls it later, once the store answers.
				m_listener.ProcessPurchase (new PurchaseEventArgs (product));
			}
		}

		public T GetExtension<T> () {
			return (T)(object)this;
		}

		public void RestoreTransactions (Action<bool> callback) {
			foreach (Product product in m_products.m_all) {
				if (m_owned.Contains (product.definition.storeSpecificId))
					m_listener.ProcessPurchase (new PurchaseEventArgs (product));
			}
			// The callback always gets true, after every owned product has been replayed.
			if (callback != null)
				callback (true);
		}
	}
}
