/*
 * Shows a damage or status number as a row of per-digit sprites, reusing pooled display slots.
 * CreateNumber splits the value into digits, claims or creates a slot, places one BattleNumberRoot
 * per digit and stores that root's start action, per-frame action and start delay in the slot's
 * parallel lists. PlayWaitingAllAnimation fires the start actions of every waiting slot. Update
 * then drives the per-frame actions of visible slots. When the last digit finishes, EndProc frees
 * the slot again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleNumberCreator : MonoBehaviour {

	/// <summary>
	/// One pooled display slot; RootList, PlayActionList, PlaySetActionList and DelayTimeList hold
	/// one entry per digit at the same index.
	/// </summary>
	[Serializable]
	public class BattleNumberViewClass {
		[SerializeField]
		private GameObject viewObject;
		[SerializeField]
		private bool isView;
		[SerializeField]
		private bool isWaiting;
		[SerializeField]
		public int MotioCtrlIndex;

		public List<RectTransform> RootList = new List<RectTransform>();
		public List<Action> PlayActionList = new List<Action>();
		public List<Action> PlaySetActionList = new List<Action>();
		public List<float> DelayTimeList = new List<float>();

		/// <summary>
		/// New slots start hidden and not waiting; CreateNumber sets both flags after claiming the
		/// slot.
		/// </summary>
		public BattleNumberViewClass(GameObject _obj, bool _isView = false, bool _isWait = false) {
			ViewObject = _obj;
			IsView = _isView;
			IsWaiting = _isWait;
		}

		public GameObject ViewObject {
			get{ return viewObject; }
			set{ viewObject = value; }
		}

		public bool IsView {
			get{ return isView; }
			set{ isView = value; }
		}

		public bool IsWaiting {
			get{ return isWaiting; }
			set{ isWaiting = value; }
		}
	}

	[SerializeField]
	private GameObject numberView;
	[SerializeField]
	private GameObject numberRoot;

	/// <summary>
	/// Indexed by the motion index that eBattleNumberKind gives for the displayed value.
	/// </summary>
	[SerializeField]
	private BattleNumberMotionCtrl[] MotionCtrl;

	private List<BattleNumberViewClass> viewList = new List<BattleNumberViewClass>();

	[SerializeField]
	[Header("----- Position Setting -----")]
	//戦闘画面のランダムで変動する差分値
	private float ComboPosMin = -100.0f;
	[SerializeField]
	private float ComboPosMax =  100.0f;

	[SerializeField]
	[Header("----- Delay Setting -----")]
	//単体攻撃につき数字遅延の時間 (重なって出た場合の差分)
	private float MutilDelayTime = 0.05f;
	//連続攻撃につき数字遅延の時間 (combo数で判定)
	[SerializeField] private float ComboDelayTime = 0.23f;

	public GameObject NumberView {
		get{ return numberView; }
		set{ numberView = value; }
	}

	public GameObject NumberRoot {
		get{ return numberRoot; }
		set{ numberRoot = value; }
	}

	public List<BattleNumberViewClass> ViewList {
		get{ return viewList; }
		set{ viewList = value; }
	}

	private bool IsListCreate { get; set; }

	/// <summary>
	/// CreateNumber refuses work until Start has run.
	/// </summary>
	private void Awake() {
		IsListCreate = false;
	}

	private void Start() {
		IsListCreate = true;
	}

	/// <summary>
	/// Returns the slot index used, or -1 before Start or when no digits were produced.
	/// </summary>
	public int CreateNumber(BattleScene _scene, int _number, int _damageKind, int _comboCount, Vector2 _pos) {
		if (!IsListCreate) {
			return -1;//変数が未初期化のため、生成失敗
		}
		// Fills the shared NumberDivList that the rest of this method reads.
		DivisionNumber(_number);
		//生成リスト作成時の失敗はここで処理
		if (NumberDivList.Count == 0) {
			return -1;//下記の処理より生成する桁数が0以下のまま処理に到達することがなくなるためここで除外。
		}
		//表示オブジェクトに何番目のコントローラーを使用するか指定
		int _ctrlIndex = ((eBattleNumberKind)_number).GetMotionIndex();
		//_viewListに格納できる空きオブジェクトを探す
		int _viewIndex = -1;
		{
			// Takes the first slot whose number is no longer showing.
			int _max = ViewList.Count;
			for (int i = 0; i < _max; i++) {
				if (!ViewList[i].IsView) {
					_viewIndex = i;
					break;
				}
			}
		}
		//空きオブジェクトが無ければ生成し、格納
		if (_viewIndex == -1) {
			// The pool only grows; freed slots are reused, never destroyed.
			var _obj = Instantiate (NumberView, this.gameObject.transform,false);
			ViewList.Add (new BattleNumberViewClass (_obj));
			_viewIndex = ViewList.Count - 1;
		}
		//格納したオブジェクトを生成状態に移行
		ViewList [_viewIndex].IsView = true;
		// While waiting, Update skips the slot, so nothing animates until PlayWaitingAllAnimation
		// runs.
		ViewList [_viewIndex].IsWaiting = true;
		ViewList [_viewIndex].MotioCtrlIndex = _ctrlIndex;
		// Reused slots still hold the previous number's callbacks and delays.
		ViewList [_viewIndex].PlayActionList.Clear ();
		ViewList [_viewIndex].PlaySetActionList.Clear ();
		ViewList [_viewIndex].DelayTimeList.Clear ();
		//座標の調整
		if (_comboCount > 0) {//1以上の際はコンボと判定
			// Combo hits are scattered so that repeated numbers do not overlap exactly.
			_pos.x += UnityEngine.Random.Range (ComboPosMin,ComboPosMax);
			_pos.y += UnityEngine.Random.Range (ComboPosMin,ComboPosMax);
		}
		// Digit i is placed at x + (count-1)*margin/2 - i*margin; for 3 digits and a margin of 40
		// the ones digit sits at x+40 and the hundreds digit at x-40, centred on x.
		float _motionMarginX = MotionCtrl[_ctrlIndex].MarginX;
		//中央配置のための処理
		_pos.x += (((float)NumberDivList.Count - 1f) * (_motionMarginX / 2f));
		//必要数の数字生成
		int _rootCount = ViewList [_viewIndex].RootList.Count;
		for (int i = 0; i < NumberDivList.Count; i++) {
			RectTransform _root = null;
			//不足分はnewで生成。
			if (i >= _rootCount) {
				// Extra digit objects are added to the slot only when this number needs more than
				// it already has.
				_root = (RectTransform)Instantiate (NumberRoot, ViewList [_viewIndex].ViewObject.transform, false).transform;
				ViewList [_viewIndex].RootList.Add (_root);
			} else {
				//存在しているのでそのまま流用
				_root = ViewList [_viewIndex].RootList [i];
			}
			//データ流し込み + 再生座標の調整
			_root.anchoredPosition = new Vector2 (_pos.x - ((float)i * _motionMarginX), _pos.y);
			// Create records the current anchored position as its base, so the position must be
			// set first.
			BattleNumberRoot _script = _root.gameObject.GetComponent<BattleNumberRoot>();
			_script.Create(MotionCtrl[_ctrlIndex], _scene.GetNumberSprite(NumberDivList[i], _damageKind), _viewIndex);
			//表示終了コールバック登録
			if (i == NumberDivList.Count - 1) {
				// Digits are stored ones-first, so this is the leftmost digit; only its end frees
				// the slot.
				_script.PlayEnd = EndProc;
			}
			//生成用コールバック登録
			ViewList [_viewIndex].PlayActionList.Add (_script.PlayMotion);
			// Delay is i*MutilDelayTime + combo*ComboDelayTime; with the defaults, i=2 and combo 1
			// give 0.1 + 0.23 = 0.33 seconds.
			ViewList [_viewIndex].PlaySetActionList.Add (_script.PlayMotionSet);
			//表示更新用の待機時間計算
			ViewList[_viewIndex].DelayTimeList.Add ((float)i * MutilDelayTime + _comboCount * ComboDelayTime);
		}
		return _viewIndex;
	}

	/// <summary>
	/// Digits in ascending place order, rebuilt on every DivisionNumber call.
	/// </summary>
	List<int> NumberDivList = new List<int>();
	/// <summary>
	/// For 305 the list becomes 5, 0, 3; negative values are special kinds whose digit count n
	/// yields n-1 down to 0.
	/// </summary>
	public void DivisionNumber(int _number) {//引数の表示用の数字文字列を1の位ごとに分解
		NumberDivList.Clear ();
		if (_number >= 0) {
			if (_number == 0) {//0だけは表示用に0を1は格納しておく
				NumberDivList.Add (0);
				return;
			}
			//10進数演算で処理
			int _div = _number;
			while (_div != 0) {
				_number = _div % 10;
				_div = _div / 10;
				NumberDivList.Add (_number);
			}
		} else {
			//特殊表現用の桁数取得(設定してある値はそのまま処理)
			int _digit = ((eBattleNumberKind)_number).GetDigitCount();
			for (int i = 0; i < _digit; i++) {
				NumberDivList.Add (_digit - (i + 1));
			}
		}
	}

	private void EndProc(BattleNumberRoot _root) {
		// ListIndex was given to the root by Create, so it names the slot it belongs to.
		ViewList [_root.ListIndex].IsView = false;
	}

	/// <summary>
	/// Each waiting slot is started once, because its waiting flag is cleared here.
	/// </summary>
	public void PlayWaitingAllAnimation() {//待機中のものを一斉再生する処理
		int _max = ViewList.Count;
		for (int i = 0; i < _max; i++) {
			if (ViewList [i].IsWaiting) {
				ViewList [i].IsWaiting = false;
				int _numberMax = ViewList [i].PlaySetActionList.Count;
				for (int j = 0; j < _numberMax; j++) {
					// Zero delays start at once; the rest go through Util.DelayMethodTime.
					if (ViewList [i].DelayTimeList[j] > 0.0f) {
						StartCoroutine(Util.DelayMethodTime (ViewList [i].DelayTimeList[j], ViewList [i].PlaySetActionList[j], false));
					} else {
						ViewList[i].PlaySetActionList[j]();
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs every visible, already started slot's per-frame actions each frame.
	/// </summary>
	private void Update() {
		if (!IsListCreate) {
			return;
		}
		//生成や破棄を行う必要がなく、更新のみであれば毎フレーム 1 ~ 桁数 分の数値の更新
		int _max = ViewList.Count;
		for (int i = 0; i < _max; i++) {
			if (!ViewList [i].IsView) {
				continue;
			}
			if (ViewList [i].IsWaiting) {
				continue;
			}
			int _numberMax = ViewList [i].PlayActionList.Count;
			for (int j = 0; j < _numberMax; j++) {
				ViewList [i].PlayActionList [j].Invoke ();
			}
		}
	}
}
