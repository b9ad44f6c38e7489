// Stand-in for the engine's in-app-purchase module: the store answers every purchase unpaid.
// Only a test's own call may set testPays (then the purchase goes through with a receipt) or
// testUnavailable (then initialising fails); neither the host nor any setting does.
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IExtensionProvider {
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class ProductDefinition {
		public string id, storeSpecificId;
	}

	public class Product {
		public ProductDefinition definition;
		public bool hasReceipt;
		public bool availableToPurchase = true;
	}

	public class ProductCollection {
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder {
		internal readonly ProductCollection products = new ProductCollection();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
			return this;
		}
	}

	public static class UnityPurchasing {
		public static bool testPays, testUnavailable;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			if (testUnavailable) {
				listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
				return;
			}
			Store store = new Store { listener = listener, products = builder.products };
			// OnInitialized is called at once, inside Initialize, with one object as both
			// controller and extensions; the engine's module reports initialisation later.
			listener.OnInitialized(store, store);
		}
	}

	class Store : IStoreController, IExtensionProvider {
		public IStoreListener listener;
		public ProductCollection products { get; set; }

		public void InitiatePurchase(Product product) {
			if (!UnityPurchasing.testPays) {
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.hasReceipt = true;
			// The result of ProcessPurchase is ignored, and a declined purchase fails at once,
			// without any store dialog.
			listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
		}
	}
}
