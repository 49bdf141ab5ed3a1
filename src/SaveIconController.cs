/*
 * Plays a frame animation on an Image during a save or load. AnimationSet starts a coroutine,
 * unless one is already running. The coroutine shows the image and changes the IconSprite frame
 * every FrameSpeed seconds of real time. It hides the image again after a computed number of frame
 * changes. StartIndex, EndIndex and LoopCount take -1 for their defaults: first frame, last frame
 * and one pass.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// 説明：セーブ/ロード時のアイコン動作

public class SaveIconController : MonoBehaviour
{
	//------------------------------
	// 画像関係
	//------------------------------
	[Header( "----- Image -----" )]
	[SerializeField]	private Sprite[]	IconSprite = null;
	[SerializeField]	private Image		SelfImage = null;
	[SerializeField]	private bool		IsPingPong = false;
	[SerializeField]	private float		SpriteScale = 1f;

	//------------------------------
	// アニメーション
	//------------------------------
	[Header( "----- Animation -----" )]
	[SerializeField]	private float		FrameSpeed = 0.5f;
	[SerializeField]	private int			StartIndex = -1;
	[SerializeField]	private int			EndIndex = -1;
	[SerializeField]	private int			LoopCount = -1;

	//------------------------------
	// internal parameters
	//------------------------------
	private	bool		IsAnimationPlay { get; set; }

//------------------------------
// 初期化
//------------------------------
	void Awake() {
		IsAnimationPlay = false;
		SelfImage.gameObject.SetActive( false );
	}

//------------------------------
// アニメーションを実行
//------------------------------
	public	void		AnimationSet() {
		if ( IsAnimationPlay ) { return; }
		StartCoroutine( AnimationPlay() );
	}

	private IEnumerator AnimationPlay() {
		int				m_s_index		= StartIndex != -1 ? StartIndex : 0;
		int				m_e_index		= EndIndex != -1 ? EndIndex : IconSprite.Length - 1;
		int				m_n_index		= m_s_index;
		int				m_add			= 1;
		int				m_loop			= LoopCount != -1 ? LoopCount : 1;
		int				m_count			= 0;
		// Frame changes before stopping: (end - start) per pass plus one wrap between passes. E.g.
		// frames 0 to 3 with 2 loops give 3*2+1 = 7; ping-pong adds 3*2-1 = 5, for 12 in all.
		int				m_endCount		= ( m_e_index - m_s_index ) * m_loop + ( m_loop - 1 );
		if ( IsPingPong ) {
			m_endCount	+= ( m_e_index - m_s_index ) * m_loop - ( m_loop - 1 );
		}

		IsAnimationPlay	= true;
		SelfImage.gameObject.SetActive( true );

		SpriteSet( m_n_index );

		// Real time since startup, so timing ignores Time.timeScale.
		float			m_nextTime	= Time.realtimeSinceStartup + FrameSpeed;
		while ( true ) {
			while ( m_nextTime > Time.realtimeSinceStartup ) {
				yield return null;
			}
			// The last frame stays up for one more FrameSpeed before the image is hidden.
			if ( m_count >= m_endCount ) {
				break;
			}
			m_nextTime		= Time.realtimeSinceStartup + FrameSpeed;
			++m_count;

			m_n_index		+= m_add;
			if ( !IsPingPong ) {
				if ( m_n_index > m_e_index ) {
					m_n_index	= m_s_index;
				}
			} else {
				// At each end it turns and steps one frame inward, so the end frame isn't shown
				// twice in a row.
				if ( m_add > 0 ) {
					if ( m_n_index > m_e_index ) {
						m_add		= -1;
						m_n_index	= m_e_index + m_add;
					}
				} else {
					if ( m_n_index < m_s_index ) {
						m_add		= +1;
						m_n_index	= m_s_index + m_add;
					}
				}
			}
			SpriteSet( m_n_index );
		}

		IsAnimationPlay	= false;
		SelfImage.gameObject.SetActive( false );
	}

	//------------------------------
	// internal methods
	//------------------------------
	private void		SpriteSet( int _index ) {
		SelfImage.sprite		= IconSprite[_index];
		SelfImage.SetNativeSize();
		// The size is the sprite's native size scaled by SpriteScale.
		SelfImage.rectTransform.sizeDelta *= SpriteScale;
	}
}
