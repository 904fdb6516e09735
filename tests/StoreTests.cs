/*
 * Tests IAPManager and NotificationManager against the doubles for the billing client, AppsFlyer
 * and Firebase Messaging. Iap() fetches the singleton and installs callbacks that log to calls, so
 * purchase tests read callback order and count from that list. Purchase tests set the client's
 * next response code before buying, and notification tests step the host so Start runs before
 * topics are checked.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.Messaging;
using UnityEngine;
using UTNotifications;
using Xunit;

public class StoreTests : TestBase
{
	private readonly List<string> calls = new List<string>();

	private IAPManager Iap()
	{
		IAPManager iap = SingleTon<IAPManager>.Instance;
		// Both callbacks are reassigned on every call because a purchase clears them after they
		// run.
		iap.callbackOnProductConsumed = r => calls.Add("consumed " + r.Purchase.SKU);
		iap.callbackOnPurchasedFail = () => calls.Add("fail");
		return iap;
	}

	[Fact]
	public void Awake_RegistersEveryCashRow()
	{
		Iap();
		Assert.Equal(new[] { "gem_100", "gem_500" }, AndroidInAppPurchaseManager.Client.Products);
	}

	[Fact]
	public void UnpaidPurchase_RunsTheFailCallbackOnceAndClearsBoth()
	{
		IAPManager iap = Iap();
		// With no preset response the purchase fails; the second call adds nothing because the
		// callbacks were cleared after the first, and no event is tracked.
		iap.Purchase("gem_100", "");
		iap.Purchase("gem_100", "");
		Assert.Equal(new[] { "fail" }, calls);
		Assert.Null(iap.callbackOnProductConsumed);
		Assert.Empty(AppsFlyer.Events);
	}

	[Fact]
	public void PaidPurchase_IsTrackedConsumedAndCalledBackOnce()
	{
		IAPManager iap = Iap();
		// Response 0 makes the purchase succeed; consuming then fires the callback once, leaves
		// the product unowned and logs one purchase event with revenue and currency.
		AndroidInAppPurchaseManager.Client.NextPurchaseResponse = 0;
		iap.Purchase("gem_500", "");
		AndroidInAppPurchaseManager.Client.Consume("gem_500");
		Assert.Equal(new[] { "consumed gem_500" }, calls);
		Assert.False(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("gem_500"));
		Assert.Equal("af_purchase af_content_id=gem_500 af_revenue=4.99 af_currency=USD", AppsFlyer.Events.Single());
	}

	[Fact]
	public void AlreadyOwned_ConsumesTheOwnedProducts()
	{
		IAPManager iap = Iap();
		// Response 7 still runs the fail callback, and the owned product ends up consumed.
		AndroidInAppPurchaseManager.Client.NextPurchaseResponse = 7;
		iap.Purchase("gem_100", "");
		Assert.Equal(new[] { "fail" }, calls);
		Assert.False(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("gem_100"));
	}

	[Fact]
	public void Start_SubscribesTheTopics_AndTheHandlersTakeMessages()
	{
		Assert.NotNull(SingleTon<NotificationManager>.Instance);
		// Stepping the host lets Start subscribe three topics; the two Receive calls only need to
		// complete without throwing.
		Host.Step(0.1f);
		Assert.Equal(3, FirebaseMessaging.Topics.Count);
		FirebaseMessaging.Receive("token");
		FirebaseMessaging.Receive(new FirebaseMessage { Notification = new FirebaseNotification(), From = "x", Data = new Dictionary<string, string> { { "k", "v" } } });
	}

	[Fact]
	public void Topics_FollowNoticeAlramBothWays()
	{
		// With the option off before Start, no topics are subscribed; ChangeScribe then subscribes
		// or unsubscribes all three to follow it.
		GameOption.NoticeAlram = false;
		NotificationManager notification = SingleTon<NotificationManager>.Instance;
		Host.Step(0.1f);
		Assert.Empty(FirebaseMessaging.Topics);
		GameOption.NoticeAlram = true;
		notification.ChangeScribe();
		Assert.Equal(3, FirebaseMessaging.Topics.Count);
		GameOption.NoticeAlram = false;
		notification.ChangeScribe();
		Assert.Empty(FirebaseMessaging.Topics);
	}

	[Fact]
	public void LocalNoti_TheSameTypeReplaces_AndCancelRemoves()
	{
		NotificationManager notification = SingleTon<NotificationManager>.Instance;
		// Scheduling type 3 again replaces its entry with the second call's values; cancelling
		// type 3 leaves type 4 in place.
		notification.SetLocalNoti(3, 60, "a", "first");
		notification.SetLocalNoti(3, 90, "a", "second");
		notification.SetLocalNoti(4, 30, "b", "other");
		Assert.Equal((90, "a", "second"), Manager.Instance.Scheduled[3]);
		notification.CancelLocalNoti(3);
		Assert.Equal(new[] { 4 }, Manager.Instance.Scheduled.Keys.Where(k => k == 3 || k == 4));
	}
}
