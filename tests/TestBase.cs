using System.Globalization;
using System.Linq;
using Firebase.Messaging;
using UnityEngine;
using Xunit;

// The scene is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene, the invariant culture, default options and the start's
// login data.
public abstract class TestBase
{
	protected readonly DataManager data;

	protected TestBase()
	{
		Host.Clear();
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		GameOption.BgmVolume = GameOption.SfxVolume = GameOption.VoiceVolume = 1f;
		GameOption.BattleSpeed = 0;
		GameOption.NoticeAlram = true;
		FirebaseMessaging.Topics.Clear();
		AndroidInAppPurchaseManager.Client.Products.Clear();
		AppsFlyer.Events.Clear();
		GameWebServer.Requests.Clear();
		data = Program.Login();
	}

	protected static AudioSource[] Sources(string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag).Select(g => g.GetComponent<AudioSource>()).ToArray();
	}

	protected static string[] BoxLabels()
	{
		return Program.Labels(Program.Box());
	}
}
