/*
 * Shows a picker for choosing which unit becomes the core linked into one slot of a target unit,
 * and sends the set and unset core-slot requests for it. SetEquipPc has to run first: it stores
 * the target unit, slot and current core, installs the table's sort and reposition callbacks, and
 * builds one row per candidate. Clicking a row goes through ItemSelect, which picks a set, an
 * unset, or an unset followed by a set. For a swap, coChangeEquip polls the resUnquip flag, which
 * the unset-response handler raises. A successful response closes the popup unless a swap is still
 * pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Any swap state lives in the resUnquip and changeEquip flags and is shared by ItemSelect,
/// OnBtnUnSetCore, the coroutine and the packet handlers.
/// </summary>
public class Panel_CoreLinkInventory : Panel_Base
{
	[SerializeField]
	private UILabel _lblCoreCount;

	[SerializeField]
	private UITexture _texBG;

	[SerializeField]
	private UITable _tableCoreList;

	[SerializeField]
	private GameObject _goBtnCoreUnEquip;

	[SerializeField]
	private UIButton _btnUnEquip;

	[SerializeField]
	private UIPopupList _filterPopupList;

	/// <summary>
	/// Holds every row SetEquipPc built, hidden ones included, so the view toggle and onReposition
	/// can reach rows that are not shown.
	/// </summary>
	private List<UIInvenCore> _listInven = new List<UIInvenCore>();

	[SerializeField]
	private UIPanel _panel;

	private ulong TargetPCID;

	private byte TargetSlotNo;

	private ulong CorePCID;

	private UIInvenCore _SelectSquadPC;

	private ClientPcInfo clientPcInfo;

	/// <summary>
	/// Sort direction used by SortRank and SortUse: 1 for the default order, -1 for reversed.
	/// </summary>
	private int _invertSort = 1;

	/// <summary>
	/// Raised by a successful unset response and cleared by coChangeEquip once it has moved on to
	/// the set step.
	/// </summary>
	private bool resUnquip;

	/// <summary>
	/// True while an unset-then-set swap is in progress, so the unset handler leaves the popup open
	/// for the following set.
	/// </summary>
	private bool changeEquip;

	public override void Start()
	{
		base.Start();
		Show();
		AddResources();
		KeyListener.GetClass().AddPopupObj(gameObject);
		_texBG.mainTexture = SingleTon<ResourceManager>.Instance.LoadTexture("UI_Squad_Main_Common_Frame_BG");
		EventDelegate.Add(_filterPopupList.onChange, OnBtnPopupList);
		EventManager.StartListening(this, EventManager.EVENT_PACKET.EVENT_PACKET_SET_CORESLOT, HandlePakcetSetCoreSlot);
		EventManager.StartListening(this, EventManager.EVENT_PACKET.EVENT_PACKET_UNSET_CORESLOT, HandlePakcetUnSetCoreSlot);
	}

	/// <summary>
	/// The previous row's selection is toggled off before the new one is toggled on, so only one
	/// row stays highlighted. If the picked unit is not a core anywhere, it is set straight away
	/// when the slot is empty. Otherwise the slot's current core is unset first. If the picked unit
	/// is already a core, it is only unset when it is one of this target's equipped items.
	/// Otherwise it is unset and then set here through coChangeEquip.
	/// </summary>
	private void ItemSelect(UIInvenCore uiItem)
	{
		if (_SelectSquadPC != null)
		{
			_SelectSquadPC.ToggleSelect();
		}
		_btnUnEquip.gameObject.SetActive(false);
		_SelectSquadPC = uiItem;
		_SelectSquadPC.ToggleSelect();
		ulong pcId = _SelectSquadPC.GetPCID();
		CorePcInfo corePc = SingleTon<DataManager>.Instance.GetCorePc(pcId);
		if (corePc == null)
		{
			if (CorePCID == 0)
			{
				OnBtnSetCore();
			}
			else
			{
				OnBtnUnSetCore();
			}
			return;
		}
		List<LO_ClientNetwork.PCEquipSlotInfo> equipSlotList = clientPcInfo.PCEquipSlotList;
		if (equipSlotList != null)
		{
			if (equipSlotList.Find(p => p.EquippedItemInfo.ItemSN == pcId) != null)
			{
				OnBtnUnSetCore();
				return;
			}
			OnBtnUnSetCore();
			StartCoroutine(coChangeEquip());
		}
	}

	/// <summary>
	/// Polls once per frame until the unset response arrives, then opens the set confirmation. Both
	/// flags are cleared afterwards so a later swap starts from scratch.
	/// </summary>
	private IEnumerator coChangeEquip()
	{
		changeEquip = true;
		while (!resUnquip)
		{
			yield return null;
		}
		OnBtnSetCore();
		changeEquip = false;
		resUnquip = false;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventManager.StopListening(this);
	}

	/// <summary>
	/// The cast is a plain as-cast, and only error code 0 counts as success.
	/// </summary>
	private void HandlePakcetUnSetCoreSlot(LO_ClientNetwork.WebResponseState obj)
	{
		LO_ClientNetwork.W2C_UNSET_CORESLOT packet = obj as LO_ClientNetwork.W2C_UNSET_CORESLOT;
		ShowWaitMessage(false);
		if (packet.result.ErrorCode == 0)
		{
			resUnquip = true;
			if (!changeEquip)
			{
				KeyListener.GetClass().DeletePopupObj();
			}
		}
	}

	private void HandlePakcetSetCoreSlot(LO_ClientNetwork.WebResponseState obj)
	{
		LO_ClientNetwork.W2C_SET_CORESLOT packet = obj as LO_ClientNetwork.W2C_SET_CORESLOT;
		ShowWaitMessage(false);
		if (packet.result.ErrorCode == 0)
		{
			KeyListener.GetClass().DeletePopupObj();
		}
	}

	private void MemeberCheck()
	{
	}

	/// <summary>
	/// The confirmation shows CoreValue as a percentage; for example, a CoreValue of 0.25 is
	/// formatted as 25. The request goes out only after the player accepts, and it uses the target
	/// and slot stored by SetEquipPc.
	/// </summary>
	public void OnBtnSetCore()
	{
		if (_SelectSquadPC != null)
		{
			ShowMessageBox(Localization.Get("195"), Localization.Format("335", _SelectSquadPC.CoreValue * 100f), Localization.Get("200"), GlobalDefines.MessageType.AcceptCancel, delegate
			{
				ShowWaitMessage(true);
				LO_ClientNetwork.C2WPacket.Send_C2W_SET_CORESLOT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, TargetPCID, TargetSlotNo, _SelectSquadPC.GetPCID());
			}, null);
		}
	}

	/// <summary>
	/// The target unit is left out of its own candidate list. Rows for which IsOtherLink is true
	/// are built but hidden, ready to be shown by the view toggle. clientPcInfo must be assigned
	/// here before any sort runs, because both comparators read its Index.
	/// </summary>
	public void SetEquipPc(ulong TargetPCID, byte TargetSlotNo, ulong CorePCID)
	{
		this.TargetSlotNo = TargetSlotNo;
		this.TargetPCID = TargetPCID;
		this.CorePCID = CorePCID;
		_tableCoreList.sorting = UITable.Sorting.Custom;
		_tableCoreList.onCustomSort = SortRank;
		_tableCoreList.onReposition = onReposition;
		clientPcInfo = SingleTon<DataManager>.Instance.GetMyPCClient(TargetPCID);
		List<ClientPcInfo> allPcNotExplorationNotRecoveryNotSquadNotCore = SingleTon<DataManager>.Instance.GetAllPcNotExplorationNotRecoveryNotSquadNotCore();
		for (int i = 0; i < allPcNotExplorationNotRecoveryNotSquadNotCore.Count; i++)
		{
			ClientPcInfo item = allPcNotExplorationNotRecoveryNotSquadNotCore[i];
			if (item.PCId == TargetPCID)
			{
				continue;
			}
			UIInvenCore inven = NGUITools.AddChild(_tableCoreList.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIInvenCore")).GetComponent<UIInvenCore>();
			inven.SetSquadInfo(clientPcInfo, item, delegate
			{
				ItemSelect(inven);
			});
			if (inven.IsOtherLink())
			{
				inven.gameObject.SetActive(false);
			}
			_listInven.Add(inven);
		}
		_lblCoreCount.text = string.Empty;
	}

	/// <summary>
	/// When the toggle is on, every row is shown. When it is off, only the IsOtherLink rows are
	/// hidden again. Either way the table is re-laid out.
	/// </summary>
	public void OnBtnViewToggle()
	{
		if (UIToggle.current != null)
		{
			if (UIToggle.current.value)
			{
				for (int i = 0; i < _listInven.Count; i++)
				{
					_listInven[i].gameObject.SetActive(true);
				}
			}
			else
			{
				for (int j = 0; j < _listInven.Count; j++)
				{
					if (_listInven[j].IsOtherLink())
					{
						_listInven[j].gameObject.SetActive(false);
					}
				}
			}
			_tableCoreList.repositionNow = true;
		}
	}

	/// <summary>
	/// With no unlock item in stock, this hands off to Common.IsCheckUseItem and sends nothing. If
	/// the picked unit is already a core, its own target and slot are unset. Otherwise the slot's
	/// current core is unset and coChangeEquip then sets the picked unit. Cancelling clears
	/// changeEquip.
	/// </summary>
	public void OnBtnUnSetCore()
	{
		if (_SelectSquadPC != null)
		{
			int itemConsumableStackCount = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.UNLOCK_CORE);
			if (itemConsumableStackCount == 0)
			{
				Common.IsCheckUseItem(this, ITEM_SUB_TYPE.UNLOCK_CORE);
			}
			else
			{
				Table_ItemConsumable tableItemConsumable = SingleTon<DataManager>.Instance.GetTableItemConsumable(ITEM_SUB_TYPE.UNLOCK_CORE);
				ShowMessageItemBox(Localization.Get("208"), Localization.Get("207"), tableItemConsumable, Localization.Format("213", itemConsumableStackCount), delegate
				{
					CorePcInfo corePc = SingleTon<DataManager>.Instance.GetCorePc(_SelectSquadPC.GetPCID());
					if (corePc != null)
					{
						ShowWaitMessage(true);
						LO_ClientNetwork.C2WPacket.Send_C2W_UNSET_CORESLOT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, corePc.TargetPCID, corePc.TargetCoreSlotNo, _SelectSquadPC.GetPCID());
					}
					else if (CorePCID != 0)
					{
						ShowWaitMessage(true);
						LO_ClientNetwork.C2WPacket.Send_C2W_UNSET_CORESLOT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, TargetPCID, TargetSlotNo, CorePCID);
						StartCoroutine(coChangeEquip());
					}
				}, delegate
				{
					changeEquip = false;
				});
			}
		}
	}

	public void OnBtnSortRank()
	{
		Sroting(SortRank);
	}

	public void OnBtnSortUse()
	{
		Sroting(SortUse);
	}

	/// <summary>
	/// Choosing the comparator that is already active flips the direction, and choosing a different
	/// one resets it to 1. SetEquipPc installs SortRank, so the first rank request reverses the
	/// order.
	/// </summary>
	private void Sroting(Comparison<Transform> sortFunc)
	{
		if (_tableCoreList.onCustomSort == sortFunc)
		{
			_invertSort = -_invertSort;
		}
		else
		{
			_invertSort = 1;
		}
		_tableCoreList.onCustomSort = sortFunc;
		_tableCoreList.repositionNow = true;
	}

	/// <summary>
	/// The row whose table index matches the target's Index comes first, or last when the order is
	/// reversed. After that, rows are ordered by rank, then level, then use, highest first for
	/// _invertSort 1. For example, rank 5 against rank 3 returns -1, so rank 5 is placed first. The
	/// final name comparison uses Korean culture and ignores _invertSort.
	/// </summary>
	public int SortRank(Transform a, Transform b)
	{
		UIInvenCore component = a.GetComponent<UIInvenCore>();
		UIInvenCore component2 = b.GetComponent<UIInvenCore>();
		if (component.GetTableIndex() == clientPcInfo.Index && component2.GetTableIndex() == clientPcInfo.Index)
		{
			return 0;
		}
		if (component.GetTableIndex() == clientPcInfo.Index)
		{
			return -_invertSort;
		}
		if (component2.GetTableIndex() == clientPcInfo.Index)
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
		if (component.GetUse() > component2.GetUse())
		{
			return -_invertSort;
		}
		if (component.GetUse() < component2.GetUse())
		{
			return _invertSort;
		}
		if (string.Compare(component.GetName(), component2.GetName(), new CultureInfo("ko-KR"), CompareOptions.StringSort) > 0)
		{
			return 1;
		}
		if (string.Compare(component.GetName(), component2.GetName(), new CultureInfo("ko-KR"), CompareOptions.StringSort) < 0)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Uses the same pinning as SortRank but compares use first, then level, then rank.
	/// </summary>
	public int SortUse(Transform a, Transform b)
	{
		UIInvenCore component = a.GetComponent<UIInvenCore>();
		UIInvenCore component2 = b.GetComponent<UIInvenCore>();
		if (component.GetTableIndex() == clientPcInfo.Index && component2.GetTableIndex() == clientPcInfo.Index)
		{
			return 0;
		}
		if (component.GetTableIndex() == clientPcInfo.Index)
		{
			return -_invertSort;
		}
		if (component2.GetTableIndex() == clientPcInfo.Index)
		{
			return _invertSort;
		}
		if (component.GetUse() > component2.GetUse())
		{
			return -_invertSort;
		}
		if (component.GetUse() < component2.GetUse())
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
		if (component.GetRank() > component2.GetRank())
		{
			return -_invertSort;
		}
		if (component.GetRank() < component2.GetRank())
		{
			return _invertSort;
		}
		if (string.Compare(component.GetName(), component2.GetName(), new CultureInfo("ko-KR"), CompareOptions.StringSort) > 0)
		{
			return 1;
		}
		if (string.Compare(component.GetName(), component2.GetName(), new CultureInfo("ko-KR"), CompareOptions.StringSort) < 0)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Popup index 1 sorts by rank and index 2 by use. Any other index changes nothing.
	/// </summary>
	public void OnBtnPopupList()
	{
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
	/// Orders by rank, then use, descending for _invertSort 1, and returns 0 when both are equal.
	/// </summary>
	public int SortLevelInvenSquad(UIInvenCore A, UIInvenCore B)
	{
		if (A.GetRank() > B.GetRank())
		{
			return -_invertSort;
		}
		if (A.GetRank() < B.GetRank())
		{
			return _invertSort;
		}
		if (A.GetUse() > B.GetUse())
		{
			return -_invertSort;
		}
		if (A.GetUse() < B.GetUse())
		{
			return _invertSort;
		}
		return 0;
	}

	/// <summary>
	/// Once a row has been selected, every pass of the loop is skipped. Otherwise the row for the
	/// current core is highlighted. When the slot has no core, the first row checked hides the
	/// unequip button and ends the loop.
	/// </summary>
	private void onReposition()
	{
		_panel.RebuildAllDrawCallsWithwidget();
		foreach (UIInvenCore current in _listInven)
		{
			if (_SelectSquadPC != null)
			{
				continue;
			}
			if (CorePCID == current.GetPCID())
			{
				current.OnSelectPC();
				return;
			}
			if (CorePCID == 0)
			{
				_btnUnEquip.gameObject.SetActive(false);
				break;
			}
		}
	}
}
