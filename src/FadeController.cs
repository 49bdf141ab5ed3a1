using UnityEngine;

/* フェード用キャンバス（Canvas_Fade）のコンポーネント
 * キャンバスの CanvasGroup のアルファが動いている間をフェード中とする
 * （フェードは UIManager.SetUIFade などでこのアルファを動かして行う）。
 */
[RequireComponent(typeof(CanvasGroup))]
public class FadeController : MonoBehaviour
{
	/// <summary>
	/// While set, touch checks do not count the fade. It is cleared when a fade ends (set it
	/// before or during the fade it is meant for).
	/// </summary>
	public bool IsTouchEnable { get; set; }

	private CanvasGroup Group;
	private float PrevAlpha;
	private bool IsFade;

	private void
	Awake()
	{
		Group = GetComponent<CanvasGroup>();
	}

	private void
	OnEnable()
	{
		PrevAlpha = Group.alpha;
		IsFade = false;
	}

	private void
	OnDisable()
	{
		IsFade = false;
	}

	/* フェードの監視：このフレームでアルファが変わったか（全ての Update の後に見る）
	 */
	private void
	LateUpdate()
	{
		bool isFade = ( Group.alpha != PrevAlpha );
		if( IsFade && !isFade ){
			IsTouchEnable = false;	// フェードが終わったらタッチ可を戻す
		}
		IsFade = isFade;
		PrevAlpha = Group.alpha;
	}

	/* フェード中か
	 * _isTouch : タッチ（ボタン入力）を止めるための判定か。IsTouchEnable なら false を返す
	 */
	public bool
	IsCheckNowFade( bool _isTouch )
	{
		if( _isTouch && IsTouchEnable ){
			return false;
		}
		return IsFade;
	}
}
