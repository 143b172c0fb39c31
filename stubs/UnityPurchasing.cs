// Stand-in for Unity In-App Purchasing, a billing service that can't be had here. Every purchase
// answers unpaid; only a test's own ProcessPurchase call completes one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security { }

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { }

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args);
		void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public interface IStoreExtension { }

	public interface IExtensionProvider
	{
		T GetExtension<T> () where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions (Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }

		public ProductDefinition (string id) {
			this.id = id;
			storeSpecificId = id;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public bool availableToPurchase => true;

		public Product (string id) {
			definition = new ProductDefinition(id);
		}
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID (string id) {
			return all.Find(product => product.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }

		public PurchaseEventArgs (Product purchasedProduct) {
			this.purchasedProduct = purchasedProduct;
		}
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance () {
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly ProductCollection products = new ProductCollection();

		public static ConfigurationBuilder Instance (StandardPurchasingModule module) {
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct (string id, ProductType type) {
			products.all.Add(new Product(id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder) {
			Store store = new Store(listener, builder.products);
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>
	/// The store: it holds the added products, all available, and answers every purchase unpaid. It
	/// has no extension to give on this platform.
	/// </summary>
	class Store : IStoreController, IExtensionProvider
	{
		readonly IStoreListener listener;

		public ProductCollection products { get; }

		public Store (IStoreListener listener, ProductCollection products) {
			this.listener = listener;
			this.products = products;
		}

		public void InitiatePurchase (Product product) {
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		public T GetExtension<T> () where T : IStoreExtension {
			return default;
		}
	}
}
