// Stand-in for Stan's Assets' Google Play billing (AndroidInAppPurchaseManager, BillingResult,
// GooglePurchaseTemplate, AndroidNativeSettings.base64EncodedPublicKey). Billing always answers unpaid: a purchase
// comes back failed (cancelled) and nothing is owned. Only test code may set TestOnlyPaid; then a purchase
// comes back paid but unsigned: the store listing's key is not here, so the game's receipt check stays in force.
// Results come on the next frame; each purchase, consume and restore prints a line.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GooglePurchaseTemplate
{
	public string SKU;
	public string originalJson;
	public string signature;
}

public class BillingResult
{
	public bool isSuccess;
	public GooglePurchaseTemplate purchase;

	public BillingResult(bool isSuccess, GooglePurchaseTemplate purchase = null)
	{
		this.isSuccess = isSuccess;
		this.purchase = purchase;
	}
}

public class AndroidInventory
{
	public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

public class AndroidNativeSettings
{
	private static AndroidNativeSettings _instance;
	public static AndroidNativeSettings Instance
	{
		get
		{
			if (_instance == null)
				_instance = new AndroidNativeSettings();
			return _instance;
		}
	}

	static AndroidNativeSettings()
	{
		StubLater.OnReset(() => _instance = null);
	}

	/// <summary>The key of the app's store listing, which is not here.</summary>
	public string base64EncodedPublicKey = "";
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	/// <summary>Set only by test code: purchases then succeed. The game never sets it; billing answers unpaid.</summary>
	public static bool TestOnlyPaid;

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;

	public AndroidInventory Inventory = new AndroidInventory();

	static AndroidInAppPurchaseManager()
	{
		StubLater.OnReset(() => {
			TestOnlyPaid = false;
			ActionBillingSetupFinished = null;
			ActionRetrieveProducsFinished = null;
			ActionProductPurchased = null;
		});
	}

	public void LoadStore()
	{
		StubLater.Run(0f, () => {
			if (ActionBillingSetupFinished != null)
				ActionBillingSetupFinished(new BillingResult(true));
		});
	}

	public void RetrieveProducDetails()
	{
		Host.Print("Billing: restore, " + Inventory.Purchases.Count + " owned");
		StubLater.Run(0f, () => {
			if (ActionRetrieveProducsFinished != null)
				ActionRetrieveProducsFinished(new BillingResult(true));
		});
	}

	public void Purchase(string SKU, string DeveloperPayload)
	{
		BillingResult result;
		if (TestOnlyPaid)
		{
			GooglePurchaseTemplate purchase = new GooglePurchaseTemplate();
			purchase.SKU = SKU;
			purchase.originalJson = "{\"orderId\":\"" + Guid.NewGuid() + "\",\"productId\":\"" + SKU + "\",\"developerPayload\":\"" + DeveloperPayload + "\"}";
			purchase.signature = "";
			Inventory.Purchases.Add(purchase);
			result = new BillingResult(true, purchase);
			Host.Print("Billing: purchase " + SKU + " paid (test)");
		}
		else
		{
			result = new BillingResult(false);
			Host.Print("Billing: purchase " + SKU + " not paid");
		}
		StubLater.Run(0f, () => {
			if (ActionProductPurchased != null)
				ActionProductPurchased(result);
		});
	}

	public void Consume(string SKU)
	{
		Inventory.Purchases.RemoveAll(p => p.SKU == SKU);
		Host.Print("Billing: consumed " + SKU);
	}
}
