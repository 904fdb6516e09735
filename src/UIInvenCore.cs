using System;
using UnityEngine;

/// <summary>
/// A row of the core link list: a unit that can be linked into the target unit as its core.
/// </summary>
public class UIInvenCore : UIInvenPc
{
	// The share of its stats a core passes on: all of it into the same kind of unit.
	private const float CORE_VALUE_SAME = 1f;

	private const float CORE_VALUE_OTHER = 0.25f;

	[SerializeField]
	private UILabel _lblInfo;

	[SerializeField]
	private GameObject _goSelect;

	private ClientPcInfo _targetPc;

	public float CoreValue { get; private set; }

	public void SetSquadInfo(ClientPcInfo targetPc, ClientPcInfo pc, Action callback)
	{
		_targetPc = targetPc;
		SetPcInfo(pc, callback, Common.GetPCName(pc));
		CoreValue = (pc.Index == targetPc.Index) ? CORE_VALUE_SAME : CORE_VALUE_OTHER;
		_lblInfo.text = string.Format("Lv.{0} Rank {1} {2}%", GetLevel(), GetRank(), CoreValue * 100f);
		_goSelect.SetActive(false);
	}

	// The row's click.
	public void OnSelectPC()
	{
		OnClick();
	}

	public void ToggleSelect()
	{
		_goSelect.SetActive(!_goSelect.activeSelf);
	}

	public ulong GetPCID()
	{
		return _pcInfo.PCId;
	}

	// The unit is the core of another unit than the target.
	public bool IsOtherLink()
	{
		CorePcInfo corePc = SingleTon<DataManager>.Instance.GetCorePc(_pcInfo.PCId);
		return corePc != null && corePc.TargetPCID != _targetPc.PCId;
	}

	// 1 while the unit is linked as a core.
	public int GetUse()
	{
		return (SingleTon<DataManager>.Instance.GetCorePc(_pcInfo.PCId) != null) ? 1 : 0;
	}

	public string GetName()
	{
		return Common.GetPCName(_pcInfo);
	}
}
