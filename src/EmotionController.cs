/*
 * Shows an icon above its parent object. InitSetting must run first: it caches the SpriteRenderer
 * and the parent's FiledEventer, sets the height and sprite, and starts the icon hidden. Each
 * LateUpdate enables the icon only while it is not hidden, the main player is within nearDistance
 * of the parent, and the eventer's condition holds. Hide suppresses the icon until OnEnable clears
 * the flag.
 */
using UnityEngine;

/* イベントの感情アイコン
 * イベントを起こす物の子に置かれ、主人公が近くにいてイベントの条件が揃っている間、頭の上にアイコンを出す。
 */
public class EmotionController : MonoBehaviour
{
	[SerializeField, Tooltip("主人公がこの距離（ワールド座標）より近いと表示します。")]
	private float nearDistance = 0.6f;

	[SerializeField, Tooltip("キャラクターに付いた時の高さです。")]
	private float charaHeight = 0.4f;

	[SerializeField, Tooltip("キャラクター以外に付いた時の高さです。")]
	private float objectHeight = 0.24f;

	private SpriteRenderer Icon;
	private FiledEventer Eventer;
	private bool IsHide;

	/* 設定
	 * _isChara : キャラクターに付いているかどうか
	 * _icon : アイコン番号（1 から）
	 */
	public void
	InitSetting( bool _isChara, int _icon )
	{
		Icon = GetComponent<SpriteRenderer>();
		Eventer = transform.parent.GetComponent<FiledEventer>();
		transform.localPosition = new Vector3( 0f, _isChara ? charaHeight : objectHeight, 0f );
		Sprite[] sprites = OriginalTexture.Instance.EmoIconSprite;
		// Icon numbers start at 1, so icon 3 uses sprites[2]. A number out of range leaves the
		// sprite unchanged.
		if( sprites != null && _icon >= 1 && _icon <= sprites.Length ){
			Icon.sprite = sprites[_icon - 1];
		}
		Icon.enabled = false;
	}

	/* シーン切り替えの間は隠す（次に有効になるまで）
	 */
	public void
	Hide()
	{
		IsHide = true;
		if( Icon != null ){
			Icon.enabled = false;
		}
	}

	private void
	OnEnable()
	{
		IsHide = false;
	}

	private void
	LateUpdate()
	{
		if( Icon == null ){
			return;
		}
		MainPlayerController main = CharacterManager.Instance.CtrlMain;
		Icon.enabled = !IsHide && main != null && Eventer != null
			&& ( main.transform.position - transform.parent.position ).magnitude < nearDistance
			&& Eventer.IsCheckDataCondition();
	}
}
