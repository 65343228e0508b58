// Stand-in for Stan's Assets' Google Play billing (AndroidInAppPurchaseManager, BillingResult,
// GooglePurchaseTemplate, AndroidNativeSettings.base64EncodedPublicKey). Billing always answers unpaid: a purchase
// comes back failed (cancelled) and nothing is owned.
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
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;

	public AndroidInventory Inventory = new AndroidInventory();

	static AndroidInAppPurchaseManager()
	{
		StubLater.OnReset(() => {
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
		Host.Print("Billing: purchase " + SKU + " not paid");
		StubLater.Run(0f, () => {
			if (ActionProductPurchased != null)
				ActionProductPurchased(new BillingResult(false));
		});
	}

	public void Consume(string SKU)
	{
		Inventory.Purchases.RemoveAll(p => p.SKU == SKU);
		Host.Print("Billing: consumed " + SKU);
	}
}
