using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdMobManager : SingletonMonoBehaviour<AdMobManager> {
    private const string INTERSTITIAL_ID_ANDROID = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
    public const string OBJECT_NAME = "admob";

    private bool IsProc = false;

    private InterstitialAd _interstitial;

    private Action callback = null;

    private bool IsNowInterstitialShow = false;

    #region 初期化
    void Awake() {
        CheckInstance();
    }

    // Use this for initialization
    void Start() {
        Initialize();
        RequestInterstitial();
    }

    private void Initialize() {
        IsNowInterstitialShow = false;
        CheckCanAdMob();
    }

    private void CheckCanAdMob() {
        IsProc = false;
        #if UNITY_ANDROID && !UNITY_EDITOR
                IsProc = true;
        #endif
    }

    private bool IsCheckProc() {
        return IsProc;
    }
    #endregion

    public void RequestInterstitial() {
        if(!IsCheckProc()) { return; }

        string adUnitId = GetInterstitialID();
        if(string.IsNullOrEmpty(adUnitId)) { return; }

        // AdMob用
        if(_interstitial != null) {
            _interstitial.Destroy();
        }
        _interstitial = new InterstitialAd(adUnitId);
        IsNowInterstitialShow = false;
        // Called when the ad is closed.
        _interstitial.OnAdClosed += (object sender, EventArgs args) => {
            _interstitial.Destroy();
            RequestInterstitial();
            IsNowInterstitialShow = false;
        };

        AdRequest request = new AdRequest.Builder().Build();
        _interstitial.LoadAd(request);
    }

    private string GetInterstitialID() {
		 return INTERSTITIAL_ID_ANDROID;
    }

    public static void DisplayInterstitial(Action _cb = null) {
        AdMobManager.Instance.displayInterstitial(_cb);
    }

    public static bool IsNowInterstitialDisplay() {
        return AdMobManager.Instance.IsNowInterstitialShow;
    }

    private void displayInterstitial(Action _cb = null) {
        if(!IsCheckProc()) { return; }

		callback = _cb;

		// AdMob用
		if(_interstitial.IsLoaded()) {
			IsNowInterstitialShow = true;
            _interstitial.Show();
			if(callback != null) callback();
		} else {
			if(callback != null) callback();
		}
    }
}
