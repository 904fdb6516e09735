using System.Collections.Generic;
using UnityEngine;

public static class Common
{
	// Effect pitch by GameOption.BattleSpeed.
	public static readonly float[] GameSpeedArray = { 1f, 1.5f, 2f };

	public const string COLOR_NORMAL = "[FFFFFF]";

	public const string COLOR_RED = "[FF0000]";

	/// <summary>
	/// The disassemble tables' comparer, for unit and item rows alike: higher rank first, reversed
	/// by GameManager.InvertSort.
	/// </summary>
	public static int SortRank(Transform a, Transform b)
	{
		return (GetRank(b) - GetRank(a)) * SingleTon<GameManager>.Instance.InvertSort;
	}

	private static int GetRank(Transform row)
	{
		UIInvenSquad squad = row.GetComponent<UIInvenSquad>();
		return (squad != null) ? squad.GetRank() : row.GetComponent<UIInvenItem>().GetRank();
	}

	public static int GetItemGrade(LO_ClientNetwork.ItemInfo item)
	{
		return item.Grade;
	}

	public static string GetPCName(ClientPcInfo pc)
	{
		return Localization.Get(pc.PCTable.NameKey);
	}

	public static string ConvertSecToTimeString(int sec)
	{
		return string.Format("{0:00}:{1:00}:{2:00}", sec / 3600, sec / 60 % 60, sec % 60);
	}

	/// <summary>
	/// True when the player has all three amounts; otherwise a message box names what is short.
	/// </summary>
	public static bool IsCheckNeedResource(Panel_Base panel, int metal, int nutrient, int power)
	{
		DataManager data = SingleTon<DataManager>.Instance;
		List<string> listShort = new List<string>();
		if (data.Metal < metal)
		{
			listShort.Add(GlobalDefines.Const.METAL_RESOURCE_NAME);
		}
		if (data.Nutrient < nutrient)
		{
			listShort.Add(GlobalDefines.Const.NUTRIENT_RESOURCE_NAME);
		}
		if (data.Power < power)
		{
			listShort.Add(GlobalDefines.Const.POWER_RESOURCE_NAME);
		}
		if (listShort.Count == 0)
		{
			return true;
		}
		panel.ShowMessageBox(Localization.Get("RESOURCE_LACK"), Localization.Format("RESOURCE_LACK_TEXT", string.Join(", ", listShort)), GlobalDefines.MessageType.OkCancelBox);
		return false;
	}

	/// <summary>
	/// True when the player has the item; otherwise a message box says it is lacking.
	/// </summary>
	public static bool IsCheckUseItem(Panel_Base panel, ITEM_SUB_TYPE subType)
	{
		if (SingleTon<DataManager>.Instance.GetItemConsumableStackCount(subType) > 0)
		{
			return true;
		}
		Table_ItemConsumable table = SingleTon<DataManager>.Instance.GetTableItemConsumable(subType);
		panel.ShowMessageBox(Localization.Get("ITEM_LACK"), Localization.Format("ITEM_LACK_TEXT", Localization.Get(table.NameKey)), GlobalDefines.MessageType.OkCancelBox);
		return false;
	}
}
