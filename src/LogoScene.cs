/*
 * Plays the opening logo sequence as a state machine in Update, driven by TurnState and CalcTime.
 * The sequence is a short wait, then the first logo faded by LogoAlphaMotion, then a gap, then the
 * second logo with the same curve, and finally the background fading out. Timing uses
 * Time.realtimeSinceStartup, so Time.timeScale has no effect on it. The last step hands
 * ChangeScene to LoadingManager, which loads the init scene in the background. TURN_SCENE_CHANGE
 * has no case, so Update idles after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/* ロゴシーン特殊処理クラス
 */
public class LogoScene : MonoBehaviour
{
	[SerializeField]
	private bool IsSkip;
	[SerializeField]
	private Image Back;
	[SerializeField]
	private Image PriritecLogo;
	[SerializeField]
	private Image HitpointLogo;

	const int TURN_INIT		= 0;
	const int TURN_INIT_WAIT= 1;
	const int TURN_PRIRITEC_VIEW= 2;
	const int TURN_HP_VIEW	= 3;
	const int TURN_BACK_HIDE	= 4;
	const int TURN_SCENE_CHANGE	= 5;
	const int TURN_INTERVAL = 6;

	const string SCENE_FILE_NAME = "Scenes/";

	private int TurnState;
	private float CalcTime;

	[SerializeField]
	private float LogoDrawWaitTime = 0.5f;
	[SerializeField]
	private float LogoViewTime = 1.0f;
	[SerializeField]
	private AnimationCurve LogoAlphaMotion = new AnimationCurve();
	[SerializeField]
	private float BackEndTime = 0.15f;
	[SerializeField]
	private float IntervalTime = 0.25f;

	/* 開始処理
	 */
	private void
	Start()
	{
		TurnState = TURN_INIT;
		CalcTime = 0.0f;
	}

	/* 更新処理
	 */
	private void
	Update()
	{
		switch( TurnState ){
			case TURN_INIT:
				CalcTime = Time.realtimeSinceStartup + LogoDrawWaitTime;
				TurnState = TURN_INIT_WAIT;
				break;
			case TURN_INIT_WAIT:
				if( CalcTime <= Time.realtimeSinceStartup ){
					TurnState = TURN_PRIRITEC_VIEW;
					PriritecLogo.gameObject.SetActive( true );
					PriritecLogo.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
					CalcTime = Time.realtimeSinceStartup;
				}
				break;
			// The curve is sampled at elapsed time divided by LogoViewTime, running from 0 to just
			// past 1; with LogoViewTime 1.0, half a second in gives Evaluate(0.5).
			case TURN_PRIRITEC_VIEW:
				// α設定
				PriritecLogo.color = new Color( 1.0f, 1.0f, 1.0f,
						LogoAlphaMotion.Evaluate(
							( Time.realtimeSinceStartup - CalcTime ) / LogoViewTime
							)
						);
				if( Time.realtimeSinceStartup - CalcTime > LogoViewTime ){
					PriritecLogo.gameObject.SetActive( false );
					TurnState = TURN_INTERVAL;
					CalcTime = Time.realtimeSinceStartup + IntervalTime;
				}
				break;
			case TURN_INTERVAL:
				if( CalcTime < Time.realtimeSinceStartup ){
					TurnState = TURN_HP_VIEW;
					HitpointLogo.gameObject.SetActive( true );
					HitpointLogo.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
					CalcTime = Time.realtimeSinceStartup;
				}
				break;
			case TURN_HP_VIEW:
				// α設定
				HitpointLogo.color = new Color( 1.0f, 1.0f, 1.0f,
						LogoAlphaMotion.Evaluate(
							( Time.realtimeSinceStartup - CalcTime ) / LogoViewTime
							)
						);
				if( Time.realtimeSinceStartup - CalcTime > LogoViewTime ){
					HitpointLogo.gameObject.SetActive( false );
					TurnState = TURN_BACK_HIDE;
					CalcTime = Time.realtimeSinceStartup + BackEndTime;
				}
				break;
			// The alpha expression reduces to (CalcTime - now) / BackEndTime, which is 1 when the
			// fade starts and 0 at its end. With BackEndTime 0.15 and 0.075 s left, it is 0.5.
			case TURN_BACK_HIDE:
				// α設定
				Back.color = new Color( 1.0f, 1.0f, 1.0f,
						1.0f - ( 1.0f - ( CalcTime - Time.realtimeSinceStartup ) / BackEndTime )
						);
				if( CalcTime < Time.realtimeSinceStartup ){
					Back.gameObject.SetActive( false );
					TurnState = TURN_SCENE_CHANGE;
					LoadingManager m_l = SingletonMonoBehaviour<LoadingManager>.Instance;
					m_l.InitAction( false, true );
					m_l.SetAction( ChangeScene, 1 );
					m_l.LoadStart( -1, -1 );
				}
				break;
		}
	}

	/* シーン変更処理
	 */
	public IEnumerator<float>
	ChangeScene()
	{
		string _name = "InitScene";

		// While allowSceneActivation is false, progress stops at 0.9. The loop yields the progress
		// each frame, then allows activation so the scene switches in.
		AsyncOperation m_sync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( SCENE_FILE_NAME + _name );
		m_sync.allowSceneActivation = false;
		while( m_sync.progress < 0.9f ){
			yield return m_sync.progress;
		}
		m_sync.allowSceneActivation = true;
	}
}
