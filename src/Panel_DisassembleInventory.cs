/*
 * Lets the player pick units or items to disassemble, then hands the picks back to the workbench
 * through a callback. SetCallback must run before Start, since Start reads the tab to decide
 * whether to build unit rows or item rows. The selection lists are the caller's own list objects,
 * so every toggle changes them in place. Confirming may show a warning for valuable picks; the
 * callback then fires once and the panel closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Panel_DisassembleInventory : Panel_Base
{
	[SerializeField]
	private UILabel _lblCount;

	[SerializeField]
	private UITable _tableListPC;

	[SerializeField]
	private UITable _tableListItem;

	[SerializeField]
	private UIPopupList _filterPopupList;

	[SerializeField]
	private UIPanel _panel;

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private GameObject _goBtnBRankEquip;

	[SerializeField]
	private GameObject _goBtnBRankUnit;

	private List<UIInvenSquad> _listInvenSquad = new List<UIInvenSquad>();

	private List<UIInvenItem> _listInvenItem = new List<UIInvenItem>();

	private UIInvenSquad _SelectSquadPC;

	private List<ClientPcInfo> _listSelectPC = new List<ClientPcInfo>();

	private List<LO_ClientNetwork.ItemInfo> _listSelectItem = new List<LO_ClientNetwork.ItemInfo>();

	/// <summary>
	/// Cleared after its first call so that the picks are delivered only once.
	/// </summary>
	private Action<List<object>> callback;

	private Panel_Workbench.ETAB_DISASSEMBLE _eTabDisassemble;

	/// <summary>
	/// The shared sort direction is reset to 1 before the first rank sort, so every time the panel
	/// opens the order starts from the same direction.
	/// </summary>
	public override void Start()
	{
		base.Start();
		Show();
		AddResources();
		KeyListener.GetClass().AddPopupObj(gameObject);
		EventDelegate.Add(_filterPopupList.onChange, OnBtnPopupList);
		if (_eTabDisassemble == Panel_Workbench.ETAB_DISASSEMBLE.PC)
		{
			CreatePC();
			_goBtnBRankUnit.SetActive(true);
			_goBtnBRankEquip.SetActive(false);
		}
		else
		{
			CreatItem();
			_goBtnBRankEquip.SetActive(true);
			_goBtnBRankUnit.SetActive(false);
		}
		SingleTon<GameManager>.Instance.InvertSort = 1;
		OnBtnSortRank();
	}

	/// <summary>
	/// Each row's click toggles its item in the shared selection list and its highlight. Items
	/// passed in already selected are highlighted after all rows are built.
	/// </summary>
	private void CreatItem()
	{
		List<LO_ClientNetwork.ItemInfo> allItemWithOutAction = SingleTon<DataManager>.Instance.GetAllItemWithOutAction();
		foreach (LO_ClientNetwork.ItemInfo data in allItemWithOutAction)
		{
			UIInvenItem inven = NGUITools.AddChild(_tableListItem.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIInvenItem")).GetComponent<UIInvenItem>();
			inven.SetItemInfo(data, delegate(bool b)
			{
				if (!_listSelectItem.Contains(data))
				{
					_listSelectItem.Add(data);
					inven.Select(true);
				}
				else
				{
					_listSelectItem.Remove(data);
					inven.Select(false);
				}
			});
			_listInvenItem.Add(inven);
		}
		_lblCount.text = allItemWithOutAction.Count.ToString();
		foreach (UIInvenItem item in _listInvenItem)
		{
			if (_listSelectItem.Contains(item.GetItemInfo()))
			{
				item.Select(true);
			}
		}
	}

	/// <summary>
	/// Units that are a core, or that have a core, get no row. The count label still shows the size
	/// of the whole list, skipped units included.
	/// </summary>
	private void CreatePC()
	{
		List<ClientPcInfo> allPcNotExplorationNotRecoveryNotSquadUnLockNotMasterNotCore = SingleTon<DataManager>.Instance.GetAllPcNotExplorationNotRecoveryNotSquadUnLockNotMasterNotCore();
		foreach (ClientPcInfo data in allPcNotExplorationNotRecoveryNotSquadUnLockNotMasterNotCore)
		{
			bool isCore = SingleTon<DataManager>.Instance.GetCorePc(data.PCId) != null;
			bool hasCore = SingleTon<DataManager>.Instance.GetCorePcHave(data.PCId) != null;
			if (!isCore && !hasCore)
			{
				UIInvenSquad inven = NGUITools.AddChild(_tableListPC.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIInvenSquad")).GetComponent<UIInvenSquad>();
				inven.SetSquadInfo(data, delegate
				{
					if (!_listSelectPC.Contains(data))
					{
						_listSelectPC.Add(data);
						inven.SetSelect();
					}
					else
					{
						_listSelectPC.Remove(data);
						inven.SetNonSelect();
					}
				});
				_listInvenSquad.Add(inven);
			}
		}
		_lblCount.text = allPcNotExplorationNotRecoveryNotSquadUnLockNotMasterNotCore.Count.ToString();
		foreach (UIInvenSquad item in _listInvenSquad)
		{
			if (_listSelectPC.Contains(item.GetPcInfo()))
			{
				item.SetSelect();
			}
		}
	}

	public void SetCallback(Panel_Workbench.ETAB_DISASSEMBLE tab, List<ClientPcInfo> listSelectedPC, List<LO_ClientNetwork.ItemInfo> listSelectedItem, Action<List<object>> callback)
	{
		this.callback = callback;
		_listSelectPC = listSelectedPC;
		_listSelectItem = listSelectedItem;
		_eTabDisassemble = tab;
	}

	public void OnBtnDecision()
	{
		bool hasValuablePC = false;
		bool hasValuableItem = false;
		// A picked unit counts as valuable at level 2 or above or at a grade of at least the
		// A-rank constant. Only items that have a row and are picked are checked, against an
		// enchant level of 2 or the S-rank constant.
		if (_listSelectPC.Find(p => p.Level >= 2 || p.Grade >= GlobalDefines.Const.CHARACTER_A_RANK) != null)
		{
			hasValuablePC = true;
		}
		if (_listInvenItem.Find(p => _listSelectItem.Contains(p.GetItemInfo()) && (p.GetEnchantLevel() >= 2 || Common.GetItemGrade(p.GetItemInfo()) >= GlobalDefines.Const.CHARACTER_S_RANK)) != null)
		{
			hasValuableItem = true;
		}
		// A unit warning takes precedence over an item warning. In both cases the callback only
		// fires when the player accepts.
		if (hasValuablePC)
		{
			ShowMessageBox(Localization.Get("300"), Localization.Get("293"), GlobalDefines.MessageType.AcceptCancel, delegate
			{
				if (callback != null)
				{
					if (_eTabDisassemble == Panel_Workbench.ETAB_DISASSEMBLE.PC)
					{
						callback(_listSelectPC.Cast<object>().ToList());
					}
					else
					{
						callback(_listSelectItem.Cast<object>().ToList());
					}
					callback = null;
				}
				OnBack();
			});
		}
		else if (hasValuableItem)
		{
			ShowMessageBox(Localization.Get("294"), Localization.Get("293"), GlobalDefines.MessageType.AcceptCancel, delegate
			{
				if (callback != null)
				{
					if (_eTabDisassemble == Panel_Workbench.ETAB_DISASSEMBLE.PC)
					{
						callback(_listSelectPC.Cast<object>().ToList());
					}
					else
					{
						callback(_listSelectItem.Cast<object>().ToList());
					}
					callback = null;
				}
				OnBack();
			});
		}
		else
		{
			if (callback != null)
			{
				if (_eTabDisassemble == Panel_Workbench.ETAB_DISASSEMBLE.PC)
				{
					callback(_listSelectPC.Cast<object>().ToList());
				}
				else
				{
					callback(_listSelectItem.Cast<object>().ToList());
				}
				callback = null;
			}
			OnBack();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventManager.StopListening(this);
	}

	public void OnBtnSortRank()
	{
		Sorting(Common.SortRank);
	}

	public void OnBtnSortUse()
	{
	}

	/// <summary>
	/// Only adds rows with a rank value of 2 to the selection and never removes anything. The
	/// Contains check keeps each entry from being added twice.
	/// </summary>
	public void OnBtnBRankSelect()
	{
		foreach (UIInvenSquad item in from i in _listInvenSquad
			where i.GetRank() == 2
			select i)
		{
			item.SetSelect();
			if (!_listSelectPC.Contains(item.GetPcInfo()))
			{
				_listSelectPC.Add(item.GetPcInfo());
			}
		}
		foreach (UIInvenItem item2 in from i in _listInvenItem
			where i.GetRank() == 2
			select i)
		{
			item2.Select(true);
			if (!_listSelectItem.Contains(item2.GetItemInfo()))
			{
				_listSelectItem.Add(item2.GetItemInfo());
			}
		}
	}

	/// <summary>
	/// Whether to flip the direction is decided from the unit table's comparator alone. Both tables
	/// get the same comparator, because either one may be the table that has rows.
	/// </summary>
	private void Sorting(Comparison<Transform> sortFunc)
	{
		if (_tableListPC.onCustomSort == sortFunc)
		{
			SingleTon<GameManager>.Instance.InvertSort = -SingleTon<GameManager>.Instance.InvertSort;
		}
		else
		{
			SingleTon<GameManager>.Instance.InvertSort = 1;
		}
		_tableListPC.sorting = UITable.Sorting.Custom;
		_tableListPC.onCustomSort = sortFunc;
		_tableListPC.repositionNow = true;
		_tableListPC.onReposition = onReposition;
		_tableListItem.sorting = UITable.Sorting.Custom;
		_tableListItem.onCustomSort = sortFunc;
		_tableListItem.repositionNow = true;
		_tableListItem.onReposition = onReposition;
	}

	public void onReposition()
	{
		_scrollView.panel.RebuildAllDrawCallsWithwidget();
	}

	/// <summary>
	/// Here popup index 0 sorts by rank and index 1 calls OnBtnSortUse.
	/// </summary>
	public void OnBtnPopupList()
	{
		switch (_filterPopupList.items.IndexOf(_filterPopupList.value))
		{
		case 0:
			OnBtnSortRank();
			break;
		case 1:
			OnBtnSortUse();
			break;
		}
	}
}
