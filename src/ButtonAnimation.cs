using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UserUI;


#if UNITY_EDITOR
using UnityEditor;
#endif

//ボタンが押された時のアニメを再生するコンポーネントです。
//ボタンが配される階層すべてに追加して使用します。
public class ButtonAnimation : ButtonController  {

	//ボタンの状態
	private enum eButtonState
	{
		Normal,
		Big,
	}
	//初期状態
	private eButtonState State = eButtonState.Normal;

	//点滅アニメを設定します。
	[SerializeField]
	private eFlashKind FlashKind;
	//点滅管理クラスへ登録したか
	private bool IsFlashEntryed = false;

	private Button ___selfButton;
	public Button SelfButton
	{
		get{
			if (___selfButton == null) {
				___selfButton = this.gameObject.GetComponent<Button> ();
			}
			return ___selfButton;
		}
	}

	[SerializeField]
	public bool IsList;
	public System.Action<PointerEventData> InitializeDragAction;

	[SerializeField]
	public bool IsHold = false;
	private bool IsHolding = false;

	private bool IsHoldInit = false;

	[SerializeField]
	private bool IsScale = true;
	[SerializeField]
	private float EnterScale = 1.2f;
	[SerializeField]
	private float ExitScale = 1.0f;
	[SerializeField]
	private float EnterScaleTime = 0.05f;
	[SerializeField]
	private float ExitScaleTime = 0.05f;

	[SerializeField]
	private bool IsEntryFlash = true;

	private int IsReverseX = 1;
	private int IsReverseY = 1;

	protected void Start()
	{
		base.Start ();
		EventTrigger _trigger = this.gameObject.GetComponent<EventTrigger> ();
		EventTrigger.Entry _entry = null;
		if (IsScale) {
			_entry = new EventTrigger.Entry ();
			_entry.eventID = EventTriggerType.PointerEnter;
			_entry.callback.AddListener (data => 
				{OnPointerEnterDelegate((PointerEventData)data);});
			_trigger.triggers.Add(_entry);
			_entry = new EventTrigger.Entry ();
			_entry.eventID = EventTriggerType.PointerExit;
			_entry.callback.AddListener (data => 
				{OnPointerExitDelegate((PointerEventData)data);});
			_trigger.triggers.Add(_entry);
		}
		if (IsList) {
			_entry = new EventTrigger.Entry ();
			_entry.eventID = EventTriggerType.InitializePotentialDrag;
			_entry.callback.AddListener (data => 
				{OnInitializeDrag((PointerEventData)data);});
			_trigger.triggers.Add(_entry);
		}
		if (IsHold) {
			_entry = new EventTrigger.Entry ();
			_entry.eventID = EventTriggerType.PointerDown;
			_entry.callback.AddListener (data => 
				{OnPointerDownDelegate((PointerEventData)data);});
			_trigger.triggers.Add(_entry);
			_entry = new EventTrigger.Entry ();
			_entry.eventID = EventTriggerType.PointerUp;
			_entry.callback.AddListener (data => 
				{OnPointerUpDelegate((PointerEventData)data);});
			_trigger.triggers.Add(_entry);
		}
		if (IsEntryFlash) {
			EntryFlashManager();
		}

		//マイナススケールに対応
		Vector3 _scale = this.transform.localScale;
		if (_scale.x < 0.0f) {
			IsReverseX = -1;
		}
		if (this.transform.localScale.y < 0.0f) {
			IsReverseY = -1;
		}
		EntryHardKeyGroup ();
	}

	public void EntryFlashManager()
	{
		if (IsFlashEntryed) {
			return;
		}
		ButtonFlashManager.Instance.AddButton (this.gameObject, (int)FlashKind);
		IsFlashEntryed = true;
	}
	public void EntryFlashManager(Image[] _images)
	{
		if (IsFlashEntryed) {
			return;
		}
		ButtonFlashManager.Instance.AddButton (this.gameObject, _images, (int)FlashKind);
		IsFlashEntryed = true;
	}
	public void RemoveFlashManager(bool _isDestroy)
	{
		if (!IsFlashEntryed) {
			return;
		}
		ButtonFlashManager.Instance.RemoveButton (this.gameObject, _isDestroy);
		IsFlashEntryed = false;
	}

	private void OnDestroy()
	{
		RemoveFlashManager (true);
		RemoveHardKeyGroup ();
	}

	bool IsCoroutineStop = false;
	private Coroutine EnterScaleCoroutine;
	private Coroutine ExitScaleCoroutine;
	private void OnDisable() {//拡大途中で無効化された場合に備えて、スケールを元に戻しておく
		IsCoroutineStop = true;
		if (EnterScaleCoroutine != null) {
			StopCoroutine (EnterScaleCoroutine);
			EnterScaleCoroutine = null;
		}
		IsCoroutineStop = false;
		SetHold (false);
		State = eButtonState.Normal;
		float _scale = this.transform.localScale.x;
		{
			float _nowScale = ExitScale - _scale;
			SetScale (_scale, _nowScale);
			EnterScaleCoroutine = null;
			ExitScaleCoroutine = null;
		}
	}

	//何かが上に来たとき
	public void OnPointerEnterDelegate (PointerEventData data){
		if (!this.SelfButton.IsInteractable()) return;

		if (State != eButtonState.Normal)return;

		State = eButtonState.Big;

		IsCoroutineStop = true;
		if (ExitScaleCoroutine != null) {
			StopCoroutine (ExitScaleCoroutine);
			ExitScaleCoroutine = null;
		}
		IsCoroutineStop = false;
		EnterScaleCoroutine = StartCoroutine( ChangeScaleAsync(EnterScale,EnterScaleTime));
	}

	//何かがコードで流入してきたとき
	public void OnButtonEnter(bool _isFast)
	{
		if (!IsScale) {
			return;
		}
		if (!this.SelfButton.IsInteractable()) return;

		if (State != eButtonState.Normal)return;

		State = eButtonState.Big;

		IsCoroutineStop = true;
		if (ExitScaleCoroutine != null) {
			StopCoroutine (ExitScaleCoroutine);
			ExitScaleCoroutine = null;
		}
		IsCoroutineStop = false;
		if (_isFast) {
			EnterScaleCoroutine = StartCoroutine( ChangeScaleAsync(EnterScale,0));
		} else {
			EnterScaleCoroutine = StartCoroutine( ChangeScaleAsync(EnterScale,EnterScaleTime));
		}
	}

	//何かが抜けたとき
	public void OnPointerExitDelegate (PointerEventData data)
	{
		if (State != eButtonState.Big)return;

		State = eButtonState.Normal;

		IsCoroutineStop = true;
		if (EnterScaleCoroutine != null) {
			StopCoroutine (EnterScaleCoroutine);
			EnterScaleCoroutine = null;
		}
		IsCoroutineStop = false;
		SetHold (false);

		ExitScaleCoroutine = StartCoroutine( ChangeScaleAsync(ExitScale,ExitScaleTime));
	}
	//何かがコードで流出したとき
	public void OnButtonExit(bool _isFast)
	{
		if (!IsScale) {
			return;
		}
		if (State != eButtonState.Big)return;

		State = eButtonState.Normal;

		SetHold (false);

		IsCoroutineStop = true;
		if (EnterScaleCoroutine != null) {
			StopCoroutine (EnterScaleCoroutine);
			EnterScaleCoroutine = null;
		}
		IsCoroutineStop = false;
		if (_isFast) {
			ExitScaleCoroutine = StartCoroutine( ChangeScaleAsync(ExitScale,0));
		} else {
			ExitScaleCoroutine = StartCoroutine( ChangeScaleAsync(ExitScale,ExitScaleTime));
		}
	}

	public void OnInitializeDrag (PointerEventData _data)
	{
		InitializeDragAction (_data);
	}

	public void OnPointerDownDelegate (PointerEventData data)
	{
		SetHold (true);
	}

	public void OnPointerUpDelegate (PointerEventData data)
	{
		SetHold (false);
	}

	private void SetHold(bool _isActive) {
		IsHolding = _isActive;
		IsHoldInit = _isActive;
	}

	public bool IsCheckHoldInit() {
		if (IsHoldInit) {
			IsHoldInit = false;
			return true;
		}
		return false;
	}

	public bool IsCheckHolding() {
		return IsHolding;
	}

	private void SetScale(float _base,float _add)
	{
		this.transform.localScale = new Vector3 ((_base + _add) * IsReverseX, (_base + _add) * IsReverseY, 1);
	}

	//__拡大縮小の管理用コルーチン
	private IEnumerator ChangeScaleAsync(float _scale,float _time)
	{
		float m_endTime = _time + Time.time;
		float m_nowScale = Mathf.Abs(this.transform.localScale.x) ;//1.0fベースなので引く必要なし
		float m_addScale = _scale - m_nowScale;

		while (m_endTime > Time.time) {
			SetScale (m_nowScale,m_addScale  * (1.0f - ((m_endTime - Time.time) / _time)));
			yield return null;
		}
		SetScale (m_nowScale, m_addScale);
		if (IsCoroutineStop) {
			yield return null;
		}
		EnterScaleCoroutine = null;
		ExitScaleCoroutine = null;
	}

	[Header("----- Hard Key -----")]
	[SerializeField] public eHardKeyButtonKind HardKeyGroup = eHardKeyButtonKind.None;
	[SerializeField] public int HardKeyGroupIndex = -1;
	public void EntryHardKeyGroup() {
		if (IsHardKeyEntry) {
			return;
		}
		if (HardKeyGroup < 0) {
			return;
		}
		IsHardKeyEntry = true;
		HardKeyManager.Instance.EntryButton (this);
	}
	public void RemoveHardKeyGroup() {
		if (!IsHardKeyEntry) {
			return;
		}
		if (HardKeyGroup < 0) {
			return;
		}
		IsHardKeyEntry = false;
		HardKeyManager.Instance.RemoveButtonGroup ((int)HardKeyGroup);
	}
	private bool IsHardKeyEntry = false;
}
