/*
 * Fits a Text to its frame, or scrolls it when it is too long. SetText sizes the Text and puts it
 * at the frame's left edge. Update then moves overflowing text left at scrollSpeed and wraps it
 * back in from the right.
 */
using UnityEngine;
using UnityEngine.UI;

/* 流れる文字
 * 同じオブジェクトの Text に文字を入れ、枠（親の RectTransform）より長い時は左へ流し続ける。
 * Text は枠の左端を x = 0 として置く（ピボット・アンカーは左）。
 */
public class ScrollText : MonoBehaviour
{
	[SerializeField][Tooltip("流れる速さ（１秒あたりの幅）です。")]
	private float scrollSpeed = 60f;

	private bool IsScroll;

	private Text ___selfText;
	private Text SelfText
	{
		get
		{
			if( ___selfText == null ){
				___selfText = GetComponent<Text>();
			}
			return ___selfText;
		}
	}

	// 枠の幅
	private float BoxWidth { get { return ((RectTransform)transform.parent).rect.width; } }

	/* 文字の設定：枠に収まらなければ左端から流し始める
	 */
	public void
	SetText( string _t )
	{
		SelfText.text = _t;
		float width = SelfText.preferredWidth;
		IsScroll = ( width > BoxWidth );
		RectTransform rect = (RectTransform)transform;
		// Text that fits takes the frame width and does not move.
		rect.sizeDelta = new Vector2( IsScroll ? width : BoxWidth, rect.sizeDelta.y );
		rect.anchoredPosition = new Vector2( 0f, rect.anchoredPosition.y );
	}

	/* 左へ流し、文字が全部枠の左へ出たら枠の右端から入り直す
	 */
	private void
	Update()
	{
		if( !IsScroll ){
			return;
		}
		RectTransform rect = (RectTransform)transform;
		float x = rect.anchoredPosition.x - scrollSpeed * Time.deltaTime;
		// Wraps once the text's right edge passes the frame's left edge. For example, a width of
		// 300 wraps below x = -300, and the text restarts at x = BoxWidth.
		if( x < -rect.sizeDelta.x ){
			x = BoxWidth;
		}
		rect.anchoredPosition = new Vector2( x, rect.anchoredPosition.y );
	}
}
