using UnityEngine;
using UnityEngine.Purchasing;
using App;

/// <summary>
/// In-app purchases: the no-ads product, bought or restored through the store
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener {

	/// <summary>
	/// Store id of the no-ads product
	/// </summary>
	public const string NoAdsProductId = "noads";

	private IStoreController storeController;

	private IExtensionProvider storeExtensions;

	private void Start () {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		builder.AddProduct (NoAdsProductId, ProductType.NonConsumable);
		UnityPurchasing.Initialize (this, builder);
	}

	/// <summary>
	/// Starts the purchase of the no-ads product
	/// </summary>
	public void BuyNoAds () {
		if (storeController == null) {
			Debug.Log ("Purchase failed: the store is not ready");
			return;
		}
		storeController.InitiatePurchase (NoAdsProductId);
	}

	/// <summary>
	/// Asks the store for the products bought before; each one comes back through ProcessPurchase
	/// </summary>
	public void RestorePurchases () {
		if (storeExtensions == null) {
			Debug.Log ("Restore failed: the store is not ready");
			return;
		}
		storeExtensions.GetExtension<IAppleExtensions> ().RestoreTransactions (result => {
			Debug.Log (result ? "Purchases restored" : "Restore failed: no purchase found");
		});
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		storeController = controller;
		storeExtensions = extensions;
	}

	public void OnInitializeFailed (InitializationFailureReason error) {
		Debug.Log ("Store failed to start: " + error);
	}

	/// <summary>
	/// A bought or restored no-ads product turns ads off for good
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
		if (args.purchasedProduct.definition.id == NoAdsProductId) {
			GameManager.instance.SetNoAds (1);
			PlayerPrefs.Save ();
			EventManager.TriggerEvent ("NoAdsPurchased");
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason reason) {
		Debug.Log ("Purchase failed: " + product.definition.id + ", " + reason);
	}
}
