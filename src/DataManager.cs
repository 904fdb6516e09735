/*
 * Holds the player's resources, units, core links, items and research beside the game tables, and
 * answers lookups by scanning them with List.Find, FindAll and LINQ on each call, so results
 * always reflect the current lists. Find-based getters return null when nothing matches, and with
 * duplicates the first row in list order wins. FindAll-based getters return a new list, empty when
 * nothing matches.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's data and the game tables, as the login fills them.
/// </summary>
public class DataManager : SingleTon<DataManager>
{
	public string AccessToken;

	public ulong WID;

	public int Metal;

	public int Power;

	public int Nutrient;

	public List<ClientPcInfo> PcList = new List<ClientPcInfo>();

	public List<CorePcInfo> CorePcList = new List<CorePcInfo>();

	// Equipment.
	public List<LO_ClientNetwork.ItemInfo> ItemList = new List<LO_ClientNetwork.ItemInfo>();

	public List<LO_ClientNetwork.ItemInfo> ItemConsumableList = new List<LO_ClientNetwork.ItemInfo>();

	public List<LO_ClientNetwork.ResearchInfo> ResearchList = new List<LO_ClientNetwork.ResearchInfo>();

	public List<Table_PC> TablePC = new List<Table_PC>();

	public List<Table_PCRestore> TablePCRestore = new List<Table_PCRestore>();

	public List<Table_GlobalValue> TableGlobalValue = new List<Table_GlobalValue>();

	public List<Table_ItemConsumable> TableItemConsumable = new List<Table_ItemConsumable>();

	public List<Table_Shop> TableShop = new List<Table_Shop>();

	public List<Table_ShopDesc> TableShopDesc = new List<Table_ShopDesc>();

	public ClientPcInfo GetMyPCClient(ulong pcId)
	{
		return PcList.Find((ClientPcInfo p) => p.PCId == pcId);
	}

	public List<ClientPcInfo> GetAllPcNotExplorationNotRecoveryNotSquadNotCore()
	{
		// With the login data this gives 102 to 106: 101 is in the squad and 107 is a core unit.
		return PcList.FindAll((ClientPcInfo p) => !p.IsExploration && !p.IsRecovery && !p.IsSquad && !p.IsCore);
	}

	public List<ClientPcInfo> GetAllPcNotExplorationNotRecoveryNotSquadUnLockNotMasterNotCore()
	{
		// Narrows the list above further by dropping locked and master units.
		return GetAllPcNotExplorationNotRecoveryNotSquadNotCore().FindAll((ClientPcInfo p) => !p.IsLock && !p.IsMaster);
	}

	// Damaged units that are not already being repaired.
	public List<ClientPcInfo> GetPCNeedRecovery()
	{
		// With the login data this gives 103 and 104, the two units below MaxHP.
		return PcList.FindAll((ClientPcInfo p) => p.HP < p.MaxHP && !p.IsRecovery);
	}

	// The link in which this unit is the core.
	public CorePcInfo GetCorePc(ulong pcId)
	{
		// GetCorePc(105) finds the login link 105 into 106.
		return CorePcList.Find((CorePcInfo c) => c.CorePCID == pcId);
	}

	// A link in which this unit holds a core.
	public CorePcInfo GetCorePcHave(ulong pcId)
	{
		// GetCorePcHave(106) finds the same link from the holder's side.
		return CorePcList.Find((CorePcInfo c) => c.TargetPCID == pcId);
	}

	public List<LO_ClientNetwork.ItemInfo> GetAllItemWithOutAction()
	{
		return ItemList.FindAll((LO_ClientNetwork.ItemInfo i) => !i.IsAction);
	}

	public Table_ItemConsumable GetTableItemConsumable(ITEM_SUB_TYPE subType)
	{
		return TableItemConsumable.Find((Table_ItemConsumable t) => t.SubType == subType);
	}

	public int GetItemConsumableStackCount(ITEM_SUB_TYPE subType)
	{
		// Sums StackCount over consumables whose ItemIndex matches a table row of this sub-type;
		// it gives 0, not null, when none match, and 2 for UNLOCK_CORE with the login data.
		return ItemConsumableList.Where((LO_ClientNetwork.ItemInfo i) => TableItemConsumable.Exists((Table_ItemConsumable t) => t.Index == i.ItemIndex && t.SubType == subType)).Sum((LO_ClientNetwork.ItemInfo i) => i.StackCount);
	}

	public Table_PCRestore GetTablePCRestore(ROLE_TYPE roleType, ACTOR_CLASS actorClass)
	{
		return TablePCRestore.Find((Table_PCRestore t) => t.RoleType == roleType && t.ActorClassType == actorClass);
	}

	public Table_GlobalValue GetTableGlobalValue(GLOBAL_VALUE_TYPE type)
	{
		return TableGlobalValue.Find((Table_GlobalValue t) => t.Type == type);
	}

	// A finished research with this result, else null.
	public LO_ClientNetwork.ResearchInfo GetResourceSearchInfo(RESEARCH_RESULT result)
	{
		// With the login data, REPAIRCOST_DOWN finds the row with EffectValue "0.2".
		return ResearchList.Find((LO_ClientNetwork.ResearchInfo r) => r.IsComplete && r.Result == result);
	}

	public List<Table_Shop> GetTableShop(SHOP_CATEGORY category)
	{
		return TableShop.FindAll((Table_Shop t) => t.Category == category);
	}

	public Table_Shop GetTableShopSKU(string sku)
	{
		// First shop row with this billing id, null for an unknown one.
		return TableShop.Find((Table_Shop t) => t.BillingID == sku);
	}

	public Table_ShopDesc GetTableShopDesc(int key)
	{
		return TableShopDesc.Find((Table_ShopDesc t) => t.Key == key);
	}
}
