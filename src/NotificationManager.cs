/*
 * Handles push and local notifications, using Firebase Cloud Messaging for message handlers and
 * topic subscriptions and UTNotifications for scheduled local alerts. Awake initializes the local
 * manager, Start attaches the Firebase handlers and subscribes to topics, and OnDestroy removes
 * both handlers. Topic subscriptions follow GameOption.NoticeAlram: Start only subscribes, while
 * ChangeScribe also unsubscribes when the option is off.
 */
using UnityEngine;
using System.Collections.Generic;
using Firebase.Messaging;
using UTNotifications;

public class NotificationManager : SingleTon<NotificationManager>
{
	void Awake()
	{
		Manager.Instance.Initialize(false, 0, false);
	}

	// Use this for initialization
	void Start () {
		// Set a message received handler for the FirebaseMessaging class.
		FirebaseMessaging.TokenReceived += OnTokenReceived;
		FirebaseMessaging.MessageReceived += OnMessageReceived;
	
		if(GameOption.NoticeAlram)
		{
			FirebaseMessaging.SubscribeAsync ("/topics/lastorigin_normal");
			FirebaseMessaging.SubscribeAsync ("/topics/lastorigin_shutdown");
			FirebaseMessaging.SubscribeAsync ("/topics/lastorigin_event");
		}
	}

	/// <summary>
	/// Call this after changing GameOption.NoticeAlram so the three topic subscriptions match the
	/// option.
	/// </summary>
	public void ChangeScribe()
	{		
		if(GameOption.NoticeAlram)
		{
			FirebaseMessaging.SubscribeAsync ("/topics/lastorigin_normal");
			FirebaseMessaging.SubscribeAsync ("/topics/lastorigin_shutdown");
			FirebaseMessaging.SubscribeAsync ("/topics/lastorigin_event");
		}
		else
		{
			FirebaseMessaging.UnsubscribeAsync("/topics/lastorigin_normal");
			FirebaseMessaging.UnsubscribeAsync("/topics/lastorigin_shutdown");
			FirebaseMessaging.UnsubscribeAsync("/topics/lastorigin_event");
		}
	}

	private void OnNotificationIdLoaded(int notificationid) {
		AN_PoupsProxy.showMessage("Loaded", "App was laucnhed with notification id:" + notificationid, AndroidDialogTheme.ThemeDeviceDefaultDark);
	}
	
	// Handle message event.
	public virtual void OnMessageReceived(object sender, MessageReceivedEventArgs e) {

		// Checks the notification, sender, link and data but acts on none of them. The handler is
		// virtual so a subclass can override it.
		FirebaseNotification notif = e.Message.Notification;
		if (notif != null) {
		}
		if (e.Message.From.Length > 0)
		{
		}
		if (e.Message.Link != null)
		{
		}
		if (e.Message.Data.Count > 0) {
			foreach (KeyValuePair<string, string> iter in e.Message.Data) {
			}
		}
			
	}

	// Handle token receive event.
	public virtual void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
	}

	// 로컬 알림을 하나 잡아줍니다.
	public void SetLocalNoti(int taskType, int time, string title, string desc)
	{		
		// taskType serves as the notification id, so calling CancelLocalNoti with the same
		// taskType removes this alert.
		UTNotifications.Manager.Instance.ScheduleNotification(time, title, desc, taskType);
	}

	public void CancelLocalNoti(int taskType)
	{
		UTNotifications.Manager.Instance.CancelNotification(taskType);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		FirebaseMessaging.MessageReceived -= OnMessageReceived;
		FirebaseMessaging.TokenReceived -= OnTokenReceived;
	}
}
