using System;
using UnityEngine;

/// <summary>
/// A unit row of the disassemble list.
/// </summary>
public class UIInvenSquad : UIInvenPc
{
	[SerializeField]
	private GameObject _goSelect;

	public void SetSquadInfo(ClientPcInfo pc, Action callback)
	{
		SetPcInfo(pc, callback, string.Format("{0} Lv.{1} Rank {2}", Common.GetPCName(pc), pc.Level, pc.Grade));
		// Every row starts unselected, and _goSelect alone shows selection.
		SetNonSelect();
	}

	public void SetSelect()
	{
		_goSelect.SetActive(true);
	}

	public void SetNonSelect()
	{
		_goSelect.SetActive(false);
	}

	public ClientPcInfo GetPcInfo()
	{
		return _pcInfo;
	}
}
