/*
 * Reports, for the current frame, whether the first touch began, ended or was clicked, and where;
 * the left mouse button stands in when there is no touch. Update records where a press began, and
 * a click is an end within clickMoveLimit pixels of that point.
 */
using UnityEngine;

/* タッチ管理クラス
 * 最初のタッチ（タッチがなければマウスの左ボタン）の、このフレームでの押し始め・離し・クリックと位置を返す。
 * 位置はスクリーン座標（左下が原点）。
 */
public class TouchManager : SingletonMonoBehaviour<TouchManager>
{
	public enum eTouchState
	{
		Began,		// 押し始めた
		Ended,		// 離した
		Clicked,	// 押し始めた所からあまり動かさずに離した
	}

	[SerializeField][Tooltip("クリックとみなす、押し始めてから離すまでの移動量の上限（ピクセル）です。")]
	private float clickMoveLimit = 20f;

	private Vector2 BeganPosition;

	private void
	Update()
	{
		if( IsBegan() ){
			BeganPosition = GetPositon( 0 );
		}
	}

	public bool
	GetTouch( eTouchState _state )
	{
		switch( _state ){
		case eTouchState.Began:
			return IsBegan();
		case eTouchState.Ended:
			return IsEnded();
		default:
			// Measured from BeganPosition: a press that began at (100,100) and ended at (112,109)
			// moved 15 px, within the default 20, so it counts as a click.
			return IsEnded() && Vector2.Distance( BeganPosition, GetPositon( 0 ) ) <= clickMoveLimit;
		}
	}

	/* _rect（スクリーン座標）の中で _state になったか
	 */
	public bool
	GetTouch( eTouchState _state, Rect _rect )
	{
		return GetTouch( _state ) && _rect.Contains( GetPositon( 0 ) );
	}

	/* _index 番目のタッチの位置（そのタッチがなければマウスの位置）
	 */
	public Vector2
	GetPositon( int _index )
	{
		if( Input.touchCount > _index ){
			return Input.GetTouch( _index ).position;
		}
		return Input.mousePosition;
	}

	private bool
	IsBegan()
	{
		if( Input.touchCount > 0 ){
			return Input.GetTouch( 0 ).phase == TouchPhase.Began;
		}
		return Input.GetMouseButtonDown( 0 );
	}

	private bool
	IsEnded()
	{
		if( Input.touchCount > 0 ){
			TouchPhase phase = Input.GetTouch( 0 ).phase;
			// Canceled counts as ended, so a touch the system interrupts still releases.
			return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
		}
		return Input.GetMouseButtonUp( 0 );
	}
}
