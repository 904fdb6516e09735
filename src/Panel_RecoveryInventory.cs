/*
 * A panel that lists units needing recovery and lets the player pay resources to restore one into
 * a target slot. Start builds one UIInvenRecovery row per unit from DataManager, and clicking a
 * row runs IsResourceRecovery, which prices the restore and opens an OK/Cancel box. Confirming
 * sends a restore request, and HandlePakcetUnitRestoreAdd closes the panel once the reply reports
 * success. The sort buttons and filter popup share _invertSort, which flips the order when the
 * same sort is picked twice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Panel_RecoveryInventory : Panel_Base
{
	[SerializeField]
	private UILabel _lblNeedRecoveryCount = null;

	[SerializeField]
	private UITexture _texBG;

	[SerializeField]
	private UITable _tableNeedList = null;

	[SerializeField]
	private UIPopupList _filterPopupList = null;

	[SerializeField]
	private UIPanel _panel;

	[SerializeField]
	private UIToggle _toggleCheck;

	private List<UIInvenRecovery> _listInven = new List<UIInvenRecovery>();

	private UIInvenRecovery _SelectSquadPC;

	private ClientPcInfo clientPcInfo;

	/// <summary>
	/// Sent with the restore request. It stays 0 unless SetTargetSlotNumber is called before the
	/// player confirms.
	/// </summary>
	private byte _targetSlot;

	/// <summary>
	/// Holds 1 or -1. The comparers return it, or its negation, so one sign change reverses the
	/// whole order.
	/// </summary>
	private int _invertSort = 1;

	public override void Start()
	{
		base.Start();
		Show();
		AddResources();
		KeyListener.GetClass().AddPopupObj(gameObject);
		_texBG.mainTexture = SingleTon<ResourceManager>.Instance.LoadTexture("UI_Squad_Main_Common_Frame_BG");
		EventDelegate.Add(_filterPopupList.onChange, OnBtnPopupList);
		// The listener is registered before any row exists, so a reply can never arrive unheard.
		// OnDestroy removes it.
		EventManager.StartListening(this, EventManager.EVENT_PACKET.EVENT_PACKET_PCRESTORE_ADD, HandlePakcetUnitRestoreAdd);
		List<ClientPcInfo> listNeedRecovery = SingleTon<DataManager>.Instance.GetPCNeedRecovery();
		foreach (ClientPcInfo pc in listNeedRecovery)
		{
			UIInvenRecovery inven = NGUITools.AddChild(_tableNeedList.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIInvenRecovery")).GetComponent<UIInvenRecovery>();
			// The delegate captures this loop's pc, so each row opens the box for its own unit.
			inven.SetSquadInfo(pc, delegate
			{
				IsResourceRecovery(pc);
			});
		}
		_lblNeedRecoveryCount.text = listNeedRecovery.Count.ToString();
	}

	public void SetTargetSlotNumber(byte slotNumber)
	{
		_targetSlot = slotNumber;
	}

	private void HandlePakcetUnitRestoreAdd(LO_ClientNetwork.WebResponseState obj)
	{
		LO_ClientNetwork.W2C_PCRESTORE_ADD packet = obj as LO_ClientNetwork.W2C_PCRESTORE_ADD;
		// The wait message is hidden on every reply. The panel closes only when ErrorCode is 0, so
		// on failure the player stays here.
		ShowWaitMessage(false);
		if (packet.result.ErrorCode == 0)
		{
			OnBack();
		}
	}

	public void IsResourceRecovery(ClientPcInfo pc)
	{
		Table_PC pcTable = pc.PCTable;
		Table_PCRestore tablePCRestore = SingleTon<DataManager>.Instance.GetTablePCRestore((ROLE_TYPE)pcTable.RoleType, (ACTOR_CLASS)pcTable.ActorClassType);
		// Costs scale with missing HP, and a dead unit (HP 0) also pays the dead-cost rate.
		// Example: MaxHP 100, HP 0, MetalCost 1.5 and rate 2 give floor(100 * 1.5 * 2) = 300. With
		// HP 40 the cost is floor(60 * 1.5) = 90.
		int lostHP = pc.MaxHP - pc.HP;
		double deadCostRate = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PC_RESTORE_DEAD_COSTRATE).Value;
		int metalNeed = (int)Math.Floor((double)lostHP * tablePCRestore.MetalCost * ((pc.HP == 0) ? deadCostRate : 1.0));
		int powerNeed = (int)Math.Floor((double)lostHP * tablePCRestore.PowerCost * ((pc.HP == 0) ? deadCostRate : 1.0));
		int nutrientNeed = (int)Math.Floor((double)lostHP * tablePCRestore.NutrientCost * ((pc.HP == 0) ? deadCostRate : 1.0));
		GameObject goMessageBox = ShowMessageBox(Localization.Format("276", Common.GetPCName(pc)), Localization.Get("275"), string.Empty, GlobalDefines.MessageType.OkCancelBox, delegate
		{
			if (metalNeed <= SingleTon<DataManager>.Instance.Metal && powerNeed <= SingleTon<DataManager>.Instance.Power && nutrientNeed <= SingleTon<DataManager>.Instance.Nutrient)
			{
				ShowWaitMessage(true);
				LO_ClientNetwork.C2WPacket.Send_C2W_PCRESTORE_ADD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, pc.PCId, _targetSlot, pc.MaxHP);
			}
			else
			{
				// When any resource falls short, no request is sent and the shortfall goes to
				// Common.IsCheckNeedResource.
				Common.IsCheckNeedResource(this, metalNeed, nutrientNeed, powerNeed);
			}
		});
		// The time cost follows the same rule as the resources: lost HP times TimeCost, times the
		// dead-time rate when HP is 0.
		double deadTimeRate = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PC_RESTORE_DEAD_TIMERATE).Value;
		Panel_MessageBox messageBox = goMessageBox.GetComponent<Panel_MessageBox>();
		messageBox.AddNeedItem(GlobalDefines.Const.TIME_RESOURCE_NAME, Common.ConvertSecToTimeString((int)Math.Floor((double)lostHP * tablePCRestore.TimeCost * ((pc.HP == 0) ? deadTimeRate : 1.0))), (SingleTon<DataManager>.Instance.Nutrient >= nutrientNeed) ? Common.COLOR_NORMAL : Common.COLOR_RED);
		string hasitemEffect = string.Empty;
		LO_ClientNetwork.ResearchInfo resourceSearchInfo = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.REPAIRCOST_DOWN);
		// With no REPAIRCOST_DOWN research the costs stay as computed and the rows get an empty
		// effect text.
		if (resourceSearchInfo != null)
		{
			// EffectValue is read as a fraction with a dot, whatever the device's locale. Example:
			// "0.2" takes 20% off each cost, so 180 becomes 180 - 36 = 144, and the row shows 20
			// followed by "%".
			float discountRate = float.Parse(resourceSearchInfo.EffectValue, CultureInfo.InvariantCulture);
			// Each discount is truncated to an int before it is subtracted, so the discounted cost
			// is rounded up.
			nutrientNeed -= (int)(nutrientNeed * discountRate);
			powerNeed -= (int)(powerNeed * discountRate);
			metalNeed -= (int)(metalNeed * discountRate);
			hasitemEffect = Localization.Format("506", discountRate * 100f) + "%";
		}
		messageBox.AddNeedItem(GlobalDefines.Const.NUTRIENT_RESOURCE_NAME, nutrientNeed.ToString(), (SingleTon<DataManager>.Instance.Nutrient >= nutrientNeed) ? Common.COLOR_NORMAL : Common.COLOR_RED, true, hasitemEffect);
		messageBox.AddNeedItem(GlobalDefines.Const.POWER_RESOURCE_NAME, powerNeed.ToString(), (SingleTon<DataManager>.Instance.Power >= powerNeed) ? Common.COLOR_NORMAL : Common.COLOR_RED, true, hasitemEffect);
		messageBox.AddNeedItem(GlobalDefines.Const.METAL_RESOURCE_NAME, metalNeed.ToString(), (SingleTon<DataManager>.Instance.Metal >= metalNeed) ? Common.COLOR_NORMAL : Common.COLOR_RED, true, hasitemEffect);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventManager.StopListening(this);
	}

	public void OnBtnSortRank()
	{
		Sroting(SortRank);
	}

	public void OnBtnSortUse()
	{
		Sroting(SortUse);
	}

	private void Sroting(Comparison<Transform> sortFunc)
	{
		// Delegates compare equal when they wrap the same method on the same target. Choosing the
		// current sort again therefore flips the direction, and choosing the other sort resets it
		// to 1.
		if (_tableNeedList.onCustomSort == sortFunc)
		{
			_invertSort = -_invertSort;
		}
		else
		{
			_invertSort = 1;
		}
		_tableNeedList.onCustomSort = sortFunc;
		// This asks the UITable to lay its children out again with the new comparer.
		_tableNeedList.repositionNow = true;
	}

	public int SortRank(Transform a, Transform b)
	{
		UIInvenRecovery component = a.GetComponent<UIInvenRecovery>();
		UIInvenRecovery component2 = b.GetComponent<UIInvenRecovery>();
		// A row whose table index matches clientPcInfo sorts to the front. Otherwise the higher
		// rank comes first, then the higher level, while _invertSort is 1.
		if (clientPcInfo != null && component.GetTableIndex() == clientPcInfo.Index && component2.GetTableIndex() == clientPcInfo.Index)
		{
			return 0;
		}
		if (clientPcInfo != null && component.GetTableIndex() == clientPcInfo.Index)
		{
			return -_invertSort;
		}
		if (clientPcInfo != null && component2.GetTableIndex() == clientPcInfo.Index)
		{
			return _invertSort;
		}
		if (component.GetRank() > component2.GetRank())
		{
			return -_invertSort;
		}
		if (component.GetRank() < component2.GetRank())
		{
			return _invertSort;
		}
		if (component.GetLevel() > component2.GetLevel())
		{
			return -_invertSort;
		}
		if (component.GetLevel() < component2.GetLevel())
		{
			return _invertSort;
		}
		return 0;
	}

	public int SortUse(Transform a, Transform b)
	{
		UIInvenRecovery component = a.GetComponent<UIInvenRecovery>();
		UIInvenRecovery component2 = b.GetComponent<UIInvenRecovery>();
		if (clientPcInfo != null && component.GetTableIndex() == clientPcInfo.Index && component2.GetTableIndex() == clientPcInfo.Index)
		{
			return 0;
		}
		if (clientPcInfo != null && component.GetTableIndex() == clientPcInfo.Index)
		{
			return -_invertSort;
		}
		if (clientPcInfo != null && component2.GetTableIndex() == clientPcInfo.Index)
		{
			return _invertSort;
		}
		// Same as SortRank, but level is compared before rank.
		if (component.GetLevel() > component2.GetLevel())
		{
			return -_invertSort;
		}
		if (component.GetLevel() < component2.GetLevel())
		{
			return _invertSort;
		}
		if (component.GetRank() > component2.GetRank())
		{
			return -_invertSort;
		}
		if (component.GetRank() < component2.GetRank())
		{
			return _invertSort;
		}
		return 0;
	}

	public void OnBtnPopupList()
	{
		// Only list positions 1 and 2 pick a sort. Position 0 and values not in the list change
		// nothing.
		switch (_filterPopupList.items.IndexOf(_filterPopupList.value))
		{
		case 1:
			OnBtnSortRank();
			break;
		case 2:
			OnBtnSortUse();
			break;
		}
	}

	/// <summary>
	/// Compares rows directly instead of by Transform, on rank alone, with higher rank first while
	/// _invertSort is 1.
	/// </summary>
	public int SortLevelInvenSquad(UIInvenRecovery A, UIInvenRecovery B)
	{
		if (A.GetRank() > B.GetRank())
		{
			return -_invertSort;
		}
		if (A.GetRank() < B.GetRank())
		{
			return _invertSort;
		}
		return 0;
	}
}
