using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreTests : TestBase
{
	private static ulong[] Ids(List<ClientPcInfo> list)
	{
		return list.Select(p => p.PCId).ToArray();
	}

	[Fact]
	public void UnitFilters_LeaveOutEachState()
	{
		// Each flag goes on a different unit, so each filter's exclusion shows on its own.
		data.GetMyPCClient(102).IsLock = true;
		data.GetMyPCClient(103).IsRecovery = true;
		data.GetMyPCClient(104).IsExploration = true;
		data.GetMyPCClient(106).IsMaster = true;
		// 101 is in the squad and 107 is a core unit.
		Assert.Equal(new ulong[] { 102, 105, 106 }, Ids(data.GetAllPcNotExplorationNotRecoveryNotSquadNotCore()));
		// Unit 102 is locked and 106 is master, so both drop out.
		Assert.Equal(new ulong[] { 105 }, Ids(data.GetAllPcNotExplorationNotRecoveryNotSquadUnLockNotMasterNotCore()));
		// Unit 103 is damaged but already repairing, so it is left out.
		Assert.Equal(new ulong[] { 104 }, Ids(data.GetPCNeedRecovery()));
		// Item 3 is in use.
		Assert.Equal(new ulong[] { 1, 2 }, data.GetAllItemWithOutAction().Select(i => i.ItemSN));
	}

	[Fact]
	public void GetCorePc_FindsTheCore_GetCorePcHave_TheHolder()
	{
		Assert.Equal(106ul, data.GetCorePc(105).TargetPCID);
		Assert.Null(data.GetCorePc(106));
		Assert.Equal(105ul, data.GetCorePcHave(106).CorePCID);
		Assert.Null(data.GetCorePcHave(105));
	}

	[Fact]
	public void Reply_ReachesItsListenerOnALaterFrame_UntilStopListening()
	{
		object listener = new object();
		List<int> codes = new List<int>();
		EventManager.StartListening(listener, EventManager.EVENT_PACKET.EVENT_PACKET_UNSET_CORESLOT, r => codes.Add(-1));
		EventManager.StartListening(listener, EventManager.EVENT_PACKET.EVENT_PACKET_PCRESTORE_ADD, r => codes.Add(r.result.ErrorCode));
		// The next request replies with code 5. The UNSET listener never fires.
		GameWebServer.NextErrorCode = 5;
		LO_ClientNetwork.C2WPacket.Send_C2W_PCRESTORE_ADD("t", 7, 104, 1, 40);
		Assert.Equal("C2W_PCRESTORE_ADD AccessToken=t WID=7 PCID=104 SlotNo=1 HP=40", GameWebServer.Requests.Single());
		// The reply has not arrived within the sending frame.
		Assert.Empty(codes);
		Host.Step(0.1f);
		Assert.Equal(new[] { 5 }, codes);
		EventManager.StopListening(listener);
		LO_ClientNetwork.C2WPacket.Send_C2W_PCRESTORE_ADD("t", 7, 104, 1, 40);
		// After StopListening, two frames bring this listener nothing, though the server still got
		// the request.
		Program.Frames(2);
		Assert.Single(codes);
	}
}
