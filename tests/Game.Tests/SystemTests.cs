/*
 * Drives a booted game through the jobs that run beside its scenes and checks their effects on
 * disk, in the UI and in the engine's recorded output lines: save files, the shop and premium
 * state, rewarded and interstitial ads, screenshots, the reminder file, frame sync and play time.
 * Every test starts through Run.Start, by way of Boot or FieldRun.NewGame, so each one gets reset
 * engine state and its own save folder. Passing that folder to Boot again acts as a restart that
 * reads the earlier saves. Time moves only through typed commands such as "wait", so each
 * triggering call is followed by a wait before its effect is asserted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UserLibrary;
using Xunit;

/// <summary>The jobs that run beside the scenes: save data, the purchase, ads, the reminder, analytics,
/// the frame rate and play time.</summary>
public class SystemTests
{
	/// <summary>
	/// Store item id that the purchase tests mark as bought and then look for in the billing log
	/// lines.
	/// </summary>
	const string ADS_DELETE_ITEM = "kemcoit01330000";

	/// <summary>
	/// Looked up on every access because tests call Boot again partway through, and a reference
	/// kept from before the restart would point at the earlier run's object.
	/// </summary>
	static OriginalGameData Data { get { return SingletonMonoBehaviour<OriginalGameData>.Instance; } }

	/// <summary>Starts the program and waits until the title is up.</summary>
	static string Boot(string saves = null)
	{
		// Run.Start reuses a folder that is passed in, so a second Boot on the same folder reads
		// what the first run saved.
		saves = Run.Start(saves);
		// Ten seconds of engine time covers the logo and the table loading; the assert fails early
		// if the touch prompt is not up by then.
		Run.Commands("wait 10");
		Assert.True(Run.Active("TitleUI/CanvasTitle/TouchScreen"));
		return saves;
	}

	static string[] SaveFiles(string saves)
	{
		// Only SD_-prefixed names are game saves; permissions.txt and fb_message.txt share the
		// folder. Sorting puts both sides of a comparison in the same order, e.g.
		// "SD_ORIGINAL_1_10" before "SD_ORIGINAL_1_2".
		return Directory.GetFiles(saves, "SD_*").Select(Path.GetFileName).OrderBy(n => n).ToArray();
	}

	static bool Logged(string text)
	{
		// Substring match over every recorded line, so a check passes if any line contains the
		// text anywhere in it.
		return Engine.Output.Any(l => l.Contains(text));
	}

	// ---- 1. save and load ---------------------------------------------------------------------

	[Fact]
	public void SaveWritesTheSystemAndTwelveUserFilesThatTheNextStartReadsBack()
	{
		string saves = Boot();
		OriginalGameData dt = Data;
		dt.SaveDataOriginalInitSetting();
		// Each value differs from a fresh game's, so reading it back after the restart shows it
		// came from the files.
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
		// The event flags live on GEvent rather than the data singleton, yet the restart check
		// expects them back, so they travel in the user files too.
		SingletonMonoBehaviour<GEvent>.Instance.ef[4] = 0x55;
		// セーブ：システム（メニューの設定の保存と同じ）と、パネルまで含むユーザーの全データ（休憩所と同じタイミング 4）
		dt.ProcAutoSaveSystem();
		// The short wait lets the engine step before the folder is inspected; the next save and
		// the file checks both follow such a wait.
		Run.Commands("wait 0.1");
		dt.ProcAutoSave(4);
		Run.Commands("wait 0.1");

		// One system file plus twelve user files numbered 0 to 11, sorted with the same comparer
		// as SaveFiles.
		string[] expected = new[] { "SD_COMMON_0" }
			.Concat(Enumerable.Range(0, 12).Select(k => "SD_ORIGINAL_1_" + k)).OrderBy(n => n).ToArray();
		Assert.Equal(expected, SaveFiles(saves));
		// Fixed sizes pin the binary layout: 60 bytes for the system file and 255 two-byte entries
		// (510 bytes) for user file 4. A layout change breaks these checks and older saves alike.
		Assert.Equal(60, new FileInfo(Path.Combine(saves, "SD_COMMON_0")).Length);
		Assert.Equal(255 * 2, new FileInfo(Path.Combine(saves, "SD_ORIGINAL_1_4")).Length);

		// Restart on the same folder; dt has to be fetched again because the old reference belongs
		// to the previous run.
		Boot(saves);
		dt = Data;
		// False here shows the loader took the user files instead of starting a fresh player.
		Assert.False(dt.IsInitPlayUser());
		// Compared to three decimal places, since the volume is a float read back from a file.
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
		// Continue appearing is the player-visible proof that a saved user was found.
		Assert.True(Run.Active("TitleUI/CanvasTitle/ButtonSpace/Continue"));
	}

	[Fact]
	public void AChangedOrShortSaveFileDoesNotStopTheBoot()
	{
		// Built by hand so the broken files exist before the first boot, then handed to Boot.
		string saves = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saves);
		// Each slot gets content of the wrong length or arbitrary bytes: 3 bytes for the system
		// file, 5 for user file 0, 3 arbitrary bytes for file 5, and 1000 zero bytes for file 4
		// against its 510.
		File.WriteAllBytes(Path.Combine(saves, "SD_COMMON_0"), new byte[] { 1, 0, 0 });
		File.WriteAllBytes(Path.Combine(saves, "SD_ORIGINAL_1_0"), new byte[] { 0, 0, 0, 0, 50 });
		File.WriteAllBytes(Path.Combine(saves, "SD_ORIGINAL_1_5"), new byte[] { 0xff, 0xfe, 0x41 });
		File.WriteAllBytes(Path.Combine(saves, "SD_ORIGINAL_1_4"), new byte[1000]);

		Boot(saves);
		// 35 is the step count that a clean boot reaches in TitleTests, so loading ran to its end
		// despite the bad files.
		Assert.Equal(35, SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount);
		Assert.False(Data.IsInitPlayUser());
		Run.Commands("tap", "wait 1");
		// After the tap the menu must still appear with New Game; booting must not stop on the
		// broken files.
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
		// Thirteen files: the system file plus the twelve user files.
		Assert.Equal(13, SaveFiles(saves).Length);

		Boot(saves);
		Run.Commands("tap", "wait 1", "click TitleUI/CanvasTitle/ButtonSpace/NewGame", "wait 0.5");
		// The EULA shows only if it has not been agreed in this folder, so the branch keeps the
		// test working either way.
		if (Run.Active("TitleUI/Canvas_Eula"))
			Run.Commands("click TitleUI/Canvas_Eula/Window/ButtonSpace/Yes", "wait 0.5");
		Assert.True(Run.Active("TitleUI/CanvasTitle_NewGame_Check"));
		// Yes is pressed twice because the start-over check asks two questions; TitleJobTests
		// shows that a No to the second leaves the save in place.
		Run.Commands("click TitleUI/CanvasTitle_NewGame_Check/Window/ButtonSpace/Yes", "wait 0.5",
			"click TitleUI/CanvasTitle_NewGame_Check/Window/ButtonSpace/Yes", "wait 0.5");

		// システムファイルは残り、ユーザーファイルは★（再保存される）を除いて消える
		Assert.Equal(new[] { "SD_COMMON_0", "SD_ORIGINAL_1_9" }, SaveFiles(saves));
		// The stars stay at 6 in memory, matching the one user file that remains.
		Assert.Equal(6, Data.HeroPoint);
		// After both confirmations the flow moves straight on to naming the new hero.
		Assert.True(Run.Active("TitleUI/CanvasTitle_NameInput"));
	}

	// ---- 2. purchase --------------------------------------------------------------------------

	/// <summary>Runs the shop as ConsumeCheckUI starts it, until it has ended.</summary>
	static void Shop(int connect)
	{
		Billing billing = SingletonMonoBehaviour<Billing>.Instance;
		// connect picks the flow: CONNECT_BUY leads to a purchase and CONNECT_UPDATE to a restore,
		// as the log lines the tests expect show.
		billing.ShopStartUp(connect);
		Run.Commands("wait 1");
		// IsShopProc false after one second means the flow has ended; the next Shop call relies on
		// that.
		Assert.False(billing.IsShopProc);
	}

	[Fact]
	public void ThePremiumPurchaseAndRestoreGoToTheStoreWhichAnswersUnpaidSoNothingIsGranted()
	{
		string saves = Boot();
		// With nothing marked bought, both the purchase and the restore reach the store and are
		// logged as failures.
		Shop(Billing.CONNECT_BUY);
		Assert.True(Logged("billing: purchase of " + ADS_DELETE_ITEM + " failed"));
		Shop(Billing.CONNECT_UPDATE);
		Assert.True(Logged("billing: restore failed"));

		Assert.False(Data.IsPremium());
		Assert.Equal(0, Data.HeroPoint);
		// No system file means a failed purchase triggers no save.
		Assert.False(File.Exists(Path.Combine(saves, "SD_COMMON_0")));
		// event_2 is the purchase event, and it must not be sent for a failure.
		Assert.False(Logged("analytics event_2"));
	}

	[Fact]
	public void AnItemMarkedBoughtGrantsPremiumWithThirtyStarsOnceAndItIsKept()
	{
		string saves = Boot();
		try
		{
			// The mark is process-wide state, so the finally has to clear it even when an assert
			// fails; otherwise later tests would meet a paid store.
			jp.priritec.BillingUtility.TestMarkBought(ADS_DELETE_ITEM);
			Shop(Billing.CONNECT_BUY);
			Assert.True(Data.IsPremium());
			// Premium grants 30 stars, counted from 0 on a fresh boot.
			Assert.Equal(30, Data.HeroPoint);
			// 8. アナリティクス：購入のイベント
			Assert.True(Logged("analytics event_2 value=-1 flag=False"));

			// もう一度買っても二重には付かない
			Shop(Billing.CONNECT_UPDATE);
			// A restore of an item already owned leaves the count at 30, so the stars are not
			// granted a second time.
			Assert.Equal(30, Data.HeroPoint);
		}
		finally
		{
			// Cleared before the restart, so premium after Boot must come from the saved data
			// rather than from the store.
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
			// A restore alone grants premium and the 30 stars.
			Shop(Billing.CONNECT_UPDATE);
			Assert.True(Data.IsPremium());
			Assert.Equal(30, Data.HeroPoint);
			// Only a purchase sends event_2; a restore never does.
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
		// Reads the private static set by reflection. If the field is renamed, GetField returns
		// null and this line throws, failing every test that calls it.
		FieldInfo f = typeof(jp.priritec.BillingUtility).GetField("bought", BindingFlags.NonPublic | BindingFlags.Static);
		((HashSet<string>)f.GetValue(null)).Clear();
	}

	// ---- 3. ★ from a rewarded ad (system part) ---------------------------------------------------

	[Fact]
	public void AFinishedRewardedAdAddsOneStarSavesItAndSendsItsEvent()
	{
		string saves = Boot();
		// Starting at 3 makes one finished ad show as exactly 4.
		Data.HeroPoint = 3;
		SingletonMonoBehaviour<UnityAds>.Instance.ShowAds();
		Run.Commands("wait 0.5");
		Assert.True(Logged("ad rewardedVideo shown"));
		Assert.Equal(4, Data.HeroPoint);
		Assert.True(SingletonMonoBehaviour<UnityAds>.Instance.IsAdsSuccess());
		// event_1 carries flag True for a rewarded ad that was watched to the end.
		Assert.True(Logged("analytics event_1 value=-1 flag=True"));
		// ★は自動セーブ（タイミング 8）で SD_ORIGINAL_1_9 に書かれる
		Assert.Equal(new byte[] { 4, 0, 0, 0 }, File.ReadAllBytes(Path.Combine(saves, "SD_ORIGINAL_1_9")));
	}

	// ---- 3-6. the jobs run from the field (a new game as the player starts it) ---------------------

	const string FIELD = "FieldUI/Canvas_Field/";
	const string HERO = "FieldUI/Canvas_HeroPoint/";
	const string CAPTURE = "FieldUI/Canvas_Capture/";

	/// <summary>New Game on the title up to the field (the storage permission given), the start event's
	/// message read (the field UI is on then).</summary>
	static string NewGame()
	{
		// Each field test starts from the title with a fresh folder, which is returned for file
		// checks.
		string saves = FieldRun.NewGame("Hero", false);
		// The ads tests rely on the field's ads button being usable at the start of a new game.
		Assert.True(Engine.FindPath(FIELD + "AdsButton").GetComponent<UnityEngine.UI.Button>().IsInteractable());
		return saves;
	}

	static bool Interactable(string path)
	{
		// Throws if the path or the Button is missing, so a wrong path fails loudly instead of
		// reading as false.
		return Engine.FindPath(path).GetComponent<UnityEngine.UI.Button>().IsInteractable();
	}

	static string Message()
	{
		// The talk window's current line, used to tell which script branch ran.
		return Engine.FindPath("System/Canvas_Talk/Message").GetComponent<UnityEngine.UI.Text>().text;
	}

	[Fact]
	public void BelowThirtyStarsTheFieldAdsButtonShowsARewardedAdForAStarAndAtThirtyItIsNotOffered()
	{
		NewGame();
		// One below the cap: a single ad reaches 30, and any further offer must be refused.
		Data.HeroPoint = 29;
		// the dialog takes answers after its 3 s wait
		Run.Commands("click " + FIELD + "AdsButton", "wait 3.5");
		Assert.True(Run.Active(HERO + "ShowOnly"));
		Assert.True(Interactable(HERO + "ShowOnly/Yes"));
		Run.Commands("click " + HERO + "ShowOnly/Yes", "wait 0.5");
		// Exactly one ad over the whole test; the same check at the end proves the later Yes click
		// did nothing.
		Assert.Single(Engine.Output, l => l.Contains("ad rewardedVideo shown"));
		Assert.Equal(30, Data.HeroPoint);
		// The dialog text ends with the new count, 30.
		Assert.EndsWith("：30", Engine.FindPath(HERO + "ShowOnly/Text").GetComponent<UnityEngine.UI.Text>().text);

		// 30 ★：見られない（閉じて開き直しても）
		Assert.False(Interactable(HERO + "ShowOnly/Yes"));
		Run.Commands("tap", "wait 0.2", "click " + HERO + "ShowOnly/No", "wait 0.5");
		Assert.False(Run.Active(HERO + "ShowOnly"));
		// Reopening the dialog keeps Yes disabled at 30, so the click on it shows no ad.
		Run.Commands("click " + FIELD + "AdsButton", "wait 3.5", "click " + HERO + "ShowOnly/Yes", "wait 0.5");
		Assert.False(Interactable(HERO + "ShowOnly/Yes"));
		Assert.Single(Engine.Output, l => l.Contains("ad rewardedVideo shown"));
		Assert.Equal(30, Data.HeroPoint);
	}

	/// <summary>Talks to the sage (map 2, from the start: left, down) with the keys and picks the ★ heal.</summary>
	static void SageStarHeal(bool walk)
	{
		// With walk false the hero stays where the first call left him, next to the sage.
		if (walk)
			foreach (string k in new[] { "LeftArrow", "DownArrow" }) Run.Commands("key " + k, "wait 0.4");
		// Return starts the talk, the tap moves past its first line, and Button5 picks the star
		// heal. The 3.5 s wait covers the dialog's delay before it takes answers.
		Run.Commands("key Return", "wait 1", "tap", "wait 0.5",
			"click System/Canvas_Select/Button5", "wait 3.5");
		// Window is the Yes/No star dialog that a script opens, not the ShowOnly ads dialog.
		Assert.True(Run.Active(HERO + "Window"));
	}

	[Fact]
	public void TheStarDialogOfAScriptTakesTheStarsOnYesAndRunsTheOtherBranchOnNoOrTooFewStars()
	{
		NewGame();
		HardKeyManager.Instance.IsProc = true;	// the keys walk (as the menu's key setting does)
		OriginalGameData dt = Data;
		// From 1 star, Yes leaves 0, which the next round uses to test having too few stars.
		dt.HeroPoint = 1;
		// HP at 1 makes the heal visible as a jump to max HP.
		dt.SetPartyHp(1);

		SageStarHeal(true);
		Assert.True(Interactable(HERO + "Window/Yes"));
		Run.Commands("click " + HERO + "Window/Yes", "wait 1");
		Assert.False(Run.Active(HERO + "Window"));
		Assert.Equal(0, dt.HeroPoint);
		Assert.Equal(dt.GetPartyMaxHP(), dt.GetPartyHP());
		Assert.Equal("星光治好了你们的伤。", Message());
		Run.Commands("tap", "wait 1");

		// ★が足りない：はいは押せず、いいえでもう一方へ
		dt.SetPartyHp(1);
		SageStarHeal(false);
		// At 0 stars Yes is disabled, so No is the only way on and runs the other branch.
		Assert.False(Interactable(HERO + "Window/Yes"));
		Run.Commands("click " + HERO + "Window/No", "wait 1");
		Assert.Equal("那就下次吧。", Message());
		// The other branch changes neither HP nor stars.
		Assert.Equal(1, dt.GetPartyHP());
		Assert.Equal(0, dt.HeroPoint);
		Run.Commands("tap", "wait 1");
		Assert.False(Run.Active("System/Canvas_Talk"));
	}

	/// <summary>From the start: the chest on the right (the key), the field item above, the gate, the exit
	/// beyond it (a map change to map 3).</summary>
	static void LeaveTheVillage()
	{
		HardKeyManager.Instance.IsProc = true;
		// Right to the chest and Return to take the key, left and up to the field item and Return,
		// then up through the gate to the exit.
		foreach (string k in new[] { "RightArrow", "Return", "LeftArrow", "UpArrow", "UpArrow", "Return", "UpArrow", "UpArrow", "UpArrow" })
			Run.Commands("key " + k, "wait 0.5");
		// Gives the map change time to finish before the map id is read.
		Run.Commands("wait 3");
		Assert.Equal(3, Data.UserMapID);
	}

	[Fact]
	public void TheInterstitialAdShowsOnAMapChangeForAPlayerWithoutPremiumOnly()
	{
		NewGame();
		// ★のダイアログのショップボタンから購入の確認へ：はいはストアへ行き、払われない
		Run.Commands("click " + FIELD + "AdsButton", "wait 3.5", "click " + HERO + "Shop/Shop", "wait 0.2",
			"click " + HERO + "ShopDialog/ButtonSpace/Yes", "wait 1");
		// The star dialog's shop path also reaches the store and fails unpaid.
		Assert.True(Logged("billing: purchase of " + ADS_DELETE_ITEM + " failed"));
		Assert.False(Data.IsPremium());
		// Both dialogs are closed before walking, or the keys would not move the hero.
		Run.Commands("click " + HERO + "ShopDialog/ButtonSpace/No", "wait 0.2", "click " + HERO + "ShowOnly/No", "wait 0.5");
		LeaveTheVillage();
		Assert.True(Logged("admob interstitial"));
		// The closed line shows the interstitial ran to completion on the map change.
		Assert.True(Logged("admob interstitial YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID closed"));

		// プレミアム（★のダイアログの購入ボタンから）：広告は出ない
		NewGame();
		try
		{
			jp.priritec.BillingUtility.TestMarkBought(ADS_DELETE_ITEM);
			// Buy in the star dialog's shop goes to the store, which now reports the item as
			// bought.
			Run.Commands("click " + FIELD + "AdsButton", "wait 3.5", "click " + HERO + "Shop/Buy", "wait 1");
			Assert.True(Data.IsPremium());
			Assert.False(Run.Active(HERO + "ShowOnly"));
			// With premium, both the ads dialog and the field's ads button are hidden.
			Assert.False(Run.Active(FIELD + "AdsButton"));
		}
		finally
		{
			ForgetBought();
		}
		LeaveTheVillage();
		// No interstitial line at all for a premium player.
		Assert.False(Logged("admob interstitial"));
	}

	static string[] Pictures(string saves)
	{
		// Kept shots land under Pictures/Screenshots in the save folder; a missing folder means
		// none were kept.
		string dir = Path.Combine(saves, "Pictures", "Screenshots");
		return Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
	}

	[Fact]
	public void TheCameraIconTakesAScreenshotThatIsSavedToThePicturesSharedOrDeleted()
	{
		string saves = NewGame();
		// A shot is first written under this fixed name in the save folder, then moved on OK or
		// removed on delete.
		string shot = Path.Combine(saves, "tokeitou.png");
		// アイコンを押したまま横に引く（75 px 以上）と撮り、確認を出す
		Run.Commands("drag " + CAPTURE + "CameraArea 90", "wait 2");
		Assert.True(File.Exists(shot));
		Assert.True(Run.Active(CAPTURE + "CaptureSpace"));
		Assert.Equal("已保存截图", Engine.FindPath(CAPTURE + "CaptureSpace/Window/Text").GetComponent<UnityEngine.UI.Text>().text);
		// A sprite on the preview shows that the captured image was loaded.
		Assert.NotNull(Engine.FindPath(CAPTURE + "CaptureSpace/CaptureFrame/CaptureImage").GetComponent<UnityEngine.UI.Image>().sprite);

		Run.Commands("click " + CAPTURE + "CaptureSpace/Window/ButtonSpace/SNS", "wait 0.2");
		// The share line carries the path of the shot, which still exists while the dialog is
		// open.
		Assert.True(Logged("share: text=#短篇RPG\u00A0#永夜钟塔 url= http://share.example/j/sample image=" + shot));
		Run.Commands("click " + CAPTURE + "CaptureSpace/Window/ButtonSpace/OK", "wait 1");
		// OK moves the shot into Pictures under a tokeitou_ prefix, and the temporary png is gone.
		string saved = Assert.Single(Pictures(saves));
		Assert.StartsWith("tokeitou_", Path.GetFileName(saved));
		Assert.False(File.Exists(shot));
		Assert.False(Run.Active(CAPTURE + "CaptureSpace"));

		// もう一枚：戻る→削除の確認→はい
		Run.Commands("drag " + CAPTURE + "CameraArea 90", "wait 2",
			"click " + CAPTURE + "CaptureSpace/Window/ButtonSpace/Back", "wait 0.2");
		// Back asks for confirmation before the shot is discarded.
		Assert.True(Run.Active(CAPTURE + "CaptureSpace/DeleteCheck"));
		Run.Commands("click " + CAPTURE + "CaptureSpace/DeleteCheck/Window/ButtonSpace/Yes", "wait 0.5");
		Assert.False(File.Exists(shot));
		// Still a single picture: the deleted shot never reached Pictures.
		Assert.Single(Pictures(saves));
		Assert.False(Run.Active(CAPTURE + "CaptureSpace"));
	}

	[Fact]
	public void AShortPullTakesNoScreenshot()
	{
		string saves = NewGame();
		// 60 px is under the threshold, so no file is written and no dialog opens.
		Run.Commands("drag " + CAPTURE + "CameraArea 60", "wait 2");
		Assert.False(File.Exists(Path.Combine(saves, "tokeitou.png")));
		Assert.False(Run.Active(CAPTURE + "CaptureSpace"));
	}

	[Fact]
	public void WithoutTheStoragePermissionTheCameraAsksForItFirst()
	{
		// 保存した後、端末の設定で保存の権限を取り消してから「つづきから」
		string saves = NewGame();
		// Saving first makes Continue available after the restart.
		Data.ProcAutoSave(4);
		Run.Commands("wait 0.1");
		// The granted permission is recorded in permissions.txt; deleting it revokes the
		// permission between runs.
		File.Delete(Path.Combine(saves, "permissions.txt"));
		Boot(saves);
		// Continue, a wait for the field to load, then a tap past its first message.
		Run.Commands("tap", "wait 1", "click TitleUI/CanvasTitle/ButtonSpace/Continue", "wait 3", "tap", "wait 1");
		Assert.Equal(Scenes.FIELD, Engine.ActiveScene);
		Assert.False(Run.Active(CAPTURE + "CameraArea"));
		// Without the permission, a not-permitted icon replaces the camera area.
		Assert.True(Run.Active(CAPTURE + "CaptureNotPermit"));
		Run.Commands("click " + CAPTURE + "CaptureNotPermit", "wait 0.2");
		Assert.True(Run.Active(CAPTURE + "PermissionCheck"));
		Run.Commands("click " + CAPTURE + "PermissionCheck/Window/ButtonSpace/Yes", "wait 0.5");
		// Granting is logged, and the field's camera area returns without a restart.
		Assert.True(Logged("permission android.permission.WRITE_EXTERNAL_STORAGE granted"));
		Assert.False(Run.Active(CAPTURE + "PermissionCheck"));
		Assert.False(Run.Active(CAPTURE + "CaptureNotPermit"));
		Assert.True(Run.Active(CAPTURE + "CameraArea"));
	}

	// ---- 7. reminder ----------------------------------------------------------------------------

	static string[] Reminders(string saves)
	{
		// fb_message.txt: the first line holds the notification switch, and any further line is a
		// scheduled reminder.
		string path = Path.Combine(saves, "fb_message.txt");
		return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
	}

	[Fact]
	public void PausingSchedulesTheChapterTeaserAndResumingOrTurningNotificationsOffRemovesIt()
	{
		string saves = Boot();
		OriginalGameData dt = Data;
		dt.UserChapterSmall = 0;
		// Chapter 0 selects teaser chSStr[0, 0]; %r is dropped here, and its newlines become
		// spaces in the file line.
		string teaser = dt.chSStr[0, 0].Replace("%r", "");

		Engine.SendApplicationEvent("OnApplicationPause", true);
		string[] lines = Reminders(saves);
		// A pause with notifications on writes the switch line plus one reminder.
		Assert.Equal(2, lines.Length);
		Assert.Equal("fcm on", lines[0]);
		Assert.EndsWith("\t永夜钟塔\t" + teaser.Replace('\n', ' '), lines[1]);

		Engine.SendApplicationEvent("OnApplicationPause", false);
		// Resuming removes the reminder and leaves only the switch line.
		Assert.Single(Reminders(saves));

		Engine.SendApplicationEvent("OnApplicationQuit");
		// Quitting schedules the reminder the same way a pause does.
		Assert.Equal(2, Reminders(saves).Length);

		// 設定で通知を切る（メニューと同じ呼び出し）：予約は消え、以後は予約されない
		dt.SysFCM = false;
		// UpdateSysFCM applies the switch at once, rewriting the file to the off line with no
		// reminder.
		dt.UpdateSysFCM();
		Assert.Equal(new[] { "fcm off" }, Reminders(saves));
		Engine.SendApplicationEvent("OnApplicationPause", true);
		// While notifications are off, a later pause adds nothing.
		Assert.Equal(new[] { "fcm off" }, Reminders(saves));
	}

	[Fact]
	public void NoReminderBeforeAnyChapterOrAfterTheGameIsCleared()
	{
		string saves = Boot();
		Engine.SendApplicationEvent("OnApplicationPause", true);
		// At most one line: the switch line may be written, but no reminder.
		Assert.True(Reminders(saves).Length <= 1);

		Data.UserChapterSmall = 0;
		// A cleared game blocks the reminder even with a chapter set.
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
		// Sync corresponds to vSyncCount 1 and HalfSync to 2.
		Assert.Equal(1, QualitySettings.vSyncCount);

		// メニューの設定と同じ呼び出し
		Data.SysFpsLow = true;
		Data.UpdateFpsLow();
		Assert.Equal(FPSManager.eSyncType.HalfSync, fps.FrameRateSyncType);
		Assert.Equal(2, QualitySettings.vSyncCount);
		// This save call writes the setting; the restart below reads it back.
		Data.ProcAutoSave(-1, 0, 0, false);
		Run.Commands("wait 0.1");

		Boot(saves);
		Assert.True(Data.SysFpsLow);
		// After the restart the half sync is in force from the loaded data, without any call to
		// UpdateFpsLow.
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
		// 3 分：端数を捨てる時計なら 2 秒以上遅れる
		for (int i = 0; i < 180 * 60; i++)
		{
			// 10800 steps are three minutes only if one Step is 1/60 s, which the range check
			// below assumes.
			Engine.Step();
			dt.UpdatePlayTime();
		}
		int played = dt.UserPlayTime - before;
		// Accepts 179 or 180, allowing one second at the boundary.
		Assert.InRange(played, 179, 180);
		dt.ProcAutoSave(0);
		Run.Commands("wait 0.1");

		Boot(saves);
		// The saved play time must come back exactly after the restart.
		Assert.Equal(before + played, Data.UserPlayTime);
	}
}
