using System.Collections.Generic;

/// <summary>
/// One unit the player owns, as the server sends it at login.
/// </summary>
public class ClientPcInfo
{
	public ulong PCId;

	// Row of the unit table.
	public int Index;

	public int Level;

	public int Grade;

	public int HP;

	public int MaxHP;

	public bool IsExploration;

	public bool IsRecovery;

	public bool IsSquad;

	public bool IsLock;

	public bool IsMaster;

	// A core unit: one made to be linked into another unit, whether linked now or not.
	public bool IsCore;

	// Slots of this unit; a linked core stands in its slot with the core's PCId as ItemSN.
	public List<LO_ClientNetwork.PCEquipSlotInfo> PCEquipSlotList = new List<LO_ClientNetwork.PCEquipSlotInfo>();

	public Table_PC PCTable
	{
		get { return SingleTon<DataManager>.Instance.TablePC.Find((Table_PC t) => t.Index == Index); }
	}
}

/// <summary>
/// A core link: the unit CorePCID sits as the core in slot TargetCoreSlotNo of TargetPCID.
/// </summary>
public class CorePcInfo
{
	public ulong CorePCID;

	public ulong TargetPCID;

	public byte TargetCoreSlotNo;
}

public class Table_PC
{
	public int Index;

	public int RoleType;

	public int ActorClassType;

	public string NameKey;
}

/// <summary>
/// Repair cost per missing HP for one role and class.
/// </summary>
public class Table_PCRestore
{
	public ROLE_TYPE RoleType;

	public ACTOR_CLASS ActorClassType;

	public int MetalCost;

	public int PowerCost;

	public int NutrientCost;

	public int TimeCost;
}

public class Table_GlobalValue
{
	public GLOBAL_VALUE_TYPE Type;

	public float Value;
}

public class Table_ItemConsumable
{
	public int Index;

	public ITEM_SUB_TYPE SubType;

	public string NameKey;
}

public class Table_Shop
{
	public int Key;

	public SHOP_CATEGORY Category;

	public string BillingID;
}

public class Table_ShopDesc
{
	public int Key;

	public string Price;

	public string Currency;
}

public enum ROLE_TYPE
{
	ATTACKER,
	DEFENDER,
	SUPPORTER
}

public enum ACTOR_CLASS
{
	LIGHT,
	HEAVY,
	AIR
}

public enum GLOBAL_VALUE_TYPE
{
	PC_RESTORE_DEAD_COSTRATE,
	PC_RESTORE_DEAD_TIMERATE
}

public enum RESEARCH_RESULT
{
	REPAIRCOST_DOWN
}

public enum ITEM_SUB_TYPE
{
	UNLOCK_CORE
}

public enum SHOP_CATEGORY
{
	CASH,
	RESOURCE
}
