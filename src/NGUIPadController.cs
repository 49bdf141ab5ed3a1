/*
 * Turns touch 0 into a pad direction and a tap, once per frame in Run. A drag away from
 * CenterPosition beyond the dead zone gives the unit MoveVector. Releasing a non-fixed pad without
 * moving gives IsConfirm for one frame. Callers read these through GetActionMoveFlag,
 * GetActionConfirmFlag and GetPadEventAction. Screen pixels become canvas units through the factor
 * CANVAS_HEIGHT / Screen.height. Init leaves the pad off until DoEnable, and the event, map-change
 * and hide settings each call InitInputSetting to drop any drag in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using GameDataHeader;

/* 画面のパッド
 * 固定パッドは決まった場所に出ていて、その上を押してずらすと動く。
 * 固定しないパッドは押した所に出て、押したままずらすと動き、ずらさずに離すと決定になる。
 * 大きさと固定位置は画面の高さに対する % で、絵はキャンバスの左下を基準に置く。
 */
public class NGUIPadController : MonoBehaviour
{
	/// <summary>
	/// パッドの設定
	/// </summary>
	[System.Serializable]
	public class PadOptionClass
	{
		public bool IsFixed;				// 固定パッドか
		public bool IsNonInvisible;			// 触っていない時も見せるか
		public float FixedPositionX;		// 固定位置（中心、画面の高さに対する %）
		public float FixedPositionY;
	}

	private const float CANVAS_HEIGHT = OriginalGameData.CONST_CANVAS_HEIGHT;

	public PadOptionClass PadOption = new PadOptionClass();

	/// <summary>
	/// パッドの直径（画面の高さに対する %）
	/// </summary>
	public float PadSize = 20f;

	[SerializeField, Tooltip("パッドの土台の絵です。")]
	private Image PadImage;

	[SerializeField, Tooltip("パッドのスティックの絵です。")]
	private Image StickImage;

	[SerializeField, Range( 0f, 1f ), Tooltip("半径に対するこの割合より小さくずらしても動きません。")]
	private float deadZone = 0.2f;

	private bool IsEnable;
	private bool IsTouch;
	private bool IsMoved;
	private bool IsConfirm;
	private Vector2 CenterPosition;		// スクリーン座標
	private Vector2 MoveVector;
	private float ImageAlpha = 1f;

	/* 初期化（パッドは DoEnable まで使えない）
	 */
	public void
	Init()
	{
		IsEnable = false;
		InitInputSetting();
	}

	/* 入力を離した状態にする
	 */
	public void
	InitInputSetting()
	{
		IsTouch = false;
		IsMoved = false;
		IsConfirm = false;
		MoveVector = Vector2.zero;
		// Puts the stick back on the centre of the base, so a released pad shows no tilt.
		StickImage.rectTransform.anchoredPosition = PadImage.rectTransform.anchoredPosition;
	}

	/* PadSize と固定位置を絵に反映する
	 */
	public void
	ChangePadSize()
	{
		// PadSize is a percentage of the canvas height. For example, with a canvas height of 720
		// and PadSize 20, the base is 144 wide and the stick is 72.
		float size = CANVAS_HEIGHT * PadSize / 100f;
		PadImage.rectTransform.sizeDelta = new Vector2( size, size );
		StickImage.rectTransform.sizeDelta = new Vector2( size / 2f, size / 2f );
		if( PadOption.IsFixed ){
			SetPadPosition( GetFixedCenter() );
		}
	}

	/* 使えるようにする（固定パッドは固定位置に出し、固定しないパッドは触るまで隠す）
	 */
	public void
	DoEnable()
	{
		IsEnable = true;
		InitInputSetting();
		if( PadOption.IsFixed ){
			SetPadPosition( GetFixedCenter() );
		}
		// A pad without IsNonInvisible stays hidden until a touch brings it up.
		SetPadVisible( PadOption.IsNonInvisible );
	}

	/* イベント中：入力を離す
	 */
	public void
	EventSetting()
	{
		InitInputSetting();
		if( !PadOption.IsNonInvisible ){
			SetPadVisible( false );
		}
	}

	/* マップを変えた後の待ち：新しく触るまで動かさない
	 */
	public void
	MapChangeWaitSetting()
	{
		InitInputSetting();
	}

	public void
	NonFixedPadHide()
	{
		if( PadOption.IsFixed ){
			return;
		}
		InitInputSetting();
		SetPadVisible( false );
	}

	/* 今の透明度
	 */
	public void
	SetPadAlpha( float _a )
	{
		SetAlpha( PadImage, _a );
		SetAlpha( StickImage, _a );
	}

	/* パッドを見せる時の透明度
	 */
	public void
	SetPadImageAlpha( float _a )
	{
		ImageAlpha = _a;
	}

	/* タッチを読む（フィールドで操作できる間、_scene の TurnField から毎フレーム）
	 */
	public void
	Run( FieldScene _scene )
	{
		// Cleared before the enabled check and every frame, so a confirm lasts exactly one frame
		// and never outlives a disable.
		IsConfirm = false;
		if( !IsEnable ){
			return;
		}
		TouchManager touch = TouchManager.Instance;
		Vector2 pos = touch.GetPositon( 0 );
		// This is half the pad diameter in screen pixels. For example, with PadSize 20 on a
		// 1080-pixel-high screen, the radius is 108.
		float radius = Screen.height * PadSize / 200f;
		if( touch.GetTouch( TouchManager.eTouchState.Began ) ){
			if( !PadOption.IsFixed ){
				IsTouch = true;
				CenterPosition = pos;
				SetPadPosition( pos );
				SetPadVisible( true );
			}
			else if( ( pos - GetFixedCenter() ).magnitude <= radius ){
				IsTouch = true;
				CenterPosition = GetFixedCenter();
			}
		}
		if( !IsTouch ){
			return;
		}

		if( touch.GetTouch( TouchManager.eTouchState.Ended ) ){
			// This is read before InitInputSetting clears IsMoved. A tap needs a non-fixed pad, no
			// drag past the dead zone at any point in this touch, and a Clicked report.
			bool isTap = !PadOption.IsFixed && !IsMoved && touch.GetTouch( TouchManager.eTouchState.Clicked );
			InitInputSetting();
			IsConfirm = isTap;
			if( !PadOption.IsNonInvisible ){
				SetPadVisible( false );
			}
			return;
		}

		Vector2 delta = pos - CenterPosition;
		// With a radius of 108 and a deadZone of 0.2, movement starts beyond 21.6 pixels. IsMoved
		// stays set for the rest of the touch, so dragging back to the centre and releasing is not
		// a tap.
		if( delta.magnitude > radius * deadZone ){
			IsMoved = true;
			MoveVector = delta.normalized;
		}
		else{
			MoveVector = Vector2.zero;
		}
		// Only the stick picture is held at the rim; MoveVector is already a unit vector.
		if( delta.magnitude > radius ){
			delta = delta.normalized * radius;
		}
		// Moves the stick from the base position by the screen offset converted to canvas units.
		StickImage.rectTransform.anchoredPosition = PadImage.rectTransform.anchoredPosition + delta * ( CANVAS_HEIGHT / Screen.height );
	}

	/* 動かす方向（単位ベクトル）。動いていれば true
	 */
	public bool
	GetActionMoveFlag( ref Vector2 _vec )
	{
		_vec = MoveVector;
		return MoveVector != Vector2.zero;
	}

	/* このフレームで決定（固定しないパッドのタップ）したか
	 */
	public bool
	GetActionConfirmFlag()
	{
		return IsConfirm;
	}

	/* ギミック用のパッド入力（GDH.B_PAD_*、何もなければ 0）
	 */
	public int
	GetPadEventAction()
	{
		// A confirm wins over a direction. When |x| equals |y| the vertical branch is taken; for
		// example, (0.6,-0.8) gives B_PAD_D.
		if( IsConfirm ){
			return GDH.B_PAD_C;
		}
		if( MoveVector == Vector2.zero ){
			return 0;
		}
		if( Mathf.Abs( MoveVector.x ) > Mathf.Abs( MoveVector.y ) ){
			return MoveVector.x > 0f ? GDH.B_PAD_R : GDH.B_PAD_L;
		}
		return MoveVector.y > 0f ? GDH.B_PAD_U : GDH.B_PAD_D;
	}

	/* 固定パッドの中心（スクリーン座標）
	 */
	private Vector2
	GetFixedCenter()
	{
		// Both axes scale by the screen height. For example, (10,15) on a 1080-pixel-high screen
		// gives (108,162).
		return new Vector2( PadOption.FixedPositionX, PadOption.FixedPositionY ) * ( Screen.height / 100f );
	}

	/* パッドの中心をスクリーン座標 _pos に置く
	 */
	private void
	SetPadPosition( Vector2 _pos )
	{
		// The canvas position is the screen position scaled to canvas units, which matches a
		// bottom-left origin.
		Vector2 anchored = _pos * ( CANVAS_HEIGHT / Screen.height );
		PadImage.rectTransform.anchoredPosition = anchored;
		StickImage.rectTransform.anchoredPosition = anchored;
	}

	private void
	SetPadVisible( bool _isVisible )
	{
		PadImage.gameObject.SetActive( _isVisible );
		StickImage.gameObject.SetActive( _isVisible );
		if( _isVisible ){
			// Reapplies the stored ImageAlpha each time the pad is shown.
			SetPadAlpha( ImageAlpha );
		}
	}

	private static void
	SetAlpha( Image _image, float _a )
	{
		Color c = _image.color;
		c.a = _a;
		_image.color = c;
	}
}
