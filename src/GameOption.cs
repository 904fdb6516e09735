/// <summary>
/// The player's settings.
/// </summary>
public static class GameOption
{
	public static float BgmVolume = 1f;

	public static float SfxVolume = 1f;

	public static float VoiceVolume = 1f;

	// Index into Common.GameSpeedArray.
	public static int BattleSpeed = 0;

	public static bool NoticeAlram = true;
}
