/*
 * Reports a finished in-app purchase as an af_purchase event, taking the product id from the shop
 * row and the price and currency strings from its description row.
 */
using System.Collections.Generic;

/// <summary>
/// Reports events to the attribution SDK.
/// </summary>
public class AppsFlyerManager : SingleTon<AppsFlyerManager>
{
	public void TrackingInapp(Table_Shop tableShop, Table_ShopDesc tableShopDesc)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		values.Add("af_content_id", tableShop.BillingID);
		values.Add("af_revenue", tableShopDesc.Price);
		values.Add("af_currency", tableShopDesc.Currency);
		AppsFlyer.sendEvent("af_purchase", values);
	}
}
