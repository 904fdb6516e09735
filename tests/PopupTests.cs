using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class PopupTests : TestBase
{
	/// <summary>
	/// Every request carries the token and WID that Login sets.
	/// </summary>
	private const string USER = "AccessToken=token-1 WID=1001 ";

	private readonly List<List<object>> decided = new List<List<object>>();

	private static T[] Rows<T>(Component panel)
	{
		return panel.gameObject.GetComponentsInChildren<T>();
	}

	private static ulong[] CoreIds(Component panel)
	{
		return Rows<UIInvenCore>(panel).Select(r => r.GetPCID()).ToArray();
	}

	private static void Ok()
	{
		Program.Box().OnBtnOk();
		// Two frames are stepped because the reply reaches listeners one frame after the request.
		Program.Frames(2);
	}

	private static Panel_CoreLinkInventory CoreLink(ulong target, ulong core)
	{
		Panel_CoreLinkInventory panel = Program.Open<Panel_CoreLinkInventory>("Panel_CoreLinkInventory");
		// Slot 0, with core as the unit now linked there, or 0 when there is none.
		panel.SetEquipPc(target, 0, core);
		Host.Step(0.1f);
		return panel;
	}

	private Panel_DisassembleInventory Disassemble(Panel_Workbench.ETAB_DISASSEMBLE tab, params ClientPcInfo[] picked)
	{
		Panel_DisassembleInventory panel = Program.Open<Panel_DisassembleInventory>("Panel_DisassembleInventory");
		panel.SetCallback(tab, picked.ToList(), new List<LO_ClientNetwork.ItemInfo>(), list => decided.Add(list));
		Host.Step(0.1f);
		return panel;
	}

	private static Panel_RecoveryInventory Recovery(int tableIndex)
	{
		Panel_RecoveryInventory panel = Program.Open<Panel_RecoveryInventory>("Panel_RecoveryInventory");
		Host.Step(0.1f);
		Rows<UIInvenRecovery>(panel).First(r => r.GetTableIndex() == tableIndex).OnClick();
		return panel;
	}

	[Fact]
	public void ButtonPair_KeepsItsTwoButtonsAsAsked()
	{
		ButtonChangeSupport pair = new ButtonChangeSupport { _enableBt = new GameObject(), _disableBt = new GameObject() };
		pair.ButtonChoice(false);
		Assert.Equal((false, true), (pair._enableBt.activeSelf, pair._disableBt.activeSelf));
		pair.ButtonEnable();
		Assert.Equal((true, false), (pair._enableBt.activeSelf, pair._disableBt.activeSelf));
		pair.AllDisable();
		Assert.Equal((false, false), (pair._enableBt.activeSelf, pair._disableBt.activeSelf));
		pair.ButtonDisable();
		Assert.Equal((false, true), (pair._enableBt.activeSelf, pair._disableBt.activeSelf));
	}

	[Fact]
	public void CoreLink_EquipsAPickedUnitAndClosesOnTheReply()
	{
		Panel_CoreLinkInventory panel = CoreLink(101, 0);
		// Unit 102 shares the Index of 101 and leads. Unit 101 is in the squad, 107 is a core unit
		// and 105 is linked elsewhere, so none of them is listed.
		Assert.Equal(new ulong[] { 102, 106, 104, 103 }, CoreIds(panel));
		Rows<UIInvenCore>(panel).Last().OnSelectPC();
		Assert.Equal(new[] { "Core Link", "Link this unit as the core? It passes on 25% of its stats.", "Link" }, BoxLabels());
		Program.Box().OnBtnOk();
		// The wait flag holds from the request until its reply.
		Assert.True(Panel_Base.IsWaitMessage);
		Host.Step(0.1f);
		Assert.Equal("C2W_SET_CORESLOT " + USER + "TargetPCID=101 TargetSlotNo=0 CorePCID=103", GameWebServer.Requests.Single());
		Assert.False(panel);
		Assert.False(Panel_Base.IsWaitMessage);
	}

	[Fact]
	public void CoreLink_PreselectsTheCurrentCore_WhoseUnlinkNeedsTheItemAndCloses()
	{
		// With no key, a message box refuses the unlink and nothing is sent.
		data.ItemConsumableList[0].StackCount = 0;
		Panel_CoreLinkInventory panel = CoreLink(106, 105);
		Assert.Equal("You have no Core Unlock Key.", BoxLabels()[1]);
		Program.Box().OnBtnOk();
		panel.OnBack();
		data.ItemConsumableList[0].StackCount = 2;
		panel = CoreLink(106, 105);
		// The owned count is the stack total of every Core Unlock Key item.
		Assert.Equal(new[] { "Unlink Core", "Unlinking a core uses one Core Unlock Key.", "Accept", "Core Unlock Key [FFFFFF]Owned: 2[-]" }, BoxLabels());
		Ok();
		Assert.Equal("C2W_UNSET_CORESLOT " + USER + "TargetPCID=106 TargetSlotNo=0 CorePCID=105", GameWebServer.Requests.Single());
		Assert.False(panel);
	}

	[Fact]
	public void CoreLink_SwapsByUnsettingThenSetting()
	{
		Panel_CoreLinkInventory panel = CoreLink(106, 105);
		// Cancelling the unlink prompt keeps the pop-up open for another pick.
		Program.Box().OnBtnCancel();
		Rows<UIInvenCore>(panel).First(r => r.GetPCID() == 102).OnSelectPC();
		Ok();
		// After the unset reply, the pop-up stays open and asks to link 102, so the set comes
		// second.
		Assert.True(panel);
		Assert.Equal("Core Link", BoxLabels()[0]);
		Ok();
		Assert.Equal(new[] { "C2W_UNSET_CORESLOT " + USER + "TargetPCID=106 TargetSlotNo=0 CorePCID=105", "C2W_SET_CORESLOT " + USER + "TargetPCID=106 TargetSlotNo=0 CorePCID=102" }, GameWebServer.Requests);
		Assert.False(panel);
	}

	[Fact]
	public void CoreLink_TakesACoreFromAnotherUnit_UnsetThereThenSetHere()
	{
		Panel_CoreLinkInventory panel = CoreLink(101, 0);
		// The toggle lists units linked elsewhere, such as 105 in 106. Taking one unsets it there
		// before setting it here.
		Rows<UIToggle>(panel).Single().value = true;
		Host.Step(0.1f);
		Rows<UIInvenCore>(panel).First(r => r.GetPCID() == 105).OnSelectPC();
		Ok();
		Ok();
		Assert.Equal(new[] { "C2W_UNSET_CORESLOT " + USER + "TargetPCID=106 TargetSlotNo=0 CorePCID=105", "C2W_SET_CORESLOT " + USER + "TargetPCID=101 TargetSlotNo=0 CorePCID=105" }, GameWebServer.Requests);
		Assert.False(panel);
	}

	[Fact]
	public void CoreLink_PinsTheSameKind_SameSortAgainReverses_ToggleShowsOtherLinks()
	{
		Panel_CoreLinkInventory panel = CoreLink(101, 0);
		panel.OnBtnSortRank();
		Host.Step(0.1f);
		// Rank is the opening sort, so pressing it reverses the opening order.
		Assert.Equal(new ulong[] { 103, 104, 106, 102 }, CoreIds(panel));
		Rows<UIToggle>(panel).Single().value = true;
		Rows<UIPopupList>(panel).Single().value = "Use";
		Host.Step(0.1f);
		Assert.Equal(new ulong[] { 102, 105, 106, 103, 104 }, CoreIds(panel));
		Rows<UIToggle>(panel).Single().value = false;
		// Turning the toggle off drops 105 at once, without a frame.
		Assert.Equal(new ulong[] { 102, 106, 103, 104 }, CoreIds(panel));
	}

	[Fact]
	public void ErrorReplies_LeaveThePopupsOpen()
	{
		Panel_CoreLinkInventory coreLink = CoreLink(101, 0);
		Rows<UIInvenCore>(coreLink).Last().OnSelectPC();
		// The error code is set before each request. An error reply leaves the pop-up open and
		// ends the wait.
		GameWebServer.NextErrorCode = 3;
		Ok();
		Panel_RecoveryInventory recovery = Recovery(3);
		GameWebServer.NextErrorCode = 3;
		Ok();
		Assert.Equal(2, GameWebServer.Requests.Count);
		Assert.True(coreLink && recovery);
		Assert.False(Panel_Base.IsWaitMessage);
	}

	[Fact]
	public void Disassemble_ListsFreeUnitsTogglesPicksAndHandsThemOn()
	{
		Panel_DisassembleInventory panel = Disassemble(Panel_Workbench.ETAB_DISASSEMBLE.PC);
		// Rows exist only for 104, 102 and 103. The squad unit, the core unit and the linked pair
		// 105 and 106 have none.
		Assert.Equal("5", Program.Labels(panel)[1]);
		UIInvenSquad[] rows = Rows<UIInvenSquad>(panel);
		Assert.Equal(new ulong[] { 104, 102, 103 }, rows.Select(r => r.GetPcInfo().PCId));
		rows[1].OnClick();
		rows[2].OnClick();
		// A second click unselects 103, so only 102 (level 1, rank 2) is passed on, with no
		// warning.
		rows[2].OnClick();
		panel.OnBtnDecision();
		Assert.Null(Program.Box());
		Assert.Equal(new object[] { data.GetMyPCClient(102) }, decided.Single());
		Assert.False(panel);
	}

	/// <summary>
	/// Level 2 or rank 3 is enough to warn for a unit, and enchant 2 or rank 4 for an item.
	/// </summary>
	[Theory]
	[InlineData(Panel_Workbench.ETAB_DISASSEMBLE.PC, 2, 2, "Valuable Units")]
	[InlineData(Panel_Workbench.ETAB_DISASSEMBLE.PC, 1, 3, "Valuable Units")]
	[InlineData(Panel_Workbench.ETAB_DISASSEMBLE.ITEM, 2, 2, "Valuable Items")]
	[InlineData(Panel_Workbench.ETAB_DISASSEMBLE.ITEM, 1, 4, "Valuable Items")]
	public void Disassemble_DecisionWarnsForValuablePicks_AndCallsBackOnce(Panel_Workbench.ETAB_DISASSEMBLE tab, int level, int rank, string title)
	{
		ClientPcInfo pc = data.GetMyPCClient(102);
		LO_ClientNetwork.ItemInfo item = data.ItemList[0];
		// Unit 102 and item 1 get the same values, so one data row serves both tabs.
		pc.Level = item.EnchantLevel = level;
		pc.Grade = item.Grade = rank;
		Panel_DisassembleInventory panel = Disassemble(tab);
		Rows<UIInvenSquad>(panel).Where(r => r.GetPcInfo() == pc).ToList().ForEach(r => r.OnClick());
		Rows<UIInvenItem>(panel).Where(r => r.GetItemInfo() == item).ToList().ForEach(r => r.OnClick());
		panel.OnBtnDecision();
		Assert.Equal(title, BoxLabels()[0]);
		Assert.Empty(decided);
		// OK on the warning hands nothing on, and the next decision passes the pick.
		Program.Box().OnBtnOk();
		panel.OnBtnDecision();
		Assert.Equal(new object[] { (tab == Panel_Workbench.ETAB_DISASSEMBLE.PC) ? pc : item }, decided.Single());
	}

	[Fact]
	public void Disassemble_BRankSelectAddsNoDuplicates_SameSortAgainReverses()
	{
		Panel_DisassembleInventory panel = Disassemble(Panel_Workbench.ETAB_DISASSEMBLE.PC, data.GetMyPCClient(102));
		// B rank adds 103 but not 102 a second time, and 104 is rank 3. Unit 103 is level 5, hence
		// the box.
		panel.OnBtnBRankSelect();
		panel.OnBtnDecision();
		Program.Box().OnBtnOk();
		Assert.Equal(new ulong[] { 102, 103 }, decided.Single().Select(o => ((ClientPcInfo)o).PCId));
		panel = Disassemble(Panel_Workbench.ETAB_DISASSEMBLE.PC);
		panel.OnBtnSortRank();
		Host.Step(0.1f);
		Assert.Equal(new ulong[] { 102, 103, 104 }, Rows<UIInvenSquad>(panel).Select(r => r.GetPcInfo().PCId));
	}

	[Fact]
	public void Recovery_ShowsTheCostAndSendsTheRepair()
	{
		// In a comma-decimal culture, "0.2" must still read as 20% and the costs must still print
		// as whole numbers.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Panel_RecoveryInventory panel = Recovery(3);
		Assert.Equal("2", Program.Labels(panel)[1]);
		// For unit 104 at 0 of 40 HP, metal is 3 x 40 x 1.5 x 0.8 = 144, power 96 and nutrient 48.
		// Time is 30 x 40 x 2 = 2400 s, which research leaves alone.
		Assert.Equal(new[] { "Repair Medic", "Repair this unit with the resources below?", "OK", "Time [FFFFFF]00:40:00[-]", "Nutrient [FFFFFF]48[-] Research -20%", "Power [FFFFFF]96[-] Research -20%", "Metal [FFFFFF]144[-] Research -20%" }, BoxLabels());
		Ok();
		// The request asks for the whole 40 missing HP.
		Assert.Equal("C2W_PCRESTORE_ADD " + USER + "PCID=104 SlotNo=0 HP=40", GameWebServer.Requests.Single());
		Assert.False(panel);
	}

	[Fact]
	public void Recovery_CostWithoutResearch_DeadRateOnlyAtZeroHP_AndTheShortage()
	{
		data.ResearchList[0].IsComplete = false;
		data.Power = 100;
		Panel_RecoveryInventory panel = Recovery(3);
		// Without research the costs are 180, 120 and 60. Power 100 is short of 120, so it turns
		// red.
		Assert.Equal(new[] { "Time [FFFFFF]00:40:00[-]", "Nutrient [FFFFFF]60[-]", "Power [FF0000]120[-]", "Metal [FFFFFF]180[-]" }, BoxLabels().Skip(3));
		Program.Box().OnBtnCancel();
		Rows<UIInvenRecovery>(panel).First(r => r.GetTableIndex() == 2).OnClick();
		// Unit 103 misses 40 of 100 HP but is alive, so no dead rate applies: 120, 80, 40 and 1200
		// s.
		Assert.Equal(new[] { "Time [FFFFFF]00:20:00[-]", "Nutrient [FFFFFF]40[-]", "Power [FFFFFF]80[-]", "Metal [FFFFFF]120[-]" }, BoxLabels().Skip(3));
		Program.Box().OnBtnCancel();
		data.Metal = 100;
		Rows<UIInvenRecovery>(panel).First(r => r.GetTableIndex() == 3).OnClick();
		Ok();
		// The shortage is checked at OK, before any request goes out.
		Assert.Equal(new[] { "Not Enough Resources", "Short of: Metal, Power", "OK" }, BoxLabels());
		Assert.Empty(GameWebServer.Requests);
	}

	[Fact]
	public void Recovery_SortsByRankOrUseFromThePopupList_SameSortAgainReverses()
	{
		Panel_RecoveryInventory panel = Recovery(3);
		Program.Box().OnBtnCancel();
		Rows<UIPopupList>(panel).Single().value = "Rank";
		Host.Step(0.1f);
		// Rank puts 3 before 2, Use puts 2 first, and Use again reverses that.
		Assert.Equal(new[] { 3, 2 }, Rows<UIInvenRecovery>(panel).Select(r => r.GetTableIndex()));
		Rows<UIPopupList>(panel).Single().value = "Use";
		Host.Step(0.1f);
		Assert.Equal(new[] { 2, 3 }, Rows<UIInvenRecovery>(panel).Select(r => r.GetTableIndex()));
		panel.OnBtnSortUse();
		Host.Step(0.1f);
		Assert.Equal(new[] { 3, 2 }, Rows<UIInvenRecovery>(panel).Select(r => r.GetTableIndex()));
	}
}
