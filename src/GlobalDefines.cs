/// <summary>
/// Shared constants and enums: rank numbers for units and items, resource names used in messages,
/// message box kinds and voice kinds.
/// </summary>
public class GlobalDefines
{
	public class Const
	{
		// Ranks of units and items: B is 2.
		public const int CHARACTER_A_RANK = 3;

		public const int CHARACTER_S_RANK = 4;

		public const string TIME_RESOURCE_NAME = "Time";

		public const string NUTRIENT_RESOURCE_NAME = "Nutrient";

		public const string POWER_RESOURCE_NAME = "Power";

		public const string METAL_RESOURCE_NAME = "Metal";
	}

	public enum MessageType
	{
		AcceptCancel,
		OkCancelBox
	}

	public enum VOICETYPE
	{
		CONNECT,
		ATTACK
	}
}
