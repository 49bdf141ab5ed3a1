using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UserLibrary;
using Xunit;

/// <summary>The jobs that run beside the scenes: save data, the purchase, ads, the reminder, analytics,
/// the frame rate and play time (issue 14).</summary>
public class SystemTests
{
	const string ADS_DELETE_ITEM = "kemcoit01330000";

	static OriginalGameData Data { get { return SingletonMonoBehaviour<OriginalGameData>.Instance; } }

	/// <summary>Starts the program and waits until the title is up.</summary>
	static string Boot(string saves = null)
	{
		saves = Run.Start(saves);
		Run.Commands("wait 10");
		Assert.True(Run.Active("TitleUI/CanvasTitle/TouchScreen"));
		return saves;
	}

	static string[] SaveFiles(string saves)
	{
		return Directory.GetFiles(saves, "SD_*").Select(Path.GetFileName).OrderBy(n => n).ToArray();
	}

	static bool Logged(string text)
	{
		return Engine.Output.Any(l => l.Contains(text));
	}

	// ---- 1. save and load ---------------------------------------------------------------------

	[Fact]
	public void SaveWritesTheSystemAndTwelveUserFilesThatTheNextStartReadsBack()
	{
		string saves = Boot();
		OriginalGameData dt = Data;
		dt.SaveDataOriginalInitSetting();
		dt.SysBgmVol = 0.4f;
		dt.SysFCM = false;
		dt.UserGold = 1234;
		dt.UserMapID = 3;
		dt.UserChapterSmall = 1;
		dt.HeroPoint = 12;
		dt.dataName[0] = "Aki";
		dt.dataParty[1] = 2;
		dt.dataChara[1][0] = 5;
		dt.dataItem[2] = 4;
		dt.dataTreasure[0] = 0x10;
		dt.dataGate[3] = 7;
		dt.dataPanel[0] = 9;
		dt.NewGamePlus = true;
		SingletonMonoBehaviour<GEvent>.Instance.ef[4] = 0x55;
		// セーブ：システム（メニューの設定の保存と同じ）と、パネルまで含むユーザーの全データ（休憩所と同じタイミング 4）
		dt.ProcAutoSaveSystem();
		Run.Commands("wait 0.1");
		dt.ProcAutoSave(4);
		Run.Commands("wait 0.1");

		string[] expected = new[] { "SD_COMMON_0" }
			.Concat(Enumerable.Range(0, 12).Select(k => "SD_ORIGINAL_1_" + k)).OrderBy(n => n).ToArray();
		Assert.Equal(expected, SaveFiles(saves));
		Assert.Equal(60, new FileInfo(Path.Combine(saves, "SD_COMMON_0")).Length);
		Assert.Equal(255 * 2, new FileInfo(Path.Combine(saves, "SD_ORIGINAL_1_4")).Length);

		Boot(saves);
		dt = Data;
		Assert.False(dt.IsInitPlayUser());
		Assert.Equal(0.4f, dt.SysBgmVol, 3);
		Assert.False(dt.SysFCM);
		Assert.Equal(1234, dt.UserGold);
		Assert.Equal(3, dt.UserMapID);
		Assert.Equal(1, dt.UserChapterSmall);
		Assert.Equal(12, dt.HeroPoint);
		Assert.Equal("Aki", dt.dataName[0]);
		Assert.Equal(2, dt.dataParty[1]);
		Assert.Equal(5, dt.dataChara[1][0]);
		Assert.Equal(4, dt.dataItem[2]);
		Assert.Equal(0x10, dt.dataTreasure[0]);
		Assert.Equal(7, dt.dataGate[3]);
		Assert.Equal(9, dt.dataPanel[0]);
		Assert.True(dt.NewGamePlus);
		Assert.Equal(0x55, SingletonMonoBehaviour<GEvent>.Instance.ef[4]);
		// 続きから：保存したユーザーには「つづきから」が出る
		Run.Commands("tap", "wait 1");
		Assert.True(Run.Active("TitleUI/CanvasTitle/ButtonSpace/Continue"));
	}

	[Fact]
	public void AChangedOrShortSaveFileDoesNotStopTheBoot()
	{
		string saves = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saves);
		File.WriteAllBytes(Path.Combine(saves, "SD_COMMON_0"), new byte[] { 1, 0, 0 });
		File.WriteAllBytes(Path.Combine(saves, "SD_ORIGINAL_1_0"), new byte[] { 0, 0, 0, 0, 50 });
		File.WriteAllBytes(Path.Combine(saves, "SD_ORIGINAL_1_5"), new byte[] { 0xff, 0xfe, 0x41 });
		File.WriteAllBytes(Path.Combine(saves, "SD_ORIGINAL_1_4"), new byte[1000]);

		Boot(saves);
		Assert.Equal(35, SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount);
		Assert.False(Data.IsInitPlayUser());
		Run.Commands("tap", "wait 1");
		Assert.True(Run.Active("TitleUI/CanvasTitle/ButtonSpace/NewGame"));
	}

	[Fact]
	public void StartingOverOnTheTitleDeletesTheUserFilesOnlyAndKeepsTheStars()
	{
		string saves = Boot();
		Data.SaveDataOriginalInitSetting();
		Data.HeroPoint = 6;
		Data.ProcAutoSaveSystem();
		Run.Commands("wait 0.1");
		Data.ProcAutoSave(4);
		Run.Commands("wait 0.1");
		Assert.Equal(13, SaveFiles(saves).Length);

		Boot(saves);
		Run.Commands("tap", "wait 1", "click TitleUI/CanvasTitle/ButtonSpace/NewGame", "wait 0.5");
		if (Run.Active("TitleUI/Canvas_Eula"))
			Run.Commands("click TitleUI/Canvas_Eula/Window/ButtonSpace/Yes", "wait 0.5");
		Assert.True(Run.Active("TitleUI/CanvasTitle_NewGame_Check"));
		Run.Commands("click TitleUI/CanvasTitle_NewGame_Check/Window/ButtonSpace/Yes", "wait 0.5",
			"click TitleUI/CanvasTitle_NewGame_Check/Window/ButtonSpace/Yes", "wait 0.5");

		// システムファイルは残り、ユーザーファイルは★（再保存される）を除いて消える
		Assert.Equal(new[] { "SD_COMMON_0", "SD_ORIGINAL_1_9" }, SaveFiles(saves));
		Assert.Equal(6, Data.HeroPoint);
		Assert.True(Run.Active("TitleUI/CanvasTitle_NameInput"));
	}

	// ---- 2. purchase --------------------------------------------------------------------------

	/// <summary>Runs the shop as ConsumeCheckUI starts it, until it has ended.</summary>
	static void Shop(int connect)
	{
		Billing billing = SingletonMonoBehaviour<Billing>.Instance;
		billing.ShopStartUp(connect);
		Run.Commands("wait 1");
		Assert.False(billing.IsShopProc);
	}

	[Fact]
	public void ThePremiumPurchaseAndRestoreGoToTheStoreWhichAnswersUnpaidSoNothingIsGranted()
	{
		string saves = Boot();
		Shop(Billing.CONNECT_BUY);
		Assert.True(Logged("billing: purchase of " + ADS_DELETE_ITEM + " failed"));
		Shop(Billing.CONNECT_UPDATE);
		Assert.True(Logged("billing: restore failed"));

		Assert.False(Data.IsPremium());
		Assert.Equal(0, Data.HeroPoint);
		Assert.False(File.Exists(Path.Combine(saves, "SD_COMMON_0")));
		Assert.False(Logged("analytics event_2"));
	}

	[Fact]
	public void AnItemMarkedBoughtGrantsPremiumWithThirtyStarsOnceAndItIsKept()
	{
		string saves = Boot();
		try
		{
			jp.priritec.BillingUtility.TestMarkBought(ADS_DELETE_ITEM);
			Shop(Billing.CONNECT_BUY);
			Assert.True(Data.IsPremium());
			Assert.Equal(30, Data.HeroPoint);
			// 8. アナリティクス：購入のイベント
			Assert.True(Logged("analytics event_2 value=-1 flag=False"));

			// もう一度買っても二重には付かない
			Shop(Billing.CONNECT_UPDATE);
			Assert.Equal(30, Data.HeroPoint);
		}
		finally
		{
			ForgetBought();
		}

		Boot(saves);
		Assert.True(Data.IsPremium());
		Assert.Equal(30, Data.HeroPoint);
	}

	[Fact]
	public void ARestoreFindsAnItemBoughtBeforeWithoutSendingThePurchaseEvent()
	{
		Boot();
		try
		{
			jp.priritec.BillingUtility.TestMarkBought(ADS_DELETE_ITEM);
			Shop(Billing.CONNECT_UPDATE);
			Assert.True(Data.IsPremium());
			Assert.Equal(30, Data.HeroPoint);
			Assert.False(Logged("analytics event_2"));
		}
		finally
		{
			ForgetBought();
		}
	}

	/// <summary>The billing stand-in keeps bought items for the whole process; a test that marked one
	/// takes it back so the other tests meet an unpaid store.</summary>
	static void ForgetBought()
	{
		FieldInfo f = typeof(jp.priritec.BillingUtility).GetField("bought", BindingFlags.NonPublic | BindingFlags.Static);
		((HashSet<string>)f.GetValue(null)).Clear();
	}

	// ---- 3. ★ from a rewarded ad (system part) ---------------------------------------------------

	[Fact]
	public void AFinishedRewardedAdAddsOneStarSavesItAndSendsItsEvent()
	{
		string saves = Boot();
		Data.HeroPoint = 3;
		SingletonMonoBehaviour<UnityAds>.Instance.ShowAds();
		Run.Commands("wait 0.5");
		Assert.True(Logged("ad rewardedVideo shown"));
		Assert.Equal(4, Data.HeroPoint);
		Assert.True(SingletonMonoBehaviour<UnityAds>.Instance.IsAdsSuccess());
		Assert.True(Logged("analytics event_1 value=-1 flag=True"));
		// ★は自動セーブ（タイミング 8）で SD_ORIGINAL_1_9 に書かれる
		Assert.Equal(new byte[] { 4, 0, 0, 0 }, File.ReadAllBytes(Path.Combine(saves, "SD_ORIGINAL_1_9")));
	}

	// ---- 7. reminder ----------------------------------------------------------------------------

	static string[] Reminders(string saves)
	{
		string path = Path.Combine(saves, "fb_message.txt");
		return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
	}

	[Fact]
	public void PausingSchedulesTheChapterTeaserAndResumingOrTurningNotificationsOffRemovesIt()
	{
		string saves = Boot();
		OriginalGameData dt = Data;
		dt.UserChapterSmall = 0;
		string teaser = dt.chSStr[0, 0].Replace("%r", "");

		Engine.SendApplicationEvent("OnApplicationPause", true);
		string[] lines = Reminders(saves);
		Assert.Equal(2, lines.Length);
		Assert.Equal("fcm on", lines[0]);
		Assert.EndsWith("\t永夜钟塔\t" + teaser.Replace('\n', ' '), lines[1]);

		Engine.SendApplicationEvent("OnApplicationPause", false);
		Assert.Single(Reminders(saves));

		Engine.SendApplicationEvent("OnApplicationQuit");
		Assert.Equal(2, Reminders(saves).Length);

		// 設定で通知を切る（メニューと同じ呼び出し）：予約は消え、以後は予約されない
		dt.SysFCM = false;
		dt.UpdateSysFCM();
		Assert.Equal(new[] { "fcm off" }, Reminders(saves));
		Engine.SendApplicationEvent("OnApplicationPause", true);
		Assert.Equal(new[] { "fcm off" }, Reminders(saves));
	}

	[Fact]
	public void NoReminderBeforeAnyChapterOrAfterTheGameIsCleared()
	{
		string saves = Boot();
		Engine.SendApplicationEvent("OnApplicationPause", true);
		Assert.True(Reminders(saves).Length <= 1);

		Data.UserChapterSmall = 0;
		Data.SysGameClear = true;
		Engine.SendApplicationEvent("OnApplicationQuit");
		Assert.True(Reminders(saves).Length <= 1);
	}

	// ---- 9. frame rate and play time ----------------------------------------------------------

	[Fact]
	public void TheLowFrameRateOptionSwitchesTheSyncTypeAndIsKeptOverARestart()
	{
		string saves = Boot();
		FPSManager fps = SingletonMonoBehaviour<FPSManager>.Instance;
		Assert.Equal(FPSManager.eSyncType.Sync, fps.FrameRateSyncType);
		Assert.Equal(1, QualitySettings.vSyncCount);

		// メニューの設定と同じ呼び出し
		Data.SysFpsLow = true;
		Data.UpdateFpsLow();
		Assert.Equal(FPSManager.eSyncType.HalfSync, fps.FrameRateSyncType);
		Assert.Equal(2, QualitySettings.vSyncCount);
		Data.ProcAutoSave(-1, 0, 0, false);
		Run.Commands("wait 0.1");

		Boot(saves);
		Assert.True(Data.SysFpsLow);
		Assert.Equal(FPSManager.eSyncType.HalfSync, SingletonMonoBehaviour<FPSManager>.Instance.FrameRateSyncType);

		Data.SysFpsLow = false;
		Data.UpdateFpsLow();
		Assert.Equal(FPSManager.eSyncType.Sync, SingletonMonoBehaviour<FPSManager>.Instance.FrameRateSyncType);
		Assert.Equal(1, QualitySettings.vSyncCount);
	}

	[Fact]
	public void PlayTimeGrowsWithTheFramesPlayedAndIsSaved()
	{
		string saves = Boot();
		OriginalGameData dt = Data;
		dt.UpdatePlayTime();
		int before = dt.UserPlayTime;
		// フィールド・戦闘・メニューは毎フレーム UpdatePlayTime を呼ぶ
		for (int i = 0; i < 5 * 60; i++)
		{
			Engine.Step();
			dt.UpdatePlayTime();
		}
		int played = dt.UserPlayTime - before;
		Assert.InRange(played, 4, 5);
		dt.ProcAutoSave(0);
		Run.Commands("wait 0.1");

		Boot(saves);
		Assert.Equal(before + played, Data.UserPlayTime);
	}
}
