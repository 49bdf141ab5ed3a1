/*
 * Plays a Unity Ads rewarded video and hands out a reward when it finishes. Start initializes the
 * SDK when the platform supports it. ShowAds checks that an ad can play, disables UI input, resets
 * the result flags and stores a success callback. HandleShowResult then re-enables input after any
 * result. On a finished ad it adds one HeroPoint, runs the callback, autosaves and sends
 * analytics; on a skipped or failed ad it shows a message. IsAdsSuccess reports the result of the
 * last play.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UserLibrary;

public class UnityAds : SingletonMonoBehaviour<UnityAds> {
    public const string OBJECT_NAME = "UnityAdsObject";

    private const bool TEST_MODE = false;

    private const string ANDROID_GAME_ID = "YOUR_ANDROID_GAME_ID";
    private const string IOS_GAME_ID = "YOUR_IOS_GAME_ID";
    private const string ANDROID_ADS_ID = "rewardedVideo";
    private const string IOS_ADS_ID = "rewardedVideo";


    private bool IsInit; //  Unity Ads初期化済み
    private bool IsPlaying; // 再生中
    private bool IsEnded; // 再生完了
    private bool IsSuccess; // 報酬受け取り成功
    private bool IsSkiped; // 広告スキップ
    private bool IsFailed; // 再生失敗
    System.Action SuccessAction;  // 正常にReward取得時に行う処理

    private const string CAN_NOT_SHOW_MESSAGE = "无法下载广告";
    private const string SHOW_SKIPED_MESSAGE = "動画広告が最後まで再生されなかったので\n報酬を受け取ることが出来ません";
    private const string SHOW_FAILED_MESSAGE = "動画広告の再生に失敗しましたので\n報酬を受け取ることが出来ません";
    private const string SHOW_SUCCESS_MESSAGE = "<color=#FFFF00>★ </color>を１取得しました！";

    private const int GET_POINT_VALUE = 1;

    #region 初期化.
    /// <summary>
    /// Returns the Android game ID on every platform; GetPlacementID likewise returns the Android
    /// placement.
    /// </summary>
    private string GetGameID()
    {
        return ANDROID_GAME_ID;
    }

    private string GetPlacementID()
    {
        return ANDROID_ADS_ID;
    }

    void Awake() {
        CheckInstance();
    }

    // Use this for initialization
    void Start() {
        if(Advertisement.isSupported) {
            Advertisement.Initialize(GetGameID(), TEST_MODE);
            // IsInit stays false on unsupported platforms, which makes every ShowAds call fall
            // into the cannot-show branch.
            IsInit = true;
        }
    }
    #endregion

    #region 広告再生
    // 広告が再生可能かどうか確認.
    private bool CanAdsShow() {
        // Checking IsPlaying blocks a second show while a video is still open.
        return IsInit && !IsPlaying && Advertisement.IsReady();
    }

    // 広告を再生.
    public void ShowAds(System.Action _successAction = null) {
        if(!CanAdsShow()) {
            // Leaves the flags and the stored SuccessAction as they were.
            ShowSystemMessage(CAN_NOT_SHOW_MESSAGE, SingletonMonoBehaviour<SeList>.Instance.CanselSe.GetName());
            return;
        }
        // Input stays off until HandleShowResult runs.
        SingletonMonoBehaviour<UIManager>.Instance.EventSystemDisable();
        InitShowBefore();
        // Each call replaces the callback, and it is never cleared afterwards.
        SuccessAction = _successAction;

        var options = new ShowOptions { resultCallback = HandleShowResult };
        Advertisement.Show(GetPlacementID(), options);
    }

    // 変数初期化.
    public void InitShowBefore() {
        IsPlaying = true;
        IsEnded = false;
        IsSuccess = false;
        IsSkiped = false;
        IsFailed = false;
    }

    // 広告再生終了時.
    private void HandleShowResult(ShowResult _result) {
        IsPlaying = false;
        IsEnded = true;
        switch(_result) {
            case ShowResult.Finished:
                // Fetched inside the Finished case only, so other results never touch game data.
                OriginalGameData ogd = SingletonMonoBehaviour<OriginalGameData>.Instance;
                IsSuccess = true;
                //HeroPoint値を増やす
                ShowSystemMessage("获得了1颗<color=#FFFF00>★\u00A0</color>！", SingletonMonoBehaviour<SeList>.Instance.ButtonDefault.GetName());
                ogd.HeroPoint = ogd.HeroPoint + GET_POINT_VALUE;
                // Runs after the point is added and before the autosave, so the save includes
                // whatever the callback changed.
                if(SuccessAction != null) {
                    SuccessAction();
                }
                ogd.ProcAutoSave(8, 1, 9, true);
                SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend(1, -1, true);
                break;
            case ShowResult.Skipped:
                IsSkiped = true;
                ShowSystemMessage("您没有看完广告，\n所以无法获取报酬", SingletonMonoBehaviour<SeList>.Instance.CanselSe.GetName());
                break;
            case ShowResult.Failed:
                IsFailed = true;
                ShowSystemMessage("没能成功播放广告\n所以无法获取报酬", SingletonMonoBehaviour<SeList>.Instance.CanselSe.GetName());
                break;
        }
        // Placed after the switch so input returns for every result.
        SingletonMonoBehaviour<UIManager>.Instance.EventSystemEnable();
    }

    private void ShowSystemMessage(string _str, string _seName) {
        GEvent.Instance.SetSystemMessage(false, _str, true);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(_seName);
    }

    // 広告の視聴結果取得用.
    public bool IsAdsSuccess() {
        // True only after a finished video, and false again from the next ShowAds, because
        // InitShowBefore clears the flags.
        return !IsPlaying && IsEnded && IsSuccess;
    }

    #endregion
}
