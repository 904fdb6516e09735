using System;
using UnityEngine;

/// <summary>
/// An item row of the disassemble list; its click tells the callback whether it is to be picked.
/// </summary>
public class UIInvenItem : MonoBehaviour
{
	[SerializeField]
	private UILabel _lblName;

	[SerializeField]
	private GameObject _goSelect;

	private LO_ClientNetwork.ItemInfo _itemInfo;

	private Action<bool> _callback;

	public void SetItemInfo(LO_ClientNetwork.ItemInfo item, Action<bool> callback)
	{
		_itemInfo = item;
		_callback = callback;
		_lblName.text = string.Format("Item {0} +{1} Rank {2}", item.ItemIndex, item.EnchantLevel, GetRank());
		Select(false);
	}

	public void OnClick()
	{
		_callback(!_goSelect.activeSelf);
	}

	public void Select(bool isSelect)
	{
		_goSelect.SetActive(isSelect);
	}

	public LO_ClientNetwork.ItemInfo GetItemInfo()
	{
		return _itemInfo;
	}

	public int GetEnchantLevel()
	{
		return _itemInfo.EnchantLevel;
	}

	public int GetRank()
	{
		return Common.GetItemGrade(_itemInfo);
	}
}
