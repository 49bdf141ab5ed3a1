/*
 * Applies a frame-rate sync mode, target frame rate and time scale at startup, and counts frames
 * over one-second real-time windows to show the rate in a UI text. The Update* methods push the
 * serialized settings to Unity and can also be run from the inspector's context menu;
 * ChangeTargetFrameRate and ChangeTimeScale set a value and push it in one call.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class FPSManager : SingletonMonoBehaviour < FPSManager > {
	
	[SerializeField] public bool IsFpsShow;
	[SerializeField] private Text FpsText;

	[Tooltip( "FPSの計測を行うかどうかの判定です。")]
	[SerializeField] private bool isEnable = true;
	public bool IsEnable {
		get { return this.isEnable; }
		set { this.isEnable = value; }
	}

	/// <summary>
	/// FPSを同期させる方法
	/// </summary>
	public enum eSyncType {
		NonSync = 0,			// 設定したFPS値を使用する（同期しない）
		Sync = 1,			// ディスプレイの更新に合わせる
		HalfSync = 2,		// ディスプレイの更新の半分の値を使用する（30FPS）
		/// <summary>
		/// Values are cast straight to QualitySettings.vSyncCount: 0 turns vsync off, 1 waits for
		/// every refresh, 2 for every second one.
		/// </summary>
		ePerformanceFirst = NonSync, eNormal = Sync, ePowerSave = HalfSync,	// 別名（OriginalGameData が使用）
	}

	[Tooltip( "FrameRateの同期設定を選択してください。\nNonSync：設定したFPS値を使用\nSync：ディスプレイの更新に合わせる（60FPS？）\nHalfSync：ディスプレイの更新の半分の値を使用（30FPS？）\nプレイ中に値を変更した場合は、\n右クリックから Update を選択してください。")]
	[SerializeField, ContextMenuItem( "Update", "UpdateFrameRateSyncCount")] private eSyncType frameRateSyncType = eSyncType.Sync;
	public eSyncType FrameRateSyncType {
		get { return this.frameRateSyncType; }
		set { this.frameRateSyncType = value; }
	}
	public void UpdateFrameRateSyncCount() {
		QualitySettings.vSyncCount = (int)this.FrameRateSyncType;
	}

	[Tooltip( "FPSの目標値を設定してください。\nFrameRateSyncType が NonSync 以外の時は使用されません。\nプレイ中に値を変更した場合は、\n右クリックから Update を選択してください。")]
	[SerializeField]
	[Range( 1, 240)]
	[ContextMenuItem( "Update", "UpdateTargetFrameRate")] private int targetFrameRate = 30;
	public int TargetFrameRate {
		get { return this.targetFrameRate; }
		set { this.targetFrameRate = value; }
	}
	private void UpdateTargetFrameRate() {
		// The target frame rate is set only in NonSync; in the other modes this call changes
		// nothing.
		if( this.FrameRateSyncType == eSyncType.NonSync) {
			Application.targetFrameRate = this.TargetFrameRate;
		}
	}

	[Tooltip( "ゲームスピードを設定してください。\n1.0が等速で、値を下げるとゲームがスローになっていきます。\nプレイ中に値を変更した場合は、\n右クリックから Update を選択してください。")]
	[SerializeField]
	[Range( 0.0f, 1.0f)]
	[ContextMenuItem( "Update", "UpdateTimeScale")] private float gameSpeed = 1.0f;
	public float GameSpeed {
		get { return this.gameSpeed; }
		private set { this.gameSpeed = value; }
	}
	private void UpdateTimeScale() {
		Time.timeScale = this.GameSpeed;
	}

	private int FrameCount { get; set; }
	private float NextTime { get; set; }
	public float Duration { get; set; }

	void Awake() {
		this.CheckInstance();	// インスタンスチェック

		// Forces Sync over the inspector value, so at startup the target frame rate is not
		// applied.
		this.FrameRateSyncType = eSyncType.Sync;
		this.UpdateFrameRateSyncCount();
		this.UpdateTargetFrameRate();
		this.UpdateTimeScale();
		this.FrameCount = 0;
		this.NextTime = Time.realtimeSinceStartup + 1.0f;
		this.Duration = 0f;
	}

	void Update() {	// 毎フレーム呼ばれる

		// Adds scaled frame time even when measuring is off, and stops growing while timeScale is
		// 0.
		this.Duration += Time.deltaTime;

		if( !this.IsEnable) { return; }

		this.FrameCount++;
		// realtimeSinceStartup ignores timeScale, so the count is frames per real second. Adding 1
		// to NextTime keeps the windows on whole seconds; after a stall of over a second, the next
		// frames each close a window until it catches up.
		if( Time.realtimeSinceStartup >= this.NextTime) {

			if( this.IsFpsShow) {
				this.FpsText.text = "FPS : " + this.FrameCount;
			} else {
				this.FpsText.text = string.Empty;
			}
			this.FrameCount = 0;
			this.NextTime += 1.0f;
		}
	}

	public void ChangeTargetFrameRate( int _value) {
		this.TargetFrameRate = _value;
		this.UpdateTargetFrameRate();
	}

	/// <summary>
	/// No clamping here, unlike the inspector's 0–1 range.
	/// </summary>
	public void ChangeTimeScale( float _value) {
		this.GameSpeed = _value;
		this.UpdateTimeScale();
	}
}
