using System;

/// <summary>
/// A damaged unit's row of the recovery list.
/// </summary>
public class UIInvenRecovery : UIInvenPc
{
	public void SetSquadInfo(ClientPcInfo pc, Action callback)
	{
		SetPcInfo(pc, callback, string.Format("{0} Lv.{1} Rank {2} HP {3}/{4}", Common.GetPCName(pc), pc.Level, pc.Grade, pc.HP, pc.MaxHP));
	}
}
