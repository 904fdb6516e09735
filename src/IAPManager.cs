/*
 * Handles Android in-app purchases for the cash shop. Awake registers every cash shop billing id,
 * subscribes to the purchase and setup events, and connects the client. A successful purchase is
 * tracked and then consumed, and only a successful consume calls callbackOnProductConsumed. A
 * failed purchase calls callbackOnPurchasedFail and drops the consume callback, and an
 * already-owned response consumes any owned products. Both callbacks are one-shot and cleared
 * after use, so callers set them before each Purchase.
 */
using UnityEngine;
using System;

public class IAPManager : SingleTon<IAPManager>
{
	public System.Action<BillingResult> callbackOnProductConsumed;
	public System.Action callbackOnPurchasedFail;

	void Awake()
	{
		var infos = SingleTon<DataManager>.Instance.GetTableShop(SHOP_CATEGORY.CASH);
		for(int i=0; i<infos.Count; i++)
		{
			AndroidInAppPurchaseManager.Client.AddProduct(infos[i].BillingID);
		}

		//subscribe for billing events
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

		//loading inventory data
		AndroidInAppPurchaseManager.Client.Connect();
	}

	/// <summary>
	/// The setup handler removes itself on its first call, so only the purchase handler needs
	/// removing here.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();

		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
	}

	public void Init()
	{		
	}	

	public static void OnBillingConnected(BillingResult result) 
	{
		//unsub from event
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		
		if(result.IsSuccess) 
		{
		} 
		else 
		{
		}
	}
	
	/// <summary>
	/// Consumes started here register no consume handler, so they never call
	/// callbackOnProductConsumed.
	/// </summary>
	private static void OnRetrieveProductsFinised(BillingResult result) 
	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		
		if(result.IsSuccess) 
		{
			foreach(GoogleProductTemplate tpl in AndroidInAppPurchaseManager.Client.Inventory.Products) 
			{
				if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(tpl.SKU)) 
				{			
					AndroidInAppPurchaseManager.Client.Consume(tpl.SKU);
				}
			}
		} 
		else 
		{
		}
	}
	
	/// <summary>
	/// These static handlers reach the callbacks through SingleTon&lt;IAPManager&gt;.Instance.
	/// Tracking runs only when the SKU matches a shop row, but the purchase is consumed either way.
	/// </summary>
	public static void OnProductPurchased(BillingResult result) 
	{		
		if(result.IsSuccess) 
		{
			Table_Shop table = SingleTon<DataManager>.Instance.GetTableShopSKU (result.Purchase.SKU);
			if (table != null)
			{
				Table_ShopDesc tableshopdesc = SingleTon<DataManager>.Instance.GetTableShopDesc (table.Key);

				SingleTon<AppsFlyerManager>.Instance.TrackingInapp(table, tableshopdesc);
			}
			
			OnProcessingPurchasedProduct(result.Purchase);
		} 
		else 
		{
			if(SingleTon<IAPManager>.Instance.callbackOnPurchasedFail != null)
            {
                SingleTon<IAPManager>.Instance.callbackOnPurchasedFail();
                SingleTon<IAPManager>.Instance.callbackOnPurchasedFail = null;
            }
			SingleTon<IAPManager>.Instance.callbackOnProductConsumed = null;
			// 7 : item already owned
			if(result.Response == 7)
			{
				SingleTon<IAPManager>.Instance.ProcessUnConsumedProducts();
			}
		}
	}

	/// <summary>
	/// Subscribes before calling Consume so the result is not missed. OnProductConsumed
	/// unsubscribes itself, so each consume triggers one run.
	/// </summary>
	public static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) 
	{
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.Client.Consume(purchase.SKU);
	}

	//아이템 구매 성공 처리
	public static void OnProductConsumed(BillingResult result) 
	{
		AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
		
		if(result.IsSuccess) 
		{
			if(SingleTon<IAPManager>.Instance.callbackOnProductConsumed != null)
			{
				SingleTon<IAPManager>.Instance.callbackOnProductConsumed(result);
				SingleTon<IAPManager>.Instance.callbackOnProductConsumed = null;
			}
		} 
		else 
		{
		}
	}

	public void Purchase(string productId, string payload)
	{
		AndroidInAppPurchaseManager.Client.Purchase(productId, payload);		
	}

	public void ProcessUnConsumedProducts()
	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
	}
	
	
}
