using UnityEngine;

/* ウィンドウの拡大表示・縮小非表示
 * SetChangeData(true) で大きさ 0 から 1 へ、SetChangeData(false) で今の大きさから 0 へ、changeTime 秒で変える。
 * 変え終わると IsEnded が true になり、開き終わった時は IsInitCheckEnded も true になる
 * （呼び出し元が中身を用意したら false に戻す）。
 */
public class ShowScaleChangeUI : MonoBehaviour
{
	[SerializeField][Tooltip("拡大・縮小にかかる時間（秒）です。")]
	private float changeTime = 0.15f;

	private bool IsOpen;
	private bool IsChanging;

	/// <summary>
	/// True when no scale change is running.
	/// </summary>
	public bool IsEnded { get { return !IsChanging; } }

	/// <summary>
	/// Raised when an opening has finished, so the caller fills the window once.
	/// </summary>
	public bool IsInitCheckEnded { get; set; }

	/* 開く（true）・閉じる（false）を始める
	 */
	public void
	SetChangeData( bool _isOpen )
	{
		IsOpen = _isOpen;
		IsChanging = true;
		IsInitCheckEnded = false;
		if( _isOpen ){
			transform.localScale = Vector3.zero;
		}
	}

	private void
	Update()
	{
		if( !IsChanging ){
			return;
		}
		float step = Time.deltaTime / changeTime;
		float scale = IsOpen ? Mathf.Min( transform.localScale.x + step, 1f ) : Mathf.Max( transform.localScale.x - step, 0f );
		transform.localScale = new Vector3( scale, scale, 1f );
		if( scale == ( IsOpen ? 1f : 0f ) ){
			IsChanging = false;
			IsInitCheckEnded = IsOpen;
		}
	}
}
