/*
 * Central UI access: canvases are found by their kind's name, cached per kind and found again
 * after the cached object is destroyed. On top of that it runs per-canvas alpha fades from Update
 * and one shake coroutine at a time. It keeps the last ButtonController press until the end of
 * that frame so scene code can poll it. It also gets or creates an EventSystem so input can be
 * switched on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UserUI;

/* UI管理クラス
 * キャンバスは UserUI.eUIKind の名前で、読み込まれているオブジェクト（有効なルートとその下）から探し、
 * なければ Resources の UI/<種類> を読む。見つけたキャンバスは種類ごとに覚え、破棄されたら探し直す。
 * ボタン（ButtonController）が押されると、そのフレームの終わりまで押されたボタンの情報を返す。
 */
public class UIManager : SingletonMonoBehaviour<UIManager>
{
	/* フェード中のキャンバス
	 */
	private class Fade
	{
		public CanvasGroup Group;
		public float From;
		public float To;
		public float Duration;
		/// <summary>
		/// Seconds since the fade began; Update adds deltaTime and drops the fade once this reaches
		/// Duration.
		/// </summary>
		public float Elapsed;
	}

	private readonly Dictionary<eUIKind, GameObject> Canvases = new Dictionary<eUIKind, GameObject>();
	/// <summary>
	/// At most one fade per kind: SetUIFade replaces the entry, and SetUIAlpha removes it.
	/// </summary>
	private readonly Dictionary<eUIKind, Fade> Fades = new Dictionary<eUIKind, Fade>();
	private EventSystem NowEventSystem;

	//----------このフレームに押されたボタン----------
	private bool IsPress;
	private eButtonUniquType PressUnique;
	private int PressSelect;
	private eButtonType PressType;
	/// <summary>
	/// Non-null while the end-of-frame clear is pending, so several presses in one frame start it
	/// only once.
	/// </summary>
	private Coroutine PressClear;

	//----------揺らしているUI----------
	private Coroutine ShakeCoroutine;
	private Transform ShakeTarget;
	private Vector3 ShakeBasePosition;

	/// <summary>
	/// Group number of the button pressed last; it is not cleared at the end of the frame.
	/// </summary>
	public int ButtonGroup { get; private set; }

	/// <summary>
	/// The list node that starts selected (set by BaseScene.SetInitListStartSelect).
	/// </summary>
	public GameObject ButtonSelectListObject { get; set; }

	// ==================== キャンバス ====================

	/* キャンバスの取得
	 */
	private GameObject
	GetCanvas( eUIKind _kind )
	{
		GameObject canvas;
		// Unity's null check treats a destroyed cached canvas as null, so a new search follows.
		if( Canvases.TryGetValue( _kind, out canvas ) && canvas != null ){
			return canvas;
		}
		canvas = FindCanvas( _kind.ToString() );
		if( canvas == null ){
			// Without prefab files this gives a blank placeholder named after the kind.
			canvas = Resources.Load<GameObject>( "UI/" + _kind );
		}
		// Cached even when null; the null check above then searches again on the next call.
		Canvases[ _kind ] = canvas;
		return canvas;
	}

	/* 名前でキャンバスを探す：有効なルートオブジェクトと、その下のすべて（無効なものも含む）
	 */
	private static GameObject
	FindCanvas( string _name )
	{
		// FindObjectsOfType returns only active objects, so inactive roots are skipped, while
		// inactive children of an active root are still reached through
		// GetComponentsInChildren(true).
		foreach( Transform root in FindObjectsOfType<Transform>() ){
			if( root.parent != null ){
				continue;
			}
			foreach( Transform t in root.GetComponentsInChildren<Transform>( true ) ){
				if( t.name == _name ){
					return t.gameObject;
				}
			}
		}
		return null;
	}

	public T
	GetUI<T>( eUIKind _kind ) where T : Component
	{
		return GetCanvas( _kind ).GetComponent<T>();
	}

	/* キャンバスの下の _path にあるオブジェクトのコンポーネント
	 */
	public T
	GetUIChild<T>( eUIKind _kind, string _path ) where T : Component
	{
		Transform child = GetCanvas( _kind ).transform.Find( _path );
		if( child == null ){
			Debug.LogWarning( _kind + "/" + _path + " is nothing" );
			return null;
		}
		return child.GetComponent<T>();
	}

	public bool
	IsUIActive( eUIKind _kind )
	{
		return GetCanvas( _kind ).activeSelf;
	}

	public void
	SetUIActive( eUIKind _kind, bool _isActive )
	{
		GetCanvas( _kind ).SetActive( _isActive );
	}

	public void
	SetUIChildActive( eUIKind _kind, string _path, bool _isActive )
	{
		Transform child = GetUIChild<Transform>( _kind, _path );
		if( child != null ){
			child.gameObject.SetActive( _isActive );
		}
	}

	/* 会話キャンバス（Canvas_Talk）の中の _kind 番目の Text
	 */
	public Text
	GetCanvasTalkText( int _kind )
	{
		// The index counts every Text under the canvas, inactive ones included, in the order
		// GetComponentsInChildren returns them.
		return GetCanvas( eUIKind.Canvas_Talk ).GetComponentsInChildren<Text>( true )[ _kind ];
	}

	// ==================== アルファ・フェード・揺れ ====================

	/* キャンバスの CanvasGroup（なければ付ける）
	 */
	private CanvasGroup
	GetCanvasGroup( eUIKind _kind )
	{
		GameObject canvas = GetCanvas( _kind );
		CanvasGroup group = canvas.GetComponent<CanvasGroup>();
		if( group == null ){
			group = canvas.AddComponent<CanvasGroup>();
		}
		return group;
	}

	public float
	GetUIAlpha( eUIKind _kind )
	{
		return GetCanvasGroup( _kind ).alpha;
	}

	/* アルファの設定（そのキャンバスのフェードは止める）
	 */
	public void
	SetUIAlpha( eUIKind _kind, float _alpha )
	{
		// Dropping the fade first keeps Update from overwriting this alpha on later frames.
		Fades.Remove( _kind );
		GetCanvasGroup( _kind ).alpha = _alpha;
	}

	/* 今のアルファから _alpha まで _time 秒でフェードする（Update で進める）
	 */
	public void
	SetUIFade( eUIKind _kind, float _time, float _alpha = 0f )
	{
		if( _time <= 0f ){
			SetUIAlpha( _kind, _alpha );
			return;
		}
		CanvasGroup group = GetCanvasGroup( _kind );
		// From is the current alpha, so a fade started mid-fade carries on from where the old one
		// stopped.
		Fades[ _kind ] = new Fade { Group = group, From = group.alpha, To = _alpha, Duration = _time };
	}

	private void
	Update()
	{
		// Keys are copied because the loop removes entries.
		foreach( eUIKind kind in new List<eUIKind>( Fades.Keys ) ){
			Fade fade = Fades[ kind ];
			// A canvas destroyed by a scene change ends its fade.
			if( fade.Group == null ){
				Fades.Remove( kind );
				continue;
			}
			fade.Elapsed += Time.deltaTime;
			// Lerp clamps its rate, so the last step lands on To; with From 1, To 0 and Duration
			// 0.5, the alpha is 0.5 after 0.25 s.
			fade.Group.alpha = Mathf.Lerp( fade.From, fade.To, fade.Elapsed / fade.Duration );
			if( fade.Elapsed >= fade.Duration ){
				Fades.Remove( kind );
			}
		}
	}

	/* キャンバスの中の最初の T（キャンバス自身を含む）を、左右交互に _power ずつ _count 回揺らす
	 */
	public void
	SetUIShake<T>( eUIKind _kind, int _count, float _power ) where T : Component
	{
		T target = GetCanvas( _kind ).GetComponentInChildren<T>();
		if( target == null ){
			return;
		}
		// A shake still running is stopped and its target put back first.
		if( ShakeCoroutine != null ){
			StopCoroutine( ShakeCoroutine );
			if( ShakeTarget != null ){
				ShakeTarget.localPosition = ShakeBasePosition;
			}
		}
		ShakeTarget = target.transform;
		ShakeBasePosition = ShakeTarget.localPosition;
		ShakeCoroutine = StartCoroutine( Shake( _count, _power ) );
	}

	/* 揺れ：１フレームごとに右・左へずらし、最後に元の位置へ戻す
	 */
	private IEnumerator
	Shake( int _count, float _power )
	{
		// Two frames per count: with _count 2 the target goes right, left, right, left, then back
		// to base. The loop stops early if the target is destroyed.
		for( int i = 0; i < _count * 2 && ShakeTarget != null; i++ ){
			float x = ( i % 2 == 0 ) ? _power : -_power;
			ShakeTarget.localPosition = ShakeBasePosition + new Vector3( x, 0f, 0f );
			yield return null;
		}
		if( ShakeTarget != null ){
			ShakeTarget.localPosition = ShakeBasePosition;
		}
		ShakeCoroutine = null;
	}

	// ==================== ボタン ====================

	/* ボタンの登録：押されたら OnButtonClick を通して ButtonController.ClickButton を実行する
	 */
	public void
	SetButtonAction( ButtonController _button )
	{
		Button button = _button.GetComponent<Button>();
		if( button == null ){
			return;
		}
		// Each call adds one more listener, so a button registered twice reports its press twice.
		button.onClick.AddListener( () => OnButtonClick( _button ) );
	}

	/* ボタン押下：ボタンの情報をこのフレームの終わりまで保持する
	 */
	private void
	OnButtonClick( ButtonController _button )
	{
		IsPress = true;
		PressUnique = _button.UniqueType;
		PressSelect = _button.SelectNumber;
		PressType = _button.ActionType;
		ButtonGroup = _button.GroupNumber;
		if( PressClear == null ){
			PressClear = StartCoroutine( ClearButtonEvent() );
		}
		// The press is stored before ClickButton runs, so code reached from it already sees this
		// press.
		_button.ClickButton();
	}

	/* フレームの終わり（全ての Update と LateUpdate の後）で押下を消す
	 */
	private IEnumerator
	ClearButtonEvent()
	{
		yield return new WaitForEndOfFrame();
		InitButton();
		PressClear = null;
	}

	/* このフレームの押下を消す（以降このフレームでは何も押されていない）
	 */
	public void
	InitButton()
	{
		// Only IsPress is cleared; ButtonGroup and the stored values stay, but the getters report
		// nothing while it is false.
		IsPress = false;
	}

	/* 押されたボタンの特殊アクション種類（なければ None）
	 */
	public eButtonUniquType
	GetButtonEventUnique()
	{
		return IsPress ? PressUnique : eButtonUniquType.None;
	}

	public bool
	IsButtonEventUnique( eButtonUniquType _type )
	{
		return GetButtonEventUnique() == _type;
	}

	/* 押されたボタンの選択番号（なければ -1）
	 */
	public int
	GetButtonEventSelect()
	{
		return IsPress ? PressSelect : -1;
	}

	/* はい・いいえボタンが押されたか。押されたら _isYes に はい かどうかを入れる
	 */
	public bool
	IsButtonEventYesNo( ref bool _isYes )
	{
		// Only Yes or No presses answer; any other press leaves _isYes unchanged.
		if( !IsPress || ( PressType != eButtonType.Yes && PressType != eButtonType.No ) ){
			return false;
		}
		_isYes = ( PressType == eButtonType.Yes );
		return true;
	}

	// ==================== EventSystem ====================

	/* EventSystem の取得：今のもの、なければ読み込まれているもの、それもなければこのオブジェクトの下に作る
	 */
	private EventSystem
	GetEventSystem()
	{
		// Falls back in order: the cached one, EventSystem.current, any loaded one, then a new one
		// made a child of this object.
		if( NowEventSystem == null ){
			NowEventSystem = EventSystem.current;
		}
		if( NowEventSystem == null ){
			NowEventSystem = FindObjectOfType<EventSystem>();
		}
		if( NowEventSystem == null ){
			GameObject go = new GameObject( "EventSystem", typeof( EventSystem ) );
			go.transform.SetParent( transform, false );
			NowEventSystem = go.GetComponent<EventSystem>();
		}
		return NowEventSystem;
	}

	public void
	EventSystemEnable()
	{
		GetEventSystem().enabled = true;
	}

	public void
	EventSystemDisable()
	{
		GetEventSystem().enabled = false;
	}

	public bool
	IsEventSystemEnable()
	{
		return GetEventSystem().enabled;
	}

	/* ロード後の有効化：次のフレームで有効にする（ロード中のタップは拾わない）
	 */
	public IEnumerator
	EventSystemLoadAfterEnable()
	{
		yield return null;
		EventSystemEnable();
	}
}
