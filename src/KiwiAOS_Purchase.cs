/*
 * Runs Google Play in-app purchases for store items. Start listens for purchase and restore
 * events, then loads the billing store. Both purchases and restores end in PurchaseItemResult. It
 * checks the signature, finds the StoreBase with the matching SKU and grants it once per signature
 * via the PurchaseItemResult event, then consumes the SKU.
 */
using UnityEngine;

public class KiwiAOS_Purchase : MonoBehaviour
{
    void Start ()
	{
		EventManager.AddListener<StoreBase>(KiwiCommon.EVENT.PurchaseItem, PurchaseItem);
		EventManager.AddListener(KiwiCommon.EVENT.RestoreItem, RestoreItem);

		
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += ActionBillingSetupFinished;

		SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore();
	}
	
	/// <summary>
	/// Only unsubscribes; the setup result is not inspected.
	/// </summary>
	private void ActionBillingSetupFinished(BillingResult result) {
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= ActionBillingSetupFinished;
	}
    #region RestoreItem
    private void RestoreItem()
	{
		EventManager.Broadcast(LoadingUI.EVENT.SHOW);
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += ActionRetrieveProducsFinished;
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
	}

	private void ActionRetrieveProducsFinished(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= ActionRetrieveProducsFinished;
		EventManager.Broadcast(LoadingUI.EVENT.HIDE);
		// Only the first purchase in the inventory is processed per restore.
		if (result.isSuccess && SA_Singleton<AndroidInAppPurchaseManager>.instance.Inventory.Purchases.Count > 0)
		{
			PurchaseItemResult(SA_Singleton<AndroidInAppPurchaseManager>.instance.Inventory.Purchases[0]);
		}
	}
    #endregion
    #region Purchase

	private void PurchaseItem(StoreBase store)
	{
		EventManager.Broadcast(LoadingUI.EVENT.SHOW);
		AndroidInAppPurchaseManager.ActionProductPurchased += ActionProductPurchased;
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(store.Android_ID, "dalralia");
	}

	/// <summary>
	/// The loading UI is hidden first. A null result or purchase, or a failed purchase, then
	/// returns without granting anything.
	/// </summary>
	private void ActionProductPurchased(BillingResult result) {
		EventManager.Broadcast(LoadingUI.EVENT.HIDE);
		AndroidInAppPurchaseManager.ActionProductPurchased -= ActionProductPurchased;
		if (result == null)
			return;

		if (result.purchase == null)
			return;

		if(result.isSuccess)
		{
			PurchaseItemResult(result.purchase);
		}
	}

	public void PurchaseItemResult(GooglePurchaseTemplate purchase)
	{
		GoogleSignatureVerify reciptValidator = new GoogleSignatureVerify(AndroidNativeSettings.Instance.base64EncodedPublicKey);
		// If verification fails or no store item has this SKU, nothing is granted and the SKU is
		// not consumed.
		if(reciptValidator.Verify(purchase.originalJson, purchase.signature))
		{
			StoreBase store = UserData.Instance.storeBaseList.Find((StoreBase) => {
				return StoreBase.Android_ID == purchase.SKU;
			});
			if(store == null)
				return;

			// The signature is used as an ObscuredPrefs key to mark a purchase as granted. A
			// repeat, for example a restore of a granted purchase, shows the already-purchased
			// popup but is still consumed.
			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey(purchase.signature))
			{
				Defines.Popup(NoticePopup.TYPE.Confirm, Defines.GetLocalization(Defines.CSVFormat(Defines.CSV.Base_Purchase_Already)));
			}
			else
			{
				EventManager.Broadcast<StoreBase>(KiwiCommon.EVENT.PurchaseItemResult, store);
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(purchase.signature, "ok");
			}
			
			SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(purchase.SKU);
		}
	}
    #endregion
}
