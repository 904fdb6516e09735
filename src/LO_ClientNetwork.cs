/*
 * Formats each request as one text line, passes it to GameWebServer.Handle and stores the returned
 * number as the reply's ErrorCode. The reply then goes out through a coroutine on this singleton
 * that waits one frame and calls EventManager.TriggerEvent with the request's packet id, so a
 * listener registered in the same frame as the send still hears it. Each reply type is an empty
 * subclass of WebResponseState that carries only that result.
 */
using System.Collections;

/// <summary>
/// The game's web client: each request goes to the game server, and its reply reaches
/// EventManager's listeners under its packet id on a later frame.
/// </summary>
public class LO_ClientNetwork : SingleTon<LO_ClientNetwork>
{
	public class ResultInfo
	{
		public int ErrorCode;
	}

	public class WebResponseState
	{
		public ResultInfo result = new ResultInfo();
	}

	public class W2C_SET_CORESLOT : WebResponseState
	{
	}

	public class W2C_UNSET_CORESLOT : WebResponseState
	{
	}

	public class W2C_PCRESTORE_ADD : WebResponseState
	{
	}

	public class ItemInfo
	{
		public ulong ItemSN;

		public int ItemIndex;

		public int Grade;

		public int EnchantLevel;

		public int StackCount;

		// Equipped or otherwise in use.
		public bool IsAction;
	}

	public class PCEquipSlotInfo
	{
		public byte SlotNo;

		public ItemInfo EquippedItemInfo;
	}

	public class ResearchInfo
	{
		public RESEARCH_RESULT Result;

		// A fraction, such as "0.2".
		public string EffectValue;

		public bool IsComplete;
	}

	public static class C2WPacket
	{
		public static void Send_C2W_SET_CORESLOT(string accessToken, ulong wid, ulong targetPCID, byte targetSlotNo, ulong corePCID)
		{
			// With the login data a request reads like "C2W_SET_CORESLOT AccessToken=token-1
			// WID=1001 TargetPCID=101 ...".
			Send(EventManager.EVENT_PACKET.EVENT_PACKET_SET_CORESLOT, new W2C_SET_CORESLOT(), "C2W_SET_CORESLOT AccessToken={0} WID={1} TargetPCID={2} TargetSlotNo={3} CorePCID={4}", accessToken, wid, targetPCID, targetSlotNo, corePCID);
		}

		public static void Send_C2W_UNSET_CORESLOT(string accessToken, ulong wid, ulong targetPCID, byte targetSlotNo, ulong corePCID)
		{
			Send(EventManager.EVENT_PACKET.EVENT_PACKET_UNSET_CORESLOT, new W2C_UNSET_CORESLOT(), "C2W_UNSET_CORESLOT AccessToken={0} WID={1} TargetPCID={2} TargetSlotNo={3} CorePCID={4}", accessToken, wid, targetPCID, targetSlotNo, corePCID);
		}

		public static void Send_C2W_PCRESTORE_ADD(string accessToken, ulong wid, ulong pcId, byte slotNo, int restoreHP)
		{
			Send(EventManager.EVENT_PACKET.EVENT_PACKET_PCRESTORE_ADD, new W2C_PCRESTORE_ADD(), "C2W_PCRESTORE_ADD AccessToken={0} WID={1} PCID={2} SlotNo={3} HP={4}", accessToken, wid, pcId, slotNo, restoreHP);
		}

		private static void Send(EventManager.EVENT_PACKET packet, WebResponseState response, string format, params object[] args)
		{
			// The error code is known at send time but reaches listeners only with the delayed
			// reply.
			response.result.ErrorCode = GameWebServer.Handle(string.Format(format, args));
			Instance.StartCoroutine(CoResponse(packet, response));
		}
	}

	private static IEnumerator CoResponse(EventManager.EVENT_PACKET packet, WebResponseState response)
	{
		// Waiting one frame lets the sending code finish before any handler runs.
		yield return null;
		EventManager.TriggerEvent(packet, response);
	}
}
