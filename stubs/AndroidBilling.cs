// Stand-in for the Android in-app billing plug-in and its native pop-up proxy. The store is not
// rebuilt: it answers unpaid. A purchase fails (response 1) unless the caller's own
// NextPurchaseResponse set it to pay (0) or to report the product as already owned (7).
using System;
using System.Collections.Generic;
using System.Linq;

public class AndroidInAppPurchaseManager
{
	public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	public readonly AndroidInventory Inventory = new AndroidInventory();
	public readonly List<string> Products = new List<string>();
	public int NextPurchaseResponse = 1;

	public void AddProduct(string sku)
	{
		if (!Products.Contains(sku))
		{
			Products.Add(sku);
		}
	}

	public void Connect()
	{
		ActionBillingSetupFinished?.Invoke(new BillingResult(0, null));
	}

	// Each answer is for one purchase; the next one is unpaid again.
	public void Purchase(string sku, string payload)
	{
		int response = NextPurchaseResponse;
		NextPurchaseResponse = 1;
		if (response == 0 || response == 7)
		{
			Inventory.owned.Add(sku);
		}
		ActionProductPurchased?.Invoke(new BillingResult(response, new GooglePurchaseTemplate { SKU = sku }));
	}

	// 8: the product is not owned.
	public void Consume(string sku)
	{
		BillingResult result = new BillingResult(Inventory.owned.Remove(sku) ? 0 : 8, new GooglePurchaseTemplate { SKU = sku });
		ActionProductConsumed?.Invoke(result);
	}

	public void RetrieveProducDetails()
	{
		Inventory.Products = Products.Select(s => new GoogleProductTemplate { SKU = s }).ToList();
		ActionRetrieveProducsFinished?.Invoke(new BillingResult(0, null));
	}
}

public class AndroidInventory
{
	internal readonly HashSet<string> owned = new HashSet<string>();

	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();

	public bool IsProductPurchased(string sku)
	{
		return owned.Contains(sku);
	}
}

public class BillingResult
{
	public readonly int Response;
	public readonly GooglePurchaseTemplate Purchase;

	public BillingResult(int response, GooglePurchaseTemplate purchase)
	{
		Response = response;
		Purchase = purchase;
	}

	public bool IsSuccess
	{
		get { return Response == 0; }
	}
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class GoogleProductTemplate
{
	public string SKU;
}

public enum AndroidDialogTheme
{
	ThemeDeviceDefaultDark
}

// The device's native dialog, written to the console.
public static class AN_PoupsProxy
{
	public static void showMessage(string title, string message, AndroidDialogTheme theme)
	{
		Console.WriteLine(title + ": " + message);
	}
}
