// The start. The engine is not here, so this plays its part through the Host stand-in: it makes the
// managers, fills DataManager as a login would, opens each pop-up as its opener would, advances
// frames, and walks one path of each job as a player would, printing what the player sees and hears.
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Messaging;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Login runs first because every later scenario reads units, items, tables or resources from
	/// the DataManager it fills.
	/// </summary>
	public static void Main()
	{
		Login();
		Buttons();
		Sound();
		Purchases();
		Notifications();
		CoreLink();
		Disassemble();
		Recovery();
	}

	// Units 101 to 106: 101 leads the squad, 103 and 104 are damaged (104 at 0 HP), 105 is the core
	// linked into 106, and 107 is a core unit.
	public static DataManager Login()
	{
		// Instance finds or creates the one DataManager component, so each later
		// SingleTon<DataManager>.Instance call sees these same fields.
		DataManager data = SingleTon<DataManager>.Instance;
		data.AccessToken = "token-1";
		data.WID = 1001;
		data.Metal = 500;
		data.Power = 300;
		data.Nutrient = 400;
		// Table rows 1 to 4 give each unit's Index a name key, which ClientPcInfo.PCTable looks up
		// by Index.
		for (int i = 1; i <= 4; i++)
		{
			data.TablePC.Add(new Table_PC { Index = i, NameKey = "PC_" + i });
		}
		data.PcList.Add(new ClientPcInfo { PCId = 101, Index = 1, Level = 10, Grade = 3, HP = 100, MaxHP = 100, IsSquad = true });
		data.PcList.Add(new ClientPcInfo { PCId = 102, Index = 1, Level = 1, Grade = 2, HP = 100, MaxHP = 100 });
		data.PcList.Add(new ClientPcInfo { PCId = 103, Index = 2, Level = 5, Grade = 2, HP = 60, MaxHP = 100 });
		data.PcList.Add(new ClientPcInfo { PCId = 104, Index = 3, Level = 3, Grade = 3, HP = 0, MaxHP = 40 });
		data.PcList.Add(new ClientPcInfo { PCId = 105, Index = 4, Level = 7, Grade = 4, HP = 100, MaxHP = 100 });
		data.PcList.Add(new ClientPcInfo { PCId = 106, Index = 2, Level = 8, Grade = 3, HP = 100, MaxHP = 100 });
		data.PcList.Add(new ClientPcInfo { PCId = 107, Index = 4, Level = 1, Grade = 2, HP = 100, MaxHP = 100, IsCore = true });
		// The link is recorded from both sides: CorePcList says 105 is the core in slot 0 of 106,
		// and 106's slot 0 holds an item whose ItemSN is 105.
		data.CorePcList.Add(new CorePcInfo { CorePCID = 105, TargetPCID = 106, TargetCoreSlotNo = 0 });
		// This runs after 106 was added to PcList; otherwise GetMyPCClient returns null and the
		// Add call throws.
		data.GetMyPCClient(106).PCEquipSlotList.Add(new LO_ClientNetwork.PCEquipSlotInfo { SlotNo = 0, EquippedItemInfo = new LO_ClientNetwork.ItemInfo { ItemSN = 105 } });
		data.ItemList.Add(new LO_ClientNetwork.ItemInfo { ItemSN = 1, ItemIndex = 11, Grade = 2 });
		data.ItemList.Add(new LO_ClientNetwork.ItemInfo { ItemSN = 2, ItemIndex = 12, Grade = 4, EnchantLevel = 1 });
		// Item 3 is IsAction, so GetAllItemWithOutAction returns only items 1 and 2.
		data.ItemList.Add(new LO_ClientNetwork.ItemInfo { ItemSN = 3, ItemIndex = 13, Grade = 3, IsAction = true });
		data.TableItemConsumable.Add(new Table_ItemConsumable { Index = 90, SubType = ITEM_SUB_TYPE.UNLOCK_CORE, NameKey = "ITEM_UNLOCK_CORE" });
		// Item 9 points at table row 90 by ItemIndex, so GetItemConsumableStackCount(UNLOCK_CORE)
		// sums to 2 and Common.IsCheckUseItem passes.
		data.ItemConsumableList.Add(new LO_ClientNetwork.ItemInfo { ItemSN = 9, ItemIndex = 90, StackCount = 2 });
		// RoleType and ActorClassType stay at their defaults, ATTACKER and LIGHT, so
		// GetTablePCRestore matches this row only for that pair.
		data.TablePCRestore.Add(new Table_PCRestore { MetalCost = 3, PowerCost = 2, NutrientCost = 1, TimeCost = 30 });
		data.TableGlobalValue.Add(new Table_GlobalValue { Type = GLOBAL_VALUE_TYPE.PC_RESTORE_DEAD_COSTRATE, Value = 1.5f });
		data.TableGlobalValue.Add(new Table_GlobalValue { Type = GLOBAL_VALUE_TYPE.PC_RESTORE_DEAD_TIMERATE, Value = 2f });
		// IsComplete is set, so GetResourceSearchInfo(REPAIRCOST_DOWN) finds this row; an
		// unfinished one would give null.
		data.ResearchList.Add(new LO_ClientNetwork.ResearchInfo { Result = RESEARCH_RESULT.REPAIRCOST_DOWN, EffectValue = "0.2", IsComplete = true });
		data.TableShop.Add(new Table_Shop { Key = 1, Category = SHOP_CATEGORY.CASH, BillingID = "gem_100" });
		data.TableShop.Add(new Table_Shop { Key = 2, Category = SHOP_CATEGORY.CASH, BillingID = "gem_500" });
		// Key 3 has no description row, so GetTableShopDesc(3) returns null.
		data.TableShop.Add(new Table_Shop { Key = 3, Category = SHOP_CATEGORY.RESOURCE, BillingID = "metal_pack" });
		data.TableShopDesc.Add(new Table_ShopDesc { Key = 1, Price = "0.99", Currency = "USD" });
		data.TableShopDesc.Add(new Table_ShopDesc { Key = 2, Price = "4.99", Currency = "USD" });
		return data;
	}

	/// <summary>
	/// With the default step, Frames(10) passes 1 second; scenarios call Frames(1) after a request
	/// because LO_ClientNetwork.CoResponse yields one frame before triggering listeners.
	/// </summary>
	public static void Frames(int count, float seconds = 0.1f)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Step(seconds);
		}
	}

	public static T Open<T>(string prefab) where T : Panel_Base
	{
		// Reuses the first object tagged UIRoot or makes one, so all pop-ups opened here share one
		// parent.
		GameObject uiRoot = GameObject.FindGameObjectsWithTag("UIRoot").FirstOrDefault() ?? new GameObject("UIRoot") { tag = "UIRoot" };
		// Loads from Resources UI/ through ResourceManager; GetComponent returns null when the
		// prefab has no T.
		return NGUITools.AddChild(uiRoot, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct(prefab)).GetComponent<T>();
	}

	public static string[] Labels(Component c)
	{
		// Collects label texts under c, including c itself, in hierarchy order; inactive children
		// are skipped by the default GetComponentsInChildren, and empty texts are dropped.
		return c.gameObject.GetComponentsInChildren<UILabel>().Select((UILabel l) => l.text).Where((string t) => t.Length > 0).ToArray();
	}

	public static Panel_MessageBox Box()
	{
		// Returns null when no box is open.
		return UnityEngine.Object.FindObjectOfType<Panel_MessageBox>();
	}

	private static void Print(string title, IEnumerable<string> lines)
	{
		Console.WriteLine(title);
		foreach (string line in lines)
		{
			Console.WriteLine("  " + line);
		}
	}

	private static void PrintBox()
	{
		Print("Message box:", Labels(Box()));
	}

	private static void PrintRequest()
	{
		// Shows only the newest request; Last throws if none was sent.
		Console.WriteLine("Server got: " + GameWebServer.Requests.Last());
	}

	private static void Buttons()
	{
		// Both objects start active, so the first printout shows the effect of ButtonEnable alone.
		ButtonChangeSupport buttons = new ButtonChangeSupport { _enableBt = new GameObject("On"), _disableBt = new GameObject("Off") };
		Action show = () => Console.WriteLine("  On {0}, Off {1}", buttons._enableBt.activeSelf, buttons._disableBt.activeSelf);
		Console.WriteLine("Button pair: enable, disable, both off, choice(true)");
		buttons.ButtonEnable();
		show();
		buttons.ButtonDisable();
		show();
		buttons.AllDisable();
		show();
		buttons.ButtonChoice(true);
		show();
	}

	private static void Sound()
	{
		GameSoundManager sound = GameSoundManager.Instance;
		GameOption.BgmVolume = 0.5f;
		Console.WriteLine("Sound: lobby music, then battle music, a click, an effect and a connect voice");
		sound.PlayMusic(GameSoundManager.GameMusic.bgm_lobby);
		Frames(10);
		sound.PlayMusic(GameSoundManager.GameMusic.bgm_battle);
		GameSoundManager.PlayButtonSound();
		sound.PlaySFX(GameSoundManager.GameSound.snd_click, 1.2f);
		sound.PlayVoice("12", GlobalDefines.VOICETYPE.CONNECT);
		// Frames(3) at 0.1 s is 0.3 s, so the four samples fall at 0, 0.3, 0.6 and 0.9 s.
		for (int i = 0; i < 4; i++)
		{
			string[] tags = { "MusicEffect", "SoundEffect", "SoundEffectVoice" };
			Print(string.Format("  after {0:0.0}s, connect voice {1}:", i * 0.3f, sound.IsConnectVoice), tags.SelectMany(GameObject.FindGameObjectsWithTag).Select((GameObject go) => go.GetComponent<AudioSource>()).Select((AudioSource a) => string.Format("{0} {1} volume {2:0.00} pitch {3:0.0}", a.gameObject.tag, a.clip.name, a.volume, a.pitch)));
			Frames(3);
		}
		// AudioSelfDestory counts unscaled time times pitch, so an effect at pitch 1.2 is gone
		// after its clip length divided by 1.2.
		Frames(10);
		Console.WriteLine("  connect voice after its length: " + sound.IsConnectVoice);
	}

	private static void Purchases()
	{
		IAPManager iap = SingleTon<IAPManager>.Instance;
		Console.WriteLine("Purchases: products registered: " + string.Join(", ", AndroidInAppPurchaseManager.Client.Products));
		iap.callbackOnProductConsumed = (BillingResult r) => Console.WriteLine("  bought " + r.Purchase.SKU);
		iap.callbackOnPurchasedFail = () => Console.WriteLine("  purchase failed (the store stand-in answers unpaid)");
		// gem_100 is the BillingID of shop key 1, whose description row gives 0.99 USD.
		iap.Purchase("gem_100", "payload");
	}

	private static void Notifications()
	{
		GameOption.NoticeAlram = true;
		NotificationManager notification = SingleTon<NotificationManager>.Instance;
		Frames(1);
		Console.WriteLine("Push topics: " + string.Join(", ", FirebaseMessaging.Topics));
		FirebaseMessaging.Receive("device-token");
		FirebaseMessaging.Receive(new FirebaseMessage { From = "/topics/test", Notification = new FirebaseNotification { Title = "Event" } });
		// 3600 seconds is one hour, which Common.ConvertSecToTimeString shows as 01:00:00.
		notification.SetLocalNoti(1, 3600, "Repair", "A unit is repaired.");
		Print("Local notifications:", UTNotifications.Manager.Instance.Scheduled.Select(kv => string.Format("{0}: in {1}s {2} - {3}", kv.Key, kv.Value.seconds, kv.Value.title, kv.Value.text)));
	}

	private static void CoreLink()
	{
		Panel_CoreLinkInventory panel = Open<Panel_CoreLinkInventory>("Panel_CoreLinkInventory");
		// Unit 101 has Index 1, so in UIInvenCore.SetSquadInfo a listed row for 102, also Index 1,
		// shows 100% and rows of other indexes show 25%.
		panel.SetEquipPc(101, 0, 0);
		Frames(1);
		Print("Core link for unit 101, slot 0:", Labels(panel));
		// First throws if no row for unit 103 is listed.
		panel.gameObject.GetComponentsInChildren<UIInvenCore>().First((UIInvenCore r) => r.GetPCID() == 103).OnSelectPC();
		PrintBox();
		// OnBtnOk closes the box first and then runs the callback the panel gave it.
		Box().OnBtnOk();
		PrintRequest();
		Frames(1);
		// Casting to bool uses Unity's object check, which is false once the panel is destroyed.
		Console.WriteLine("  pop-up open after the reply: " + (bool)panel);
	}

	private static void Disassemble()
	{
		Panel_DisassembleInventory panel = Open<Panel_DisassembleInventory>("Panel_DisassembleInventory");
		// The callback casts each entry to ClientPcInfo, which holds for the PC tab only.
		panel.SetCallback(Panel_Workbench.ETAB_DISASSEMBLE.PC, new List<ClientPcInfo>(), new List<LO_ClientNetwork.ItemInfo>(), (List<object> list) => Console.WriteLine("  workbench got units " + string.Join(", ", list.Select((object o) => ((ClientPcInfo)o).PCId))));
		Frames(1);
		Print("Disassemble (units):", Labels(panel));
		UIInvenSquad[] rows = panel.gameObject.GetComponentsInChildren<UIInvenSquad>();
		// Rows come in hierarchy order, so these are the first two listed.
		rows[0].OnClick();
		rows[1].OnClick();
		panel.OnBtnDecision();
		PrintBox();
		Box().OnBtnOk();
		Console.WriteLine("  pop-up open: " + (bool)panel);
	}

	private static void Recovery()
	{
		Panel_RecoveryInventory panel = Open<Panel_RecoveryInventory>("Panel_RecoveryInventory");
		Frames(1);
		Print("Recovery:", Labels(panel));
		// From the login data GetPCNeedRecovery gives 103 (60 of 100 HP) and 104 (0 of 40); 104 is
		// the one whose table index is 3.
		panel.gameObject.GetComponentsInChildren<UIInvenRecovery>().First((UIInvenRecovery r) => r.GetTableIndex() == 3).OnClick();
		PrintBox();
		Box().OnBtnOk();
		PrintRequest();
		Frames(1);
		Console.WriteLine("  pop-up open after the reply: " + (bool)panel);
	}
}
