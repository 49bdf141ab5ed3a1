/*
 * Pools effect views and drives their playback. CreateEffect either reuses a handle whose view is
 * no longer showing or clones a new view holder. It places an effect prefab under the holder, sets
 * speed, scale, depth and start delay from the effect data row, and leaves the effect hidden and
 * stopped with IsWaiting set; PlayWaitingAnimetion later shows and plays it. Callers keep the
 * returned handle, and IndexList maps each handle to the view's current ViewList position, with -1
 * marking a free handle; DataClear keeps that mapping valid when views are removed. The effect's
 * end callback frees a view for reuse, its user-data callback turns animation markers into sound,
 * damage numbers, shake, flash or event unlock, and LateUpdate moves tracked views after their
 * target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : SingletonMonoBehaviour<EffectManager> {	// Effectシーン管理クラス
	/* External */
	// 生成用の親オブジェクト
	[SerializeField] private GameObject effectView;
	/// <summary>
	/// Prefab cloned by CreateEffect as the holder of each new view; the clone is parented to this
	/// manager with its local transform kept.
	/// </summary>
	public GameObject EffectView {
		get { return this.effectView; }
		set { this.effectView = value; }
	}

	// EffectDataデータ
	[SerializeField] public EffectData EffectDataSC;

	/* Cash */
	// ビューのリスト
	[SerializeField] private List <EffectViewClass> viewList = new List <EffectViewClass> ();
	private List <EffectViewClass> ViewList {
		get { return this.viewList; }
		set { this.viewList = value; }
	}
	/// <summary>
	/// Takes a handle returned by CreateEffect, not a ViewList position, and translates it through
	/// IndexList, so the handle must still map to a live view.
	/// </summary>
	public EffectViewClass GetViewList( int _index ) { return this.ViewList [this.IndexList [_index]]; }

	/// <summary>
	/// Per-view state: the holder object, the flags read by the manager's play, pause and tracking
	/// loops, and the offset used to follow a tracking target.
	/// </summary>
	[Serializable]
	public class EffectViewClass {
		// 実体化したオブジェクト
		[SerializeField] private GameObject viewObject;
		public GameObject ViewObject {
			get { return this.viewObject; }
			set { this.viewObject = value; }
		}

		// 表示ステータス
		[SerializeField] private bool isView;
		public bool IsView {
			get { return this.isView; }
			set { this.isView = value; }
		}

		// 再生待ちステータス
		[SerializeField] private bool isWaiting;
		public bool IsWaiting {
			get { return this.isWaiting; }
			set { this.isWaiting = value; }
		}

		// 再生までの遅延
		[SerializeField] private float delayTime;
		public float DelayTime {
			get { return this.delayTime; }
			set { this.delayTime = value; }
		}

		// バトル判定
		[SerializeField] public bool IsBattle = true;

		// エフェクト用のイベントロックフラグ
		public bool IsEventWait = true;

		// シーン判定
		[SerializeField] public int SceneKind;

		// 一時停止フラグ
		public bool IsPause;

		// トラッキングフラグ
		public bool IsTraking;

		// トラッキング対象
		public Transform TrakingTarget;
		/// <summary>
		/// The Prev fields hold the target's last seen x and y so TrakingProc can skip frames where
		/// it has not moved; TrakingX and TrakingY hold the fixed target-to-view offset captured by
		/// TrakingSet.
		/// </summary>
		private bool IsTrakingPause;
		private int TrakingKind;
		private float TrakingPrevPosX;
		private float TrakingPrevPosY;
		private float TrakingX;
		private float TrakingY;

		/// <summary>
		/// CreateEffect passes only the object, so these defaults apply and are then overwritten
		/// there; IsEventWait starts true and tracking starts off.
		/// </summary>
		public EffectViewClass(	GameObject _obj,
								bool _isView = false, bool _isWait = false, float _delay = 0, bool _isBattle = true, int _sceneKind = SCENE_KIND_ALL ) {
			// コンストラクタ
			this.ViewObject = _obj;

			this.IsView = _isView;
			this.IsWaiting = _isWait;
			this.DelayTime = _delay;
			this.IsBattle = _isBattle;
			this.SceneKind = _sceneKind;

			this.IsEventWait = true;
			this.IsPause = false;
			this.IsTraking = false;
			this.TrakingTarget = null;
		}

		// シーンKIND判定
		public bool IsCheckSceneKind( int _sceneKind ) {
			// Either side being SCENE_KIND_ALL matches, so a call with ALL reaches every view and
			// a view tagged ALL answers every call; a FIELD view checked against BATTLE gives
			// false.
			if( _sceneKind == SCENE_KIND_ALL) { return true; }
			if( this.SceneKind == SCENE_KIND_ALL) { return true; }
			if( this.SceneKind == _sceneKind) { return true; }
			return false;
		}

		// トラッキング対象を求める
		private void GetTrakingTarget() {
			// Only TRAKING_KIND_CAMERA resolves a target, the main camera; TrakingSet and
			// TrakingProc read the target's position, so the kind must be one handled here.
			switch( this.TrakingKind) {
				case TRAKING_KIND_CAMERA:	// カメラで固定
					this.TrakingTarget = null;
					this.TrakingTarget = Camera.main.transform;
					break;
			}
		}
		// トラッキング設定
		public void TrakingSet( int _kind) {
			this.IsTraking = true;
			this.IsTrakingPause = false;

			this.TrakingTarget = null;
			this.TrakingKind = _kind;
			this.GetTrakingTarget();
			// The offset is target position minus view position: a target at (10, 0) and a view at
			// (4, 2) give an offset of (6, -2).
			this.TrakingPrevPosX = this.TrakingTarget.localPosition.x;
			this.TrakingPrevPosY = this.TrakingTarget.localPosition.y;

			this.TrakingX = this.TrakingPrevPosX - this.ViewObject.transform.localPosition.x;
			this.TrakingY = this.TrakingPrevPosY - this.ViewObject.transform.localPosition.y;
		}
		// トラッキング解除
		public void TrakingRelease() {
			this.IsTraking = false;
			this.TrakingTarget = null;
		}
		// トラッキング
		public void TrakingProc() {
			if( this.IsTrakingPause) { return; }
			// Only an unchanged x and y skip the update; z is never tracked.
			if( this.TrakingPrevPosX == this.TrakingTarget.localPosition.x) { 
				if( this.TrakingPrevPosY == this.TrakingTarget.localPosition.y) { return; }
			}
			this.TrakingPrevPosX = this.TrakingTarget.localPosition.x;
			this.TrakingPrevPosY = this.TrakingTarget.localPosition.y;
			// Keeps the captured offset: in the example above, the target moving to (12, 1) puts
			// the view at (6, 3), with z unchanged.
			this.ViewObject.transform.localPosition = new Vector3(
				this.TrakingPrevPosX - this.TrakingX,
				this.TrakingPrevPosY - this.TrakingY,
				this.ViewObject.transform.localPosition.z);
		}
		// トラッキング一時停止
		public void TrakingPauseOn() { this.IsTrakingPause = true; }
		// トラッキング再開
		public void TrakingPauseOff() {
			// The target is resolved again so a camera replaced during the pause is followed; the
			// previous position was not updated while paused, so the next TrakingProc moves the
			// view straight to the target's current position minus the old offset.
			this.GetTrakingTarget();
			this.IsTrakingPause = false;
		}
	}

	/* View Content */
	// Layerビュー設定群 
	[Header( "----- View Layer -----"), SerializeField] private float BattlePositionZ;
	/// <summary>
	/// Battle effects sit at BattlePositionZ, and field effects at FieldPositionZ plus a
	/// ViewLayerList entry chosen by the effect data, so ViewLayerList needs an entry for each
	/// layer index the data uses.
	/// </summary>
	[SerializeField] private float FieldPositionZ = -0.5f;
	[SerializeField] private float[] ViewLayerList;

	/* Multi */
	// 多段ヒット時の再生間隔
	[Header( "----- Multi -----"), SerializeField] private float mutilPlayDelayTime = 0.12f;
	public float MutiPlayDelayTime {
		get { return this.mutilPlayDelayTime; }
		set { this.mutilPlayDelayTime = value; }
	}

	/* Combo */
	// コンボ時の再生間隔
	[Header( "----- Combo -----"), SerializeField] private float comboDelayTime = 0.23f;
	/// <summary>
	/// Bounds of the random x and y jitter added to a combo effect's position; the defaults allow
	/// up to one unit either way on each axis.
	/// </summary>
	[SerializeField] private float comboRndPosMin = -1f;
	[SerializeField] private float comboRndPosMax = 1f;
	public float ComboDelayTime {
		get { return this.comboDelayTime; }
		set { this.comboDelayTime = value; }
	}
	public float ComboRndPosMin {
		get { return this.comboRndPosMin; }
		set { this.comboRndPosMin = value; }
	}

	public float ComboRndPosMax {
		get { return this.comboRndPosMax; }
		set { this.comboRndPosMax = value; }
	}

	/* Create */
	// パーツ名の先頭文字
	private const string VIEW_OBJECT_PATH = "View_";

	// ビューOBJECTストック用
	private List <int> IndexList = new List <int>();

	// エフェクトのプレハブパス
	private const string EFF_PREFAB_PATH = "Effects/";
		
	/* User Data */
	// シェイク時間
	[Header( "----- User Data -----"), SerializeField] private float EffectShakeTime = 0.5f;

	// フラッシュ時間
	[SerializeField] private float EffectFlashTime = 0.5f;

	// ユーザーデータ区分
	private const int USER_DATA_KIND_SE = 0;
	private const int USER_DATA_KIND_DAMAGE = 1;
	private const int USER_DATA_KIND_SHAKE = 2;
	private const int USER_DATA_KIND_FLASH = 3;
	private const int USER_DATA_KIND_EVENT_WAIT = 4;

	// 対象シーン区分
	public const int SCENE_KIND_ALL = 0;
	public const int SCENE_KIND_FIELD = 1;
	public const int SCENE_KIND_BATTLE = 2;
	/// <summary>
	/// DataClear with this value removes every view, since ALL matches every scene kind.
	/// </summary>
	public static class eEffectDataClearState { public const int First_TurnChange = SCENE_KIND_ALL; }	// DataClear の引数（全シーン分を消去）

	// トラッキング対象
	public const int TRAKING_KIND_CAMERA = 0;

	// 作成済み判断用
	private bool IsListCreate { get; set; }

	// トラッキングシーン状況
	public int TrakingSceneKind { get; set; }

	/// <summary>
	/// IsListCreate stays false until Start, so until then CreateEffect returns -1 and the bulk
	/// play, pause, clear and tracking calls do nothing; the handle-based calls have no such guard.
	/// </summary>
	private void Awake() {
		this.CheckInstance();	// インスタンスチェック

		this.IsListCreate = false;
	}

	private void Start() {
		// Views serialized without an object are bound to the child named View_ plus their list
		// position, so such a child must exist. These views are not entered in IndexList, so
		// CreateEffect never picks them for reuse.
		if( !this.IsListCreate) {
			int _max = this.ViewList.Count;
			for( int i = 0; i < _max; ++i) {
				if( this.ViewList [i].ViewObject == null) {
					this.ViewList [i].ViewObject = this.transform.Find( VIEW_OBJECT_PATH + i).gameObject;
				}
			}
			this.IsListCreate = true;
		}
		// LateUpdate tracking starts with field views; the public TrakingSceneKind selects which
		// scene kind is tracked after that.
		this.TrakingSceneKind = SCENE_KIND_FIELD;	// 初期値はフィールド
	}

	//ビュー
	private List <int> RemoveIndexList = new List <int>();
	/// <summary>
	/// Destroys and removes each view matching the scene kind, walking backwards so RemoveAt does
	/// not shift entries not yet visited; RemoveIndexList therefore holds the removed positions in
	/// descending order.
	/// </summary>
	public	void DataClear( int _sceneKind) {
		if( !this.IsListCreate) { return; }

		int _max = this.ViewList.Count;
		int i;
		
		this.RemoveIndexList.Clear();
		for( i = _max - 1; i >= 0; --i) {
			if( this.ViewList [i].IsCheckSceneKind( _sceneKind)) {
				Destroy(this.ViewList [i].ViewObject);
				this.ViewList.RemoveAt( i);
				this.RemoveIndexList.Add( i);
			}
		}

		// With no views left every handle is dropped, so handles issued earlier are no longer
		// valid and new handles start from 0.
		if( this.ViewList.Count == 0) {
			this.IndexList.Clear();
			return;
		}

		// Each surviving handle shifts down by the number of removed positions below it, and a
		// handle to a removed view becomes -1. With five views and positions 3 and 1 removed, a
		// handle to 4 becomes 2, one to 2 becomes 1, one to 3 becomes -1, and -1 stays -1.
		if( this.RemoveIndexList.Count > 0) {
			int _maxRemove = this.RemoveIndexList.Count;
			int _maxIndex = this.IndexList.Count;
			int j;
			for( i = 0; i < _maxIndex; ++i) {
				int _countRemove = 0;
				// j starts at the end of the descending list, so removals are visited in ascending
				// order and the loop can stop at the first one above the handle's target.
				for( j = _maxRemove - 1; j >= 0; --j) {
					if( this.IndexList [i] < this.RemoveIndexList [j]) { break; }
					// _countRemove is reset so the subtraction below leaves the -1 as it is.
					if( this.IndexList [i] == this.RemoveIndexList [j]) { this.IndexList [i] = -1; _countRemove = 0; break; }
					++_countRemove;
				}
				this.IndexList [i] -= _countRemove;
			}
		}
	}

	/// <summary>
	/// Forwards every argument unchanged to CreateEffect.
	/// </summary>
	public int CreateEffectDataList( int _id, Vector2 _pos, bool _isLoop, int _delayCount, int _comboCount, int _sceneKind, bool _isBattle = true, bool _isLost = true) {
		return(this.CreateEffect( _id, _pos, _isLoop, _delayCount, _comboCount, _sceneKind, _isBattle, _isLost));
	}

	/// <summary>
	/// Returns a handle for the *Index calls, or -1 before Start; _id selects the effect data row
	/// whose data array supplies prefab, animation, speed, scale, layer and z offset.
	/// </summary>
	public int CreateEffect( int _id, Vector2 _pos, bool _isLoop, int _delayCount, int _comboCount, int _sceneKind, bool _isBattle = true, bool _isLost = true) {
		if( !this.IsListCreate) { return -1; }
		// 通常エフェクト再生指示

		// cash
		sEffectData _cash = this.EffectDataSC.GetEffectData( _id);

		// 一時停止エフェクト整理
		int _index = -1;
		int _ioindex = -1;
		int _ioMax = this.ViewList.Count;
		int _IoListMax = this.IndexList.Count;
		int i;
		// Reuse search: the first handle whose view is in range and not showing wins, and that
		// same handle number is returned for the new effect.
		for( i = 0; i < _IoListMax; ++i) {
			if( this.IndexList[i] < 0) { continue; }
			if( this.IndexList[i] >= _ioMax) { continue; }
			if( !this.ViewList[this.IndexList[i]].IsView) {
				_index = this.IndexList[i];
				_ioindex = i;
				break;
			}
			continue;
		}

		// No free view, so a new holder is cloned from EffectView and appended; its position is
		// the last one.
		if( _index == -1) {
			GameObject iv = Instantiate( this.EffectView) as GameObject;
			iv.transform.SetParent( this.transform, false);
			this.ViewList.Add( new EffectViewClass( iv));
			_index = this.ViewList.Count - 1;
		}
		// Marked showing at once so later searches skip this view until PlayEnd clears the flag.
		this.ViewList [_index].IsView = true;

		// The effect prefab comes from data[7] and goes under the holder; scale and position are
		// set on the holder, not on the effect.
		GameObject eo = Instantiate( this.EffectDataSC.GetEffect( _cash.data [7])) as GameObject;
		eo.transform.SetParent( this.ViewList [_index].ViewObject.transform, false);
		Script_SpriteStudio_Root eff = eo.GetComponent< Script_SpriteStudio_Root>();

		// A new view needs a handle: IndexList is padded with -1 up to the view count, then the
		// first -1 slot is taken, or one is appended if none is free.
		if( _ioindex < 0) {
			_ioMax = this.ViewList.Count;
			if( _IoListMax < _ioMax) {
				while( this.IndexList.Count < _ioMax) { this.IndexList.Add( -1); }
				_IoListMax = this.IndexList.Count;
			}
			for( i = 0; i < _IoListMax; ++i) {
				if( this.IndexList [i] < 0) { _ioindex = i; break; }
			}
			if( _ioindex < 0) {
				_ioindex = _IoListMax;
				this.IndexList.Add( -1);
			}
		}
		// ListIndex stores the handle on the effect so PlayEnd and GetUserData can find the view
		// through IndexList.
		eff.ListIndex = _ioindex;
		this.IndexList [_ioindex] = _index;
		
		// Starts hidden and stopped; PlayWaitingAnimetion clears FlagHideForce and plays it.
		eff.FlagHideForce = true;
		eff.FlagAnimationStopInitial = true;

		eff.IndexAnimation = _cash.data [1];
		eff.FlagPingpong = false;
		// data[2] is a percentage: 150 gives 1.5 times speed.
		eff.RateSpeedInitial = _cash.data[2] / 100f;

		if( _isBattle && SingletonMonoBehaviour<DebugController>.Instance.IsDebugBattleSpeedEffect) {
			eff.RateSpeedInitial *= SingletonMonoBehaviour<DebugController>.Instance.DebugBattleSpeed;
		}
				
		// 0 for a looping effect, 1 for a single pass.
		eff.TimesPlay = _isLoop ? 0 : 1;

		// Battle scale is data[3] in thousandths and field scale is data[4] in ten-thousandths, so
		// 500 in battle gives 0.5; the holder's z scale is kept.
		float _scale = _isBattle ? ((float)_cash.data [3]) / 1000f : ((float)_cash.data [4]) / 10000f;
		this.ViewList [_index].ViewObject.transform.localScale = new Vector3 (_scale, _scale, this.ViewList[_index].ViewObject.transform.localScale.z);

		// With _isLost the end callback frees the view for reuse; without it the view stays marked
		// showing until RequestDestory installs the callback.
		if( _isLost) {
			eff.FunctionPlayEnd = this.PlayEnd;
		} else {
			eff.FunctionPlayEnd = null;
		}

		// ユーザーデータ受け取り
		eff.FunctionUserData = this.GetUserData;

		if( _comboCount > 0) {
			// 再生位置を振る
			_pos.x += UnityEngine.Random.Range( this.ComboRndPosMin, this.ComboRndPosMax);
			_pos.y += UnityEngine.Random.Range( this.ComboRndPosMin, this.ComboRndPosMax);
		}

		// Field effects add a per-layer depth from ViewLayerList[data[5]], and every effect adds
		// data[6] ten-thousandths, so 5 adds 0.0005.
		float _posZ = _isBattle ? this.BattlePositionZ : this.FieldPositionZ;
		if( !_isBattle) { _posZ += this.ViewLayerList [_cash.data [5]]; }
		// 位置はプレハブ元から引っ張る
		this.ViewList [_index].ViewObject.transform.localPosition = new Vector3(
			_pos.x, _pos.y, _posZ + ( (float)_cash.data[6] * 0.0001f));
		
		// Start delay in seconds: with the defaults, a delay count of 2 and a combo count of 1
		// give 2 × 0.12 + 1 × 0.23 = 0.47.
		this.ViewList [_index].DelayTime = _delayCount * this.MutiPlayDelayTime;
		this.ViewList [_index].DelayTime += _comboCount * this.ComboDelayTime;
		this.ViewList [_index].IsBattle = _isBattle;
		this.ViewList [_index].SceneKind = _sceneKind;

		// トラッキング解除
		this.ViewList [_index].TrakingRelease();
		
		// 一端アニメーション
		eff.AnimationPlay( -1, -1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
		// Playing and then stopping sets the animation up while hidden; IsWaiting makes it
		// eligible for PlayWaitingAnimetion, and earlier tracking and pause state on the reused
		// view is cleared.
		eff.AnimationStop();
		this.ViewList [_index].IsWaiting = true;
		this.ViewList [_index].IsEventWait = true;
		this.ViewList [_index].IsPause = false;
		// The handle, not the ViewList position.
		return( eff.ListIndex);
	}

	// 全てのエフェクトの再生
	public void PlayWaitingAllAnimetion( int _sceneKind) {
		// Walks ViewList positions directly, while the Index variant translates a handle first.
		if( !this.IsListCreate) { return; }
		int Max = this.ViewList.Count;
		for( int i = 0; i < Max; ++i) {
			this.PlayWaitingAnimetion( i, _sceneKind);
		}
		return;
	}

	public void PlayWaitingAnimetionIndex( int _index, int _sceneKind) {
		this.PlayWaitingAnimetion( this.IndexList [_index], _sceneKind);
		return;
	}

	private void PlayWaitingAnimetion( int _index, int _sceneKind) {
		// Only waiting views start, and IsWaiting is cleared first so a second call does not start
		// the same view again.
		if( !this.ViewList [_index].IsCheckSceneKind( _sceneKind)) { return; }
		if( this.ViewList [_index].IsWaiting) {
			this.ViewList [_index].IsWaiting = false;
			Script_SpriteStudio_Root m_eff = this.ViewList [_index].ViewObject.GetComponentInChildren<Script_SpriteStudio_Root>();	// エフェクトスクリプト
			EffectViewClass _view = this.ViewList [_index];
			// A delayed start runs in a coroutine and is skipped if by then the effect is
			// destroyed, the view is paused, or RequestDestory asked it to end; _view holds the
			// view object itself rather than a ViewList position.
			if( this.ViewList [_index].DelayTime > 0) {
				StartCoroutine( Util.DelayMethodTime( this.ViewList [_index].DelayTime, () => {
					if( m_eff == null || _view.IsPause || m_eff.StatusIsRequestPlayEnd) { return; }
					m_eff.FlagHideForce = false;
					m_eff.AnimationPlay( -1, -1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
			}));
			} else {
				m_eff.FlagHideForce = false;
				m_eff.AnimationPlay( -1, -1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
			}
		}
	}

	/// <summary>
	/// // 一時停止
	/// </summary>
	/// <param name="_sceneKind"></param>
	public void PauseOn( int _sceneKind) {
		if( !this.IsListCreate) { return; }
		int Max = this.ViewList.Count;
		for( int i = 0; i < Max; ++i) {
			this.PauseOn( i, _sceneKind);
		}
		return;
	}
	public void PauseOnIndex( int _index, int _sceneKind) {
		this.PauseOn( this.IndexList [_index], _sceneKind);
		return;
	}

	/// <summary>
	/// // 一時停止再開
	/// </summary>
	/// <param name="_sceneKind"></param>
	public void PauseOff( int _sceneKind) {
		if( !this.IsListCreate) { return; }
		int Max = this.ViewList.Count;
		for( int i = 0; i < Max; ++i) {
			this.PauseOff( i, _sceneKind);
		}
		return;
	}
	public void PauseOffIndex( int _index, int _sceneKind) {
		this.PauseOff( this.IndexList [_index], _sceneKind);
		return;
	}

	/// <summary>
	/// Only a started, showing and unpaused view is paused, by hiding and stopping it; a view
	/// paused during its start delay is not started by the delayed call, and PauseOff plays it
	/// later.
	/// </summary>
	private void PauseOn( int _index, int _sceneKind) {
		if( !this.ViewList [_index].IsCheckSceneKind( _sceneKind)) { return; }
		if( this.ViewList [_index].IsWaiting) { return; }
		if( this.ViewList [_index].IsPause) { return; }
		if( !this.ViewList [_index].IsView) { return; }
		this.ViewList [_index].IsPause = true;
		Script_SpriteStudio_Root m_eff = this.ViewList [_index].ViewObject.GetComponentInChildren<Script_SpriteStudio_Root>();	// エフェクトスクリプト
		m_eff.FlagHideForce = true;
		m_eff.AnimationStop();
		return;
	}

	/// <summary>
	/// Mirrors PauseOn: only a paused, started and showing view is unhidden and played again.
	/// </summary>
	private void PauseOff( int _index, int _sceneKind) {
		if( !this.ViewList [_index].IsCheckSceneKind( _sceneKind)) { return; }
		if( this.ViewList [_index].IsWaiting) { return; }
		if( !this.ViewList [_index].IsPause) { return; }
		if( !this.ViewList [_index].IsView) { return; }
		this.ViewList [_index].IsPause = false;
		Script_SpriteStudio_Root m_eff = this.ViewList [_index].ViewObject.GetComponentInChildren<Script_SpriteStudio_Root>();	// エフェクトスクリプト
		m_eff.FlagHideForce = false;
		m_eff.AnimationPlay( -1, -1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
	}

	// 任意のエフェクトの破棄リクエスト
	public void RequestDestoryIndex( int _index, int _sceneKind) { this.RequestDestory( this.IndexList [_index], _sceneKind); }

	// エフェクトの破棄リクエスト
	private void RequestDestory( int _index, int _sceneKind) {
		// Rejects only positions past the end of ViewList; the view must also match the scene kind
		// and be showing or waiting.
		if( ( this.ViewList.Count - 1) < _index) {
			return;
		}
		if( !this.ViewList [_index].IsCheckSceneKind( _sceneKind)) { return; }
		if( !this.ViewList [_index].IsView &&
			!this.ViewList [_index].IsWaiting) { return; }

		// The object is not destroyed here: the effect is asked to end and hidden, clearing
		// IsWaiting keeps PlayWaitingAnimetion from starting it, and PlayEnd is installed when
		// missing so the view can be freed for reuse.
		Script_SpriteStudio_Root script = this.ViewList [_index].ViewObject.GetComponentInChildren<Script_SpriteStudio_Root>();
		this.ViewList [_index].IsWaiting = false;
		script.StatusIsRequestPlayEnd = true;
		script.FlagHideForce = true;
		if( script.FunctionPlayEnd == null) {
			script.FunctionPlayEnd = this.PlayEnd;
		}
	}

	/// <summary>
	/// End callback: maps the effect's handle back to its view, clearing IsView so CreateEffect can
	/// reuse the view and IsEventWait so event waits end.
	/// </summary>
	private bool PlayEnd( Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl) {
		// 再生終了
		int index = this.IndexList [InstanceRoot.ListIndex];
		this.ViewList [index].IsView = false;
		this.ViewList [index].IsEventWait = false;
		return false;
	}

	private void GetUserData( Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data, bool FlagWayBack) {
		// ユーザーデータ受け取りはここ
		int index = this.IndexList [InstanceRoot.ListIndex];
		bool isBattle = this.ViewList [index].IsBattle;
		int KindNam = 0;
		if( Data.IsText) { KindNam = Convert.ToInt32( Data.Text); }
		int Param = 0;
		if( Data.IsNumber) { Param = (int) Data.Number; }

		switch( KindNam) {
			case USER_DATA_KIND_SE:	// SE
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySe( eSeNameExtension.GetName( (AUDIO.eSeName)Param));
				break;
			case USER_DATA_KIND_DAMAGE:	// ダメージ数値表示
				// Damage numbers and shake act only for views created as battle effects.
				if( isBattle) { SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>( UserScene.eSceneKind.Battle).ViewDamageNumber(); }
				break;
			case USER_DATA_KIND_SHAKE:{	// 画面シェイク
				if( isBattle) {
					// 戦闘時に有効にする
					// 現状だけど、この中だけレスポンスが重い。
					UIManager uiM = SingletonMonoBehaviour<UIManager>.Instance;
					// Shake moves the anchored positions of the battle background, enemy image and
					// shadow: their current positions and one setter each go to
					// Util.MultiShakeProc, with Param as its first argument.
					RectTransform m_bgRect = uiM.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Battle_BackGround, "BackImage");	// 背景
					RectTransform m_enemyRect = uiM.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Battle_EnemyParent, "EnemyImage");	// キャラ
					RectTransform m_enemyShadow = uiM.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Battle_EnemyParent, "EnemyShadow");	// 影
					StartCoroutine( Util.MultiShakeProc( Param, this.EffectShakeTime,
						new Vector2[]{
							( m_bgRect.anchoredPosition),
							( m_enemyRect.anchoredPosition),
							( m_enemyShadow.anchoredPosition)
						},
						new Action< float, float>[]{ 
							( ( _x, _y) => m_bgRect.anchoredPosition = new Vector2( _x, _y)),
							( ( _x, _y) => m_enemyRect.anchoredPosition = new Vector2( _x, _y)),
							( ( _x, _y) => m_enemyShadow.anchoredPosition = new Vector2( _x, _y)),
						}));
				}
				break;}
			case USER_DATA_KIND_FLASH:	// 画面フラッシュ
				// Param packs a colour as 0xRRGGBB, with red in bits 16–23, green in 8–15 and blue
				// in 0–7; 0xFF8000 gives 255, 128 and 0, passed to Color as they are.
				SingletonMonoBehaviour<UserLibrary.GEvent>.Instance.FlashSet( new Color(	( ( Param >> 16) & 0xFF),
																				( ( Param >> 8) & 0xFF),
																				( ( Param) & 0xFF)),
				                                                 new Color(), EffectFlashTime, true);
				break;
			case USER_DATA_KIND_EVENT_WAIT:	// エフェクト用のイベントロックの解除
				// Releases this view's event lock before the animation ends; PlayEnd also clears
				// it at the end.
				this.ViewList [index].IsEventWait = false;
				break;
		}
	}

	/// <summary>
	/// // トラッキング設定
	/// </summary>
	public void TrakingSet( int _sceneKind, int _trakingKind) {	// 番号が不明な時はこちらを使用
		// Applies to every view matching the scene kind, whatever its play state; each view
		// resolves its own target and captures its own offset.
		if( !this.IsListCreate) { return; }
		int Max = this.ViewList.Count;
		for( int i = 0; i < Max; ++i) {
			this.TrakingSet( i, _sceneKind, _trakingKind);
		}
		return;
	}
	public void TrakingSetIndex( int _index, int _sceneKind, int _trakingKind) {	// 番号が判っている時はこちらを使用
		this.TrakingSet( this.IndexList [_index], _sceneKind,  _trakingKind);
		return;
	}
	private void TrakingSet( int _index, int _sceneKind, int _trakingKind) {
		if( !this.ViewList [_index].IsCheckSceneKind( _sceneKind)) { return; }
		this.ViewList [_index].TrakingSet( _trakingKind);
	}

	/// <summary>
	/// // トラッキング解除
	/// </summary>
	public void TrakingRelease( int _sceneKind) {	// 番号が不明な時はこちらを使用
		if( !this.IsListCreate) { return; }
		int Max = this.ViewList.Count;
		for( int i = 0; i < Max; ++i) {
			this.TrakingRelease( i, _sceneKind);
		}
		return;
	}
	public void TrakingReleaseIndex( int _index, int _sceneKind) {	// 番号が判っている時はこちらを使用
		this.TrakingRelease( this.IndexList [_index], _sceneKind);
		return;
	}
	private void TrakingRelease( int _index, int _sceneKind) {
		if( !this.ViewList [_index].IsCheckSceneKind( _sceneKind)) { return; }
		this.ViewList [_index].TrakingRelease();
	}

	/// <summary>
	/// // トラッキング一時停止
	/// </summary>
	public void TrakingPauseOn( int _sceneKind) {	// 番号が不明な時はこちらを使用
		if( !this.IsListCreate) { return; }
		int Max = this.ViewList.Count;
		for( int i = 0; i < Max; ++i) {
			this.TrakingPauseOn( i, _sceneKind);
		}
		return;
	}
	public void TrakingPauseOnIndex( int _index, int _sceneKind) {	// 番号が判っている時はこちらを使用
		this.TrakingPauseOn( this.IndexList [_index], _sceneKind);
		return;
	}
	/// <summary>
	/// Only views that are tracking are paused or resumed.
	/// </summary>
	private void TrakingPauseOn( int _index, int _sceneKind) {
		if( !this.ViewList [_index].IsCheckSceneKind( _sceneKind)) { return; }
		if( !this.ViewList [_index].IsTraking) { return; }
		this.ViewList [_index].TrakingPauseOn();
	}

	/// <summary>
	/// // トラッキング一時停止解除
	/// </summary>
	public void TrakingPauseOff( int _sceneKind) {	// 番号が不明な時はこちらを使用
		if( !this.IsListCreate) { return; }
		int Max = this.ViewList.Count;
		for( int i = 0; i < Max; ++i) {
			this.TrakingPauseOff( i, _sceneKind);
		}
		return;
	}
	public void TrakingPauseOffIndex( int _index, int _sceneKind) {	// 番号が判っている時はこちらを使用
		this.TrakingPauseOff( this.IndexList [_index], _sceneKind);
		return;
	}
	private void TrakingPauseOff( int _index, int _sceneKind) {
		if( !this.ViewList [_index].IsCheckSceneKind( _sceneKind)) { return; }
		if( !this.ViewList [_index].IsTraking) { return; }
		this.ViewList [_index].TrakingPauseOff();
	}

	/// <summary>
	/// Runs after Update so views follow where their targets ended up this frame; only started,
	/// showing, unpaused and tracking views move.
	/// </summary>
	private void LateUpdate() {	// トラッキング計算用
		if( !this.IsListCreate) { return; }
		// ビュー現在位置をトラッキング対象に合わせて変更する計算を行う
		int Max = this.ViewList.Count;
		for( int i = 0; i < Max; ++i) {
			if( this.ViewList [i].IsWaiting) { continue; }
			if( !this.ViewList [i].IsView) { continue; }
			if( this.ViewList [i].IsPause) { continue; }
			if( !this.ViewList [i].IsTraking) { continue; }
			// Skips a tracked view whose scene kind does not match.
			if( !this.ViewList [i].IsCheckSceneKind( this.TrakingSceneKind)) { continue; }
			this.ViewList [i].TrakingProc();
		}
	}

	// ポジション強制指定
	public void SetPositionIndex( int _index, int _sceneKind, Vector3 _pos) { this.SetPosition( this.IndexList [_index], _sceneKind, _pos); }
	/// <summary>
	/// Only x and y are forced; z stays, so the depth set by CreateEffect is kept.
	/// </summary>
	private void SetPosition( int _index, int _sceneKind, Vector3 _pos) {
		if( !this.ViewList [_index].IsCheckSceneKind( _sceneKind)) { return; }
		this.ViewList [_index].ViewObject.transform.localPosition = new Vector3( _pos.x, _pos.y, this.ViewList [_index].ViewObject.transform.localPosition.z);
	}
}
