/*
 * Runs an in-game screenshot feature that is triggered by sliding an icon. ProcCapture is a state
 * machine: each call reads touch, hard-key and UI-button input, slows game time and halves audio
 * while the icon is held, and starts the ProcScreenShot coroutine once the drag passes the
 * threshold. ProcScreenShot hides the other UI, writes the capture to local storage, waits for the
 * file and loads it into CaptureSprite. ProcCapture then fades in a confirmation panel that offers
 * save, share or delete. Saving runs WriteStorage, which on Android copies the file into the
 * public Pictures/Screenshots folder and asks the media scanner to index it. A separate branch of
 * ProcCapture drives a storage-permission dialog when writing is not permitted, and Init clears
 * the shared flags when the save and delete paths finish.
 */
using UnityEngine;
using UserLibrary;
using System.Collections;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// スクリーンショット管理クラス
/// </summary>
public class CaptureManager : SingletonMonoBehaviour<CaptureManager>
{
	#region CONST

	//Android用URI
	private const string CLASS_PATH = "priritec.melretor.uri_lib.UriUtil" ;
	private	   const string	URI_GET_FILE_PATH = "GetFileDirectionPath" ;
	private	   const string	URI_CONVERT_CONTENT = "ConvertUriFileToContent" ;

	/// <summary>
	/// Hierarchy paths under the capture canvas, resolved through UIManager.GetUIChild; AREA_PATH
	/// is fetched from the same object as a ButtonAnimation, a RectTransform and a CanvasGroup.
	/// </summary>
	private const string AREA_PATH = "CameraArea" ;
	private const string ICON_PATH = "CameraArea/Icon" ;
	private const string SHOT_PATH = "CameraArea/Shot" ;
	private const string NOT_PERMIT_PATH = "CaptureNotPermit" ;
	
	private const string CHECK_PATH = "CaptureSpace" ;
	private const string CHECK_SS_PATH = "CaptureSpace/CaptureFrame/CaptureImage" ;
	private const string CHECK_SNS_BUTTTON_PATH = "CaptureSpace/Window/ButtonSpace/SNS" ;
	private const string CHECK_TEXT_PATH = "CaptureSpace/Window/Text" ;
	private const string DELETE_CHECK_PATH = "CaptureSpace/DeleteCheck" ;

	private const string LOGO_PATH = "CaptureLogo" ;

	/// <summary>
	/// Base name of every capture; on mobile it is used without a time suffix, so each capture
	/// replaces the previous local file.
	/// </summary>
	private const string SS_DEFAULT_NAME = "tokeitou" ;

	private const string PERMISSION_CHECK_PATH = "PermissionCheck" ;

	private const string CECHK_TEXT_SUCCESS = "スクリーンショットを保存しました" ;
	private const string CECHK_TEXT_ERROR = "スクリーンショットの撮影に失敗しました" ;


	//ログタグ
	private const string LOG_TAG = "CAPTURE_LOG : " ;

	#endregion CONST
	
	//デバッグ
	[SerializeField, Header( "----- Debug -----" )]
	private bool IS_FLASH = true ;

	//キャプチャ
	[SerializeField, Header("----- Capture -----")]
	private float CaptureSlideLength = 75.0f ;	//キャプチャ成立するスライド量
	/// <summary>
	/// Passed as the size factor to Application.CaptureScreenshot when IsCaptureImageRateScreenNear
	/// is false.
	/// </summary>
	[SerializeField, Header("----- Capture Image Rate-----")]
	private int CaptureImageRate ;

	/// <summary>
	/// When true, the size factor is derived from CaptureImageRateScreenNearSize divided by the
	/// longer screen side instead of taken from CaptureImageRate.
	/// </summary>
	[SerializeField]
	private bool IsCaptureImageRateScreenNear = false ;	//画面解像度との比率でスクリーンショットを取得するか
	[SerializeField]
	private bool IsCaptureLate = true ;		//キャプチャ処理の遅延終了処理の有無
	/// <summary>
	/// Accumulated from Time.deltaTime in ProcScreenShot, so it counts scaled game time; when
	/// IsCaptureLate is false the wait for the file has no limit.
	/// </summary>
	[SerializeField]
	private float CaptureLateTime = 2.0f ;	//キャプチャ処理の遅延終了時間

	[SerializeField]
	private float LogoAlphaMax = 0.5f ;		//ロゴ最大アルファ値
	/// <summary>
	/// The image is re-read while IsTexBogus reports it; the loop runs while the counter is at
	/// least zero, so the default 2 allows up to three reads.
	/// </summary>
	[SerializeField]
	private int TextureBogusContinue = 2 ;	//画像修復処理データ連続処理回数
	[SerializeField]
	private float TextureBogusWaitSecond = 0.1f ;	//画像修復処理データ連続取得処理の待機時間

	/// <summary>
	/// Target pixel size for the longer screen side; e.g. a 1920-pixel side gives RoundToInt(2048 /
	/// 1920) = 1, and a 1000-pixel side gives 2.
	/// </summary>
	[SerializeField]
	private int CaptureImageRateScreenNearSize = 2048 ;	//画面解像度との比率を使用するときのイメージサイズ

	/// <summary>
	/// Added to both the width and the height of the preview image to size its parent, which forms
	/// a border around it.
	/// </summary>
	[SerializeField]
	private float CaptureImageFrameSize = 10.0f ;	//キャプチャ画像をクリックしたときの枠の大きさ

	//タッチエリア
	[SerializeField, Header("----- Touch Area -----")]
	private float TouchAreaExpandWidthMin = 91.0f ;		//タッチエリア最小（キャプチャ矢印初期値）
	/// <summary>
	/// Width the touch area keeps from the start of a hold until CaptureButtonHoldOut sets it back
	/// to TouchAreaExpandWidthMin.
	/// </summary>
	[SerializeField]
	private float TouchAreaExpandWidthMax = 182.0f ;	//タッチエリア最大
	[SerializeField, Header("----- Icon Image -----")]
	private float IconInitPosition = 0.0f ;				//クリックエリアの最初の位置
	/// <summary>
	/// Upper clamp of the dragged icon's x position; it must be at least CaptureSlideLength or a
	/// slide can never succeed.
	/// </summary>
	[SerializeField]
	private float IconEndPosition = 91.0f ;				//クリックエリアから矢印が離れた最後の位置
	/// <summary>
	/// Real-time seconds of the post-success animation that moves the icon from IconInitPosition
	/// toward IconEndPosition while narrowing the shot image.
	/// </summary>
	[SerializeField]
	private float AfterIconMoveTime = 0.5f ;			//クリック後の矢印の動作時間

	//キャプチャ画像
	[SerializeField, Header("----- Shot Image -----")]
	private float ShotImageMoveTime = 0.2f ;			//キャプチャ画像の表示動作時間

	//ゲーム速度
	[Header("----- Game Speed -----")]
	[SerializeField]
	private float GameSpeedSlowSpeedMin = 0.5f ;	//ゲームのスローモーションにする時の最小値
	/// <summary>
	/// Each held call multiplies the game speed by this factor until it reaches
	/// GameSpeedSlowSpeedMin; from 1.0 the steps run 0.9, 0.81 and so on, and the seventh, 0.478,
	/// is raised to 0.5.
	/// </summary>
	[SerializeField]
	private float SlowSpeedRate = 0.9f ;	//ゲームのスローモーションにする時のスロー倍率

	//キャプチャ確認

	[SerializeField, Header("----- Check -----")]
	private float CheckAlphaTime = 0.3f ;	//キャプチャ確認のアルファ変更時間

	/// <summary>
	/// Box the preview sprite is fitted into with its aspect ratio kept; e.g. a 1920x1080 capture
	/// uses min(600/1920, 300/1080) = 0.278 and shows at about 533x300.
	/// </summary>
	[SerializeField]
	private Vector2 SSCheckSize = new Vector2(600.0f, 300.0f) ;	//キャプチャ確認の画像エリア

	//保存場所の設定等
	private string CaptureImagePath = string.Empty ;
	/// <summary>
	/// Bare file name handed to Application.CaptureScreenshot; CaptureImagePath holds the path that
	/// is polled and read afterwards, and the two differ only on mobile.
	/// </summary>
	private string CaptureImageName = string.Empty ;
	
	//クリックエリア初期タッチ座標
	private Vector2 TouchInitPos = Vector2.zero ;
	//クリックエリア最終タッチ座標
	private Vector2 TouchEndPos = Vector2.zero ;
	//キャッシュ
	private ButtonAnimation TouchArea
	{
		// Each UI lookup below is cached on first access, and the getter asks UIManager again
		// whenever the cached reference compares equal to null, which includes a destroyed Unity
		// object.
		get
		{
			if( this.touchArea == null )
			{
				this.touchArea = UIManager.Instance.GetUIChild<ButtonAnimation>( UserUI.eUIKind.Canvas_Capture, AREA_PATH ) ;
			}

			return this.touchArea ;
		}
	}

	private RectTransform TouchRect
	{
		get
		{
			if( this.touchRect == null )
			{
				this.touchRect = UIManager.Instance.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Capture, AREA_PATH ) ;
			}

			return this.touchRect ;
		}
	}

	private RectTransform NotPermit
	{
		get
		{
			if( this.notPermit == null )
			{
				this.notPermit = UIManager.Instance.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Capture, NOT_PERMIT_PATH ) ;
			}

			return this.notPermit ;
		}
	}

	private RectTransform IconRect
	{
		get
		{
			if( this.iconRect == null )
			{
				this.iconRect = UIManager.Instance.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Capture, ICON_PATH ) ;
			}

			return this.iconRect ;
		}
	}

	private Image ShotImage
	{
		get
		{
			if( this.shotImage == null )
			{
				this.shotImage = UIManager.Instance.GetUIChild<Image>( UserUI.eUIKind.Canvas_Capture, SHOT_PATH ) ;
			}

			return this.shotImage ;
		}
	}

	private CanvasGroup	CheckCanvas
	{
		get
		{
			if( this.checkCanvas == null )
			{				
				this.checkCanvas = UIManager.Instance.GetUIChild<CanvasGroup>( UserUI.eUIKind.Canvas_Capture, CHECK_PATH ) ;
			}

			return this.checkCanvas ;
		}
		// Init assigns null here after hiding the panel, so the next read looks the panel up
		// again.
		set
		{
			this.checkCanvas = value ;
		}
	}

	private RectTransform DeleteCheck
	{
		get
		{
			if( this.deleteCheck == null )
			{
				this.deleteCheck = UIManager.Instance.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Capture, DELETE_CHECK_PATH ) ;
			}

			return this.deleteCheck ;
		}
	}

	private CanvasGroup AreaGroup
	{
		get
		{
			if( this.areaGroup == null )
			{
				this.areaGroup = UIManager.Instance.GetUIChild<CanvasGroup>( UserUI.eUIKind.Canvas_Capture, AREA_PATH ) ;
			}

			return this.areaGroup ;
		}
	}

	private Image CaptureLogo
	{
		get
		{
			if( this.captureLogo == null )
			{
				this.captureLogo = UIManager.Instance.GetUIChild<Image>( UserUI.eUIKind.Canvas_Capture, LOGO_PATH ) ;
			}

			return this.captureLogo ;
		}
	}
	//キャッシュ

	//Unity関数
	void Awake()
	{
		this.CheckInstance() ;

		this.CheckPermit( true ) ;
		// Init(true) only clears flags and returns before touching any UI, so the permission read
		// just above is not shown on the icons until a later Init(false), SetPermit or permission
		// step.
		this.Init( true ) ;
	}
	//Unity関数


	//インスタンス
	public void Init( bool _isAwake = false )
	{
		this.IsCapture = false ;
		this.IsCaptureWait = false ;
		this.IsCaptureError = false ;
		this.IsCaptureCheck = false ;
		this.CaptureSprite = null ;
		this.CaptureImagePath = string.Empty ;
		this.IsCaptureSave = false ;
		this.IsUIHide = false ;
		this.IsPadPrevActive = false ;
		this.IsFrontButtonPrevActive = false ;
		this.IsCapturePermitDialog = false ;

		this.TouchInitPos = Vector2.zero ;
		this.TouchEndPos = Vector2.zero ;
		this.IsTouchOn = false ;
		this.IsAfterIconMove = false ;
		this.IsAfterIconMoveEndTime = 0.0f ;
		this.IsShotImageMove = false ;
		this.ShotImageMoveEndTime = 0.0f ;
		this.IsSlowStart = false ;

		this.CheckAlphaEndTime = 0.0f ;

		// Awake stops here; the rest resets the touch area and shot image to the resting width,
		// hides the confirmation panel and the logo, and shows the icon that matches the
		// permission.
		if( _isAwake == true )
		{
			return ;
		}

		this.ChangeTouchAreaSize( this.TouchAreaExpandWidthMin ) ;
		this.ChangeShotImageSize( this.TouchAreaExpandWidthMin ) ;
		this.CheckCanvas.gameObject.SetActive( false ) ;
		this.CheckCanvas = null ;
		this.CaptureLogo.gameObject.SetActive( false ) ;
		
		this.ChangeCaptureIcon( this.IsCapturePermit ) ;
	}

	//タスクが切り替わったときの処理
	void OnApplicationPause( bool pauseStatus )
	{
		// If the app is paused while the icon is held, the hold is ended as a failed release and
		// the BGM and SE volumes saved when the hold began are restored.
		if( this.IsCapturePermit == true )
		{
			if( pauseStatus == true )
			{
				if( this.TouchArea.IsCheckHolding() == true )
				{
					CaptureButtonHoldOut( false ) ;
					AudioManager am = AudioManager.Instance ;
					am.BgmVolume = this.BgmVolPrev ;
					am.SeVolume = this.SeVolPrev ;
					am.UpdateVolume() ;
				}
			}
		}
		
	}


	/// <summary>
	/// カメラ機能の権限がおりているかを確認する
	/// </summary>
	/// <param name="" =>開発者用</param>
	public void CheckPermit(bool _isInit = false)
	{
		// Asks Util for the external storage write permission and stores the answer; the visible
		// icons are not changed here.
		bool b_ret = Util.PermissionCheck( "android.permission.WRITE_EXTERNAL_STORAGE" ) ;

		this.IsCapturePermit = b_ret ;
	}

	/// <summary>
	/// カメラ機能の権限を更新する
	/// </summary>
	/// <param name="" =>開発者用</param>
	public void SetPermit( bool _isPermit )
	{
		this.IsCapturePermit = _isPermit ;

		this.ChangeCaptureIcon( this.IsCapturePermit ) ;
	}

	/// <summary>
	/// カメラ機能の権限の状態に合わせて該当するアイコンの表示を行う
	/// </summary>
	/// <param name="" =>開発者用</param>
	private void ChangeCaptureIcon( bool _isPermit )
	{
		// Leaves exactly one of the touch area and the not-permitted icon active, calling
		// SetActive only when the current state differs.
		bool b_checkArea = this.TouchArea.gameObject.activeInHierarchy ;
		bool b_checkNot = this.NotPermit.gameObject.activeInHierarchy ;

		if( _isPermit == true )
		{
			if( b_checkArea == false )
			{
				this.TouchArea.gameObject.SetActive( true ) ;
			}
			if( b_checkNot == true )
			{
				this.NotPermit.gameObject.SetActive( false ) ;
			}
		}
		else
		{
			if( b_checkArea == true )
			{
				this.TouchArea.gameObject.SetActive( false ) ;
			}
			if( b_checkNot == false )
			{
				this.NotPermit.gameObject.SetActive( true ) ;
			}
		}
	}

	/// <summary>
	/// キャプチャ確認をしているか
	/// </summary>
	/// <param name="" => 戻り値</param>
	public bool IsCheckCapture()
	{
		// With permission, this reports whether a capture is in progress (from the start of
		// ProcScreenShot until Init); without it, whether the permission dialog is open.
		if( this.IsCapturePermit == true )
		{
			return this.IsCapture ;
		}
		else
		{
			return this.IsCapturePermitDialog ;
		}
	}

	/// <summary>
	/// キャプチャアイコンタッチ中か
	/// </summary>
	/// <param name="" => 戻り値</param>
	public bool IsCaptureTouch()
	{
		return this.IsTouchOn ;
	}

	/// <summary>
	/// タッチエリア幅変更
	/// </summary>
	/// <param name="" => 幅</param>
	private void ChangeTouchAreaSize( float _width )
	{
		this.TouchRect.sizeDelta = new Vector2( _width, this.TouchRect.sizeDelta.y ) ;
	}

	/// <summary>
	/// キャプチャ画像幅変更
	/// </summary>
	/// <param name="" => 幅</param>
	private void ChangeShotImageSize( float _width )
	{
		this.ShotImage.rectTransform.sizeDelta = new Vector2( _width, this.ShotImage.rectTransform.sizeDelta.y ) ;
	}
	//インスタンス


	public void ProcCapture()
	{
		// Each call advances one step and returns, and the fades and animations are timed with
		// Time.realtimeSinceStartup, so they only progress over later calls; the three branches
		// are permission granted, not granted with no dialog, and dialog open.
		if( this.IsCapturePermit == true )
		{
			// While WriteStorage runs, all input is ignored until its Init clears IsCaptureSave.
			if( this.IsCaptureSave == true )
			{
				return ;
			}

			// The confirmation flow starts only after ProcScreenShot has finished and the
			// post-success icon animation has ended.
			if( this.IsCapture == true && this.IsCaptureWait == false && this.IsAfterIconMove == false )
			{
				UIManager um = UIManager.Instance ;
				// The first call sets up the panel at alpha 0 and returns; the following calls
				// fade it in before any button is accepted.
				if( this.IsCaptureCheck == false )
				{
					this.IsCaptureCheck = true ;
					this.DeleteCheck.gameObject.SetActive( false ) ;
					this.CheckCanvas.gameObject.SetActive( true ) ;
					this.CheckCanvas.alpha = 0.0f ;
					this.CheckAlphaEndTime = Time.realtimeSinceStartup + this.CheckAlphaTime ;

					Image ss = um.GetUIChild<Image>( UserUI.eUIKind.Canvas_Capture, CHECK_SS_PATH ) ;
					RectTransform ssPare = ss.transform.parent as RectTransform ;
					Button sns = um.GetUIChild<Button>( UserUI.eUIKind.Canvas_Capture, CHECK_SNS_BUTTTON_PATH ) ;
					Text ct = um.GetUIChild<Text>( UserUI.eUIKind.Canvas_Capture, CHECK_TEXT_PATH ) ;
						
					if( this.IsCaptureError == false )
					{
						ssPare.gameObject.SetActive( true ) ;
						sns.interactable = true ;
						ct.text = "已保存截图" ;

						ss.sprite = this.CaptureSprite ;
						// The smaller of the two ratios wins, so neither side of the sprite
						// overflows SSCheckSize.
						float widthRate = this.SSCheckSize.x / this.CaptureSprite.rect.width ;
						float heightRate = this.SSCheckSize.y / this.CaptureSprite.rect.height ;
						float rate = Mathf.Min( widthRate, heightRate ) ;

						ss.rectTransform.sizeDelta = new Vector2( this.CaptureSprite.rect.width * rate, this.CaptureSprite.rect.height * rate ) ;

						// e.g. a 533x300 image gets a 543x310 parent with the default frame of 10.
						ssPare.sizeDelta = new Vector2( ss.rectTransform.sizeDelta.x + this.CaptureImageFrameSize, ss.rectTransform.sizeDelta.y + this.CaptureImageFrameSize ) ;
					}
					else
					{
						// CaptureSprite is null after a failed capture, so the preview frame is
						// hidden and sharing is disabled instead of sizing an image.
						ssPare.gameObject.SetActive( false ) ;
						sns.interactable = false ;
						ct.text = "截图失败" ;
					}
					
					return ;
				}
				else
				{
					if( this.CheckCanvas.alpha < 0.999f )
					{
						// Alpha rises linearly over CheckAlphaTime; e.g. with 0.3 s and 0.15 s
						// left it is 1 - 0.15 / 0.3 = 0.5, and buttons are not read until it
						// reaches 0.999.
						this.CheckCanvas.alpha = 1.0f - ( this.CheckAlphaEndTime - Time.realtimeSinceStartup ) / this.CheckAlphaTime ;
						return ;				
					}
				}

				UserUI.eButtonUniquType buttonType = um.GetButtonEventUnique() ;
				// Save restores the hidden UI and starts WriteStorage, which sets IsCaptureSave
				// and ends with Init.
				if( buttonType == UserUI.eButtonUniquType.Capture_OK )
				{
					CaptureUIHideOff() ;
					this.StartCoroutine( this.WriteStorage() ) ;
					return ;
				}
				else
				{
					// Sharing is offered only on iOS and Android; it passes a fixed post text, a
					// fixed link string and the local capture path, and the panel stays open
					// afterwards.
					if( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android )
					{
						if( buttonType == UserUI.eButtonUniquType.SNS )
						{
							//投稿文を設定する
							string PostSentence = "#短篇RPG\u00A0#永夜钟塔" ;

							string taskName = string.Empty ;

							string filePath = this.CaptureImagePath ;

							taskName = " http://share.example/j/sample" ;

							SocialConnector.SocialConnector.Share( PostSentence, taskName, filePath ) ;
						}
					}
				}

				HardKeyManager hkm = HardKeyManager.Instance ;

				bool b_keyBack = false ;
				bool b_deleteCheckBack = false ;
				// The B key acts as Back while the delete confirmation is hidden and as No while
				// it is shown.
				if( hkm.GetInputKey( eHardKeyKind.B, eHardKeyInput.Down ) == true )
				{
					hkm.SetInputKeyDelay() ;
					if( this.DeleteCheck.gameObject.activeInHierarchy == false )
					{
						b_keyBack = true ;
					}
					else
					{
						b_deleteCheckBack = true ;
					}
				}

				//SNSで共有以外
				if( buttonType == UserUI.eButtonUniquType.Back || b_keyBack == true )
				{
					// Back does not close the panel; it opens the delete confirmation.
					this.DeleteCheck.gameObject.SetActive( true ) ;
				}
				else
				{
					bool b_ret = false ;
					// On the B-key path b_ret stays false, so the confirmation just closes; a Yes
					// reported by IsButtonEventYesNo deletes the capture file, restores the UI and
					// resets all state.
					if( b_deleteCheckBack == true || um.IsButtonEventYesNo( ref b_ret ) == true )
					{
						if( b_ret == true )
						{
							this.StartCoroutine( this.DeleteImage( this.CaptureImagePath ) ) ;
							CaptureUIHideOff() ;	//戻る
							this.Init( false ) ;
						}
						else
						{
							this.DeleteCheck.gameObject.SetActive( false ) ;
						}
					}
				}

				return ;
			}

			if( this.IsTouchOn == false )
			{
				if( this.IsAfterIconMove == true )
				{
					// iconRate goes from 0 to 1 in real time over AfterIconMoveTime; e.g. halfway
					// through, the icon sits at 91 * 0.5 = 45.5 and the shot image is 45.5
					// narrower than its sprite.
					float iconRate = 1.0f - ( this.IsAfterIconMoveEndTime - Time.realtimeSinceStartup ) / this.AfterIconMoveTime ;
					if( iconRate > 0.9999f )
					{
						iconRate = 1.0f ;
						this.IsAfterIconMove = false ;
					}
					float widthMax = this.IconEndPosition - this.IconInitPosition ;
					float moveWidth = widthMax * iconRate ;
					this.IconRect.anchoredPosition = new Vector2( moveWidth, this.IconRect.anchoredPosition.y ) ;

					moveWidth = this.TouchAreaExpandWidthMin * iconRate ;
					ChangeShotImageSize( this.ShotImage.sprite.rect.width - moveWidth ) ;
					
					// On the final step the time scale returns to 1.0, and the icon and shot image
					// snap back to their resting values.
					if( this.IsAfterIconMove == false )
					{
						FPSManager.Instance.ChangeTimeScale( 1.0f ) ;
						this.IconRect.anchoredPosition = new Vector2( this.IconInitPosition, this.IconRect.anchoredPosition.y ) ;

						ChangeShotImageSize( this.TouchAreaExpandWidthMin ) ;
					}
					return ;
				}

				// A new slide can begin only while no capture is in progress, because IsCapture
				// stays true until Init.
				if( this.IsCapture == false && this.TouchArea.IsCheckHolding() == true )
				{
					this.IsTouchOn = true ;
					this.IsSlowStart = true ;
					this.IsShotImageMove = true ;

					this.ShotImageMoveEndTime = Time.realtimeSinceStartup + this.ShotImageMoveTime ;


					// Touch 0's position becomes the origin of the drag distance measured on later
					// calls.
					this.TouchInitPos = TouchManager.Instance.GetPositon( 0 ) ;
					this.TouchEndPos = this.TouchInitPos ;

					this.ChangeTouchAreaSize( this.TouchAreaExpandWidthMax ) ;
					this.CaptureLogo.gameObject.SetActive( true ) ;
					// Each held call multiplies the logo alpha by 1.2, clamped to LogoAlphaMax, so
					// from 0.01 it reaches 0.5 after about 22 calls.
					this.CaptureLogo.color = new Color( 1.0f, 1.0f, 1.0f, 0.01f ) ;

					AudioManager am = AudioManager.Instance ;
					// Volumes are saved before they are halved; every release path and
					// OnApplicationPause put these saved values back.
					this.BgmVolPrev = am.BgmVolume ;
					this.SeVolPrev = am.SeVolume ;
					am.BgmVolume /= 2.0f ;
					am.SeVolume /= 2.0f ;
					am.UpdateVolume() ;
				}
				
			}
			else
			{
				bool b_done = false ;
				bool b_success = false ;
				if( this.TouchArea.IsCheckHolding() == true )
				{
					this.TouchEndPos = TouchManager.Instance.GetPositon( 0 ) ;

					// Only horizontal movement counts, clamped to
					// IconInitPosition..IconEndPosition; e.g. a drag of +80 puts the icon at 80,
					// which meets the default threshold of 75, while a leftward drag stays at 0.
					this.IconRect.anchoredPosition = new Vector2( Mathf.Clamp( this.TouchEndPos.x - this.TouchInitPos.x, this.IconInitPosition, this.IconEndPosition ), this.IconRect.anchoredPosition.y ) ;
					if( this.IconRect.anchoredPosition.x >= this.CaptureSlideLength )
					{
						b_success = true ;
					}

					if( this.IsSlowStart == true )
					{
						// IsSlowStart is cleared once the minimum is reached, so later calls leave
						// the time scale alone.
						float speed = FPSManager.Instance.GameSpeed * this.SlowSpeedRate ;
						if( speed <= this.GameSpeedSlowSpeedMin )
						{
							this.IsSlowStart = false ;
							speed = this.GameSpeedSlowSpeedMin ;
						}
						FPSManager.Instance.ChangeTimeScale( speed ) ;
					}

					Color logoColor = this.CaptureLogo.color ;
					logoColor.a = Mathf.Clamp( logoColor.a * 1.2f, 0.0f, this.LogoAlphaMax ) ;
					this.CaptureLogo.color = logoColor ;
				}
				else
				{
					b_done = true ;
				}

				//アイコンベリッとはがれたとき
				if( b_done == true || b_success == true )
				{
					AudioManager am = AudioManager.Instance ;
					am.BgmVolume = this.BgmVolPrev ;
					am.SeVolume = this.SeVolPrev ;
					am.UpdateVolume() ;

					if( b_success == true )
					{
						this.CaptureLogo.color = new Color( 1.0f, 1.0f, 1.0f, this.LogoAlphaMax ) ;

						// On success the logo is set to LogoAlphaMax and left active, and the
						// capture coroutine starts at once while the icon animation runs alongside
						// it.
						am.PlaySe( eSeNameExtension.GetName( SeList.Instance.CameraSe ) ) ;

						this.IsAfterIconMove = true ;
						this.IsAfterIconMoveEndTime = Time.realtimeSinceStartup + this.AfterIconMoveTime ;

						this.StartCoroutine( this.ProcScreenShot( SS_DEFAULT_NAME, null ) ) ;
					}

					// After a success the time scale, icon and logo are left as they are, for the
					// icon animation and ProcScreenShot to reset.
					this.CaptureButtonHoldOut( b_success ) ;
				}

				if( this.IsShotImageMove == true )
				{
					float shotMoveRate = 1.0f - ( this.ShotImageMoveEndTime - Time.realtimeSinceStartup ) / this.ShotImageMoveTime ;
					
					float comWidth = this.ShotImage.sprite.rect.width ;	//表示する幅
					// Width grows toward the sprite width over ShotImageMoveTime, and dividing by
					// GameSpeed offsets the slowdown; e.g. a 200-pixel sprite at rate 0.25 and
					// speed 0.5 gives 200 * 0.25 * 2 = 100.
					float moveWidth = comWidth * shotMoveRate  * ( 1.0f / FPSManager.Instance.GameSpeed ) ;	//「 * ( 1.0f / FPSManager.Instance.GameSpeed )」ゲーム速度を戻して調節する
					if( moveWidth >= comWidth )
					{
						moveWidth = comWidth ;
						this.IsShotImageMove = false ;
					}
					this.ChangeShotImageSize( moveWidth ) ;
				}

			}
		}
		else if( this.IsCapturePermitDialog == false )
		{
			// Tapping the not-permitted icon re-reads the permission first and opens the dialog
			// only if it is still missing.
			if( UIManager.Instance.IsButtonEventUnique( UserUI.eButtonUniquType.CaptureNotPermit ) == true )
			{
				this.CheckPermit( false ) ;

				//権限取得できた場合
				if( this.IsCapturePermit == true )
				{
					this.ChangeCaptureIcon( this.IsCapturePermit ) ;
				}
				else
				{
					this.IsCapturePermitDialog = true ;
					this.PermissionCheckUIState( true ) ;
				}
			}
		}
		else
		{
			bool b_ret = false ;
			bool b_exe = false ;

			HardKeyManager hkm = HardKeyManager.Instance ;
			UIManager um = UIManager.Instance ;

			// With hard-key navigation enabled, left and right move the selection, A confirms the
			// focused button and B answers No; otherwise only B is read.
			if( hkm.IsCheckEnable() == true )
			{
				if( hkm.GetInputAxis( eHardKeyKind.L_AxisR ) == true )
				{
					hkm.MoveGroup( 1, 0 ) ;
				}
				else if( hkm.GetInputAxis( eHardKeyKind.L_AxisL ) == true )
				{
					hkm.MoveGroup( -1, 0 ) ;
				}
				else if( hkm.GetInputKey( eHardKeyKind.A, eHardKeyInput.Down ) == true )
				{
					b_exe = hkm.GetGroupButtonYesNo( ref b_ret ) ;
				}
				else if( hkm.GetInputKey( eHardKeyKind.B, eHardKeyInput.Down ) == true )
				{
					b_exe = true ;
					b_ret = false ;
				}
			}
			else
			{
				if( hkm.GetInputKey( eHardKeyKind.B, eHardKeyInput.Down ) )
				{
					b_exe = true ;
					b_ret = false ;
					hkm.SetInputKeyDelay() ;
				}
			}

			if( b_exe == true || um.IsButtonEventYesNo( ref b_ret ) == true )
			{
				if( b_ret == true )
				{
					// Registers this GameObject's name and the names of the two public callbacks,
					// which are taken from delegates so they follow a rename, then requests the
					// permission; the dialog stays open until one of those callbacks clears
					// IsCapturePermitDialog.
					Util.PermissionResultSet( this.gameObject.name, new System.Action( this.OnPermitMethod ).Method.Name, new System.Action( this.NotPermitMethod ).Method.Name ) ;

					Util.PermissionRequest( "android.permission.WRITE_EXTERNAL_STORAGE" ) ;
	            }
				else
				{
					this.IsCapturePermitDialog = false ;
					this.PermissionCheckUIState( false ) ;
				}
			}
		}
	}


	//クリックアイコンを離した時
	private void CaptureButtonHoldOut( bool _isSuccess )
	{

		// A failed release restores the icon, the shot image, the time scale and the logo; the
		// touch area width and the hold flags are reset in both cases.
		if( _isSuccess == false )
		{
			this.IconRect.anchoredPosition = new Vector2( this.IconInitPosition, this.IconRect.anchoredPosition.y ) ;
			ChangeShotImageSize( this.TouchAreaExpandWidthMin ) ;
			FPSManager.Instance.ChangeTimeScale( 1.0f ) ;
			this.CaptureLogo.gameObject.SetActive( false ) ;
		}
		this.ChangeTouchAreaSize( this.TouchAreaExpandWidthMin ) ;
		this.IsTouchOn = false ;
		this.IsSlowStart = false ;
		this.IsShotImageMove = false ;
	}

	// 時刻で記述する
	private string GetDataString()
	{
		// Uses the culture's general date-time text; removing colons, slashes, spaces and the
		// AM/PM marker leaves a compact suffix that changes every second in cultures that use only
		// those separators.
		string strData = System.DateTime.Now.ToString("G");	//日付と時刻
		strData = Util.StringReplace( strData, ":", string.Empty ) ;
		strData = Util.StringReplace( strData, "PM", string.Empty ) ;
		strData = Util.StringReplace( strData, "AM", string.Empty ) ;
		strData = Util.StringReplace( strData, "/", string.Empty ) ;
		strData = Util.StringReplace( strData, " ", string.Empty ) ;
		return "_" + strData ;
	}

	//プラットホーム毎に画像の種類を変える
	private string GetImageExtention()
	{
		// Returns the same extension on every platform; WriteStorage also uses it to strip the
		// extension from CaptureImageName.
		return ".png" ;
	}

	private IEnumerator ProcScreenShot( string _imageName = SS_DEFAULT_NAME, System.Action _action = null )
	{
		Debug.Log( LOG_TAG + "START" ) ;
		// A failure in analytics is caught and logged, so it cannot stop the capture.
		try
		{
			FbAnalytics.Instance.AnalyticsSend( eFbAnalyticsKind.Screenshot ) ;
			Debug.Log ( LOG_TAG + "ANALYTICS_SUCCESS" ) ;
		}
		catch
		{
			Debug.Log ( LOG_TAG + "ANALYTICS_FAILED" ) ;
		}
	
		// IsCapture blocks new slides, and IsCaptureWait holds off the confirmation panel until
		// this coroutine finishes.
		this.IsCapture = true ;
		this.IsCaptureWait = true ;
		this.IsCaptureError = false ;
		this.IsCaptureCheck = false ;

		this.CaptureSprite = null ;
		this.CaptureImagePath = string.Empty ;

		// Optional white flash: fades in over 0.1 s, and a fade-out of 0.1 s is started 0.12 s
		// later.
		if( IS_FLASH == true )
		{
			GEvent m_evt = GEvent.Instance ;

			m_evt.SetFadeColor( Color.white ) ;
			m_evt.FadeIn( 0.1f ) ;

			this.StartCoroutine( Util.DelayMethodTime( 0.12f, () =>
			{
				m_evt.FadeOut( 0.1f ) ;
			}, true ) ) ;
		}

		this.CaptureImagePath = _imageName ;
		// On mobile, Application.CaptureScreenshot writes a bare name under
		// Application.persistentDataPath, so the polled path is combined here and the previous
		// file is deleted below; elsewhere the name gets a time suffix and serves as a relative
		// path.
		if( ( Application.platform == RuntimePlatform.IPhonePlayer ) || ( Application.platform == RuntimePlatform.Android ) )
		{
			this.CaptureImagePath += this.GetImageExtention() ;

			this.CaptureImageName = this.CaptureImagePath ;

			this.CaptureImagePath = Path.Combine( Application.persistentDataPath, this.CaptureImagePath ) ;
		}
		else
		{
			this.CaptureImagePath += this.GetDataString() + this.GetImageExtention() ;
			this.CaptureImageName = this.CaptureImagePath ;
		}

		//同じファイルが無いことを確認
		//出力用のファイル名決定
		File.Delete( this.CaptureImagePath ) ;
		Debug.Log( LOG_TAG + "DELETE" ) ;

		//画像以外のUIを隠す
			this.CaptureUIHideOn() ;

		//キャプチャ取得
		if( this.IsCaptureImageRateScreenNear == false )
		{
			// CaptureScreenshot only schedules the write, so the loop below polls for the file;
			// the logo is still active at this point, while the touch area, the pad and the front
			// button have been hidden.
			Application.CaptureScreenshot( this.CaptureImageName, this.CaptureImageRate ) ;
		}
		else
		{
			float maxScreen = Mathf.Max( Screen.width, Screen.height ) ;
			int screenRate = Mathf.RoundToInt(  this.CaptureImageRateScreenNearSize / maxScreen ) ;
			Application.CaptureScreenshot( this.CaptureImageName, screenRate ) ;
		}
		Debug.Log( LOG_TAG + "CAPTURE" ) ;

		float m_latency = 0.0f ;
		 
		while( true )
		{
			// Gives up after CaptureLateTime of accumulated Time.deltaTime and marks an error; a
			// slowed time scale left over from the slide stretches this limit in real time.
			if( this.IsCaptureLate == true && m_latency > this.CaptureLateTime )
			{
				this.IsCaptureError = true ;
				break ;
			}

			if( File.Exists( this.CaptureImagePath ) == true )
			{
				break ;
			}

			m_latency += Time.deltaTime ;
			yield return null ;
		}

		//ロゴ非表示
		this.CaptureLogo.gameObject.SetActive( false ) ;

		if( this.IsCaptureError == true )
		{
			Debug.Log( LOG_TAG + "ERROR" ) ;
		}

		//コールバックメソッド呼び出し
		if( _action != null )
		{
			// The callback runs on both success and error, before the image is loaded.
			_action() ;
		}

		//キャプチャ画像の取得
		if( this.IsCaptureError == false )
		{
			//以下の順で処理しないと情報が空っぽになる
			Texture2D cTex = new Texture2D(0,0, BelraLor_GSystem.GetTextureFormat_2(), false);
			int bogus_count = this.TextureBogusContinue ;
			WaitForSeconds bogus_wait = new WaitForSeconds( this.TextureBogusWaitSecond ) ;
			// Makes up to TextureBogusContinue + 1 reads, waiting TextureBogusWaitSecond after
			// each bogus one; when every read is bogus, the last loaded texture is still used for
			// the sprite.
			while( bogus_count >= 0 )
			{
				byte[] cBuf = File.ReadAllBytes( this.CaptureImagePath ) ;

				cTex.LoadImage(cBuf);

				if( cTex.IsTexBogus() == false )
				{
					break ;
				}
				else
				{
					--bogus_count ;
				}

				yield return bogus_wait ;
			}

		    this.CaptureSprite = Sprite.Create( cTex, new Rect( 0.0f, 0.0f, cTex.width, cTex.height ), Vector2.zero ) ;
			// Apply(true, true) uploads with mipmaps and drops the CPU copy, so the texture is no
			// longer readable from script; the sprite refers to this same texture.
			cTex.Apply( true, true ) ;
		}

		// Clearing IsCaptureWait lets ProcCapture open the confirmation panel on its next call,
		// once the icon animation has also ended.
		this.IsCaptureWait = false ;
		Debug.Log( LOG_TAG + "END" ) ;
	}

	//ファイル削除
	private IEnumerator DeleteImage( string _path )
	{
		// Started as a coroutine, but the delete itself runs synchronously on the first step.
		File.Delete( _path ) ;

		yield return null ;
	}

	private IEnumerator WriteStorage()
	{
		// IsCaptureSave makes ProcCapture return early until the Init at the end of this coroutine
		// clears it.
		this.IsCaptureSave = true ;
		string filePath = this.CaptureImagePath ;
		string tmpName = this.CaptureImageName ;
		
		// Off Android, or when the capture failed, nothing is copied. The capture stays at its
		// original path and the state is reset.
		if( Application.platform != RuntimePlatform.Android || this.IsCaptureError == true )
		{
			yield return null ;
			this.Init( false ) ;
			yield break ;
		}

		// e.g. the default name with ".png" loses its extension here, and the copy is named name +
		// time suffix + ".png" inside Pictures/Screenshots.
		tmpName = tmpName.Replace( this.GetImageExtention(), string.Empty ) ;

		using (AndroidJavaClass jcEnvironment = new AndroidJavaClass("android.os.Environment")) 
		{
			using (AndroidJavaObject joPublicDir = jcEnvironment.CallStatic<AndroidJavaObject>("getExternalStoragePublicDirectory",
				jcEnvironment.GetStatic<string>("DIRECTORY_PICTURES")))
			{
				string tmpDir = joPublicDir.Call<string>("toString") ;
				Debug.Log( "MediaDir:" + tmpDir ) ;
				tmpDir = tmpDir + "/Screenshots" ;

				// After CreateDirectory, the coroutine waits frame by frame until the folder is
				// reported to exist.
				if( !Directory.Exists( tmpDir ) )
				{
					Directory.CreateDirectory( tmpDir );	//ふぉるだがなければ作る。

					while( !Directory.Exists( tmpDir ) )
					{
						yield return null ;
					}
				}

				tmpDir = tmpDir + "/" + tmpName + this.GetDataString() + this.GetImageExtention() ;

				// 読み込んだファイルを書き込む
				byte[] pngBytes = File.ReadAllBytes(filePath);
				// Only the write is guarded; on failure the local capture is deleted and the state
				// is reset, with no copy made.
				try
				{
					File.WriteAllBytes( tmpDir, pngBytes);
				}
				catch( System.Exception e )
				{
					Debug.Log("StorageWriteError");
					Debug.Log( e.Message);
					//一度保存したものは削除
					this.StartCoroutine( this.DeleteImage( filePath ) ) ;
					this.Init( false ) ;
					yield break;
				}

				// Waits for the copy to appear before deleting the local original and asking the
				// media scanner to index the new file.
				while( !File.Exists( tmpDir ) )
				{
					Debug.Log("NoFile:" + tmpDir );
					yield return null;
				}
				//一度保存したものは削除
				this.StartCoroutine( this.DeleteImage( filePath ) ) ;
				Debug.Log( "MediaDirWriteFileOK:" +  tmpDir );

				ScanFile( tmpDir ) ;
			}
		}
		this.Init( false ) ;
	}


	private static void ScanFile( string _path, string _mimeType = null )
	{
		// The media scanner exists only on Android; on other platforms this returns without doing
		// anything.
		if( Application.platform != RuntimePlatform.Android )
		{
			return ;
		}

		using( AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer" ) )
		{
			using( AndroidJavaObject joActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" ) )
			{
				// getApplicationContextを取得して、ActivityのContextを取得
				using( AndroidJavaObject joContext = joActivity.Call<AndroidJavaObject>( "getApplicationContext" ) ) 
				{
					using( AndroidJavaClass jcMediaScannerConnection = new AndroidJavaClass( "android.media.MediaScannerConnection" ) )
					{
						using( AndroidJavaClass jcEnvironment = new AndroidJavaClass( "android.os.Environment" ) )
						{
							using( AndroidJavaObject joDir = jcEnvironment.CallStatic<AndroidJavaObject>( "getExternalStorageDirectory" ) )
							{
                                Debug.Log( "scanFile" + _path ) ;
								string[] mimeTypes = ( _mimeType == null ) ? null : new string[]{ _mimeType } ;
								// A null MIME-type array lets the scanner infer the type from the
								// file extension, and the null callback means no completion is
								// reported.
								jcMediaScannerConnection.CallStatic("scanFile", joContext, new string[]{ _path } , mimeTypes, null ) ;
							}
						}
					}
				}
			}
		}
	}

	private void CaptureUIHideOn()
	{
		// The IsUIHide guard keeps repeated calls from overwriting the saved visibility flags.
		if( this.IsUIHide == true )
		{
			return ;
		}

		this.IsUIHide = true ;
	
		UIManager um = UIManager.Instance ;

		// The capture controls are hidden through alpha only, so they stay active and keep their
		// layout.
		this.AreaGroup.alpha = 0.0f ;

		//パッド
		FieldScene fs = SceneManager.Instance.GetScene<FieldScene>( UserScene.eSceneKind.Field ) ;
		// Outside the Field scene only the capture area is hidden; the pad and front-button flags
		// are left unchanged.
		if( fs == null )
		{
			return ;
		}

		// Only elements that were visible are hidden and recorded, so CaptureUIHideOff never shows
		// anything that was already off.
		this.IsPadPrevActive = um.IsUIActive( UserUI.eUIKind.Canvas_Pad ) ;
		if( this.IsPadPrevActive == true )
		{
			um.SetUIActive( UserUI.eUIKind.Canvas_Pad, false ) ;
		}

		//フロント
		GameObject fObj = um.GetUIChild<Transform>( UserUI.eUIKind.Canvas_Field, "FrontCheckButton" ).gameObject ;
		this.IsFrontButtonPrevActive = fObj.activeInHierarchy ;
		if( this.IsFrontButtonPrevActive == true )
		{
			fObj.SetActive( false ) ;
		}
	}

	private void CaptureUIHideOff()
	{
		if( this.IsUIHide == false )
		{
			return ;
		}

		this.IsUIHide = false ;

		UIManager um = UIManager.Instance ;

		this.AreaGroup.alpha = 1.0f ;
		if( this.IsPadPrevActive == true )
		{
			um.SetUIActive( UserUI.eUIKind.Canvas_Pad, true ) ;
		}
		if( this.IsFrontButtonPrevActive == true )
		{
			um.SetUIChildActive( UserUI.eUIKind.Canvas_Field, "FrontCheckButton", true ) ;
		}
	}

	public void PermissionCheckUIState( bool _isState )
	{
		// true saves the visibility of the touch area, the confirmation panel, the logo and the
		// not-permitted icon, then hides them while PermissionCheck is shown; false restores those
		// saved states, so a false call only makes sense after a true one.
		UIManager um = UIManager.Instance ;

		if( _isState == true )
		{
			this.IsCheckPrevArea = this.TouchArea.gameObject.activeInHierarchy ;
			this.IsCheckPrevSpace = this.CheckCanvas.gameObject.activeInHierarchy ;
			this.IsCheckPrevLogo = this.CaptureLogo.gameObject.activeInHierarchy ;
			this.IsCheckNotPermit = this.NotPermit.gameObject.activeInHierarchy ;

			if( this.IsCheckPrevArea == true )
			{
				this.TouchArea.gameObject.SetActive( false ) ;
			}
			if( this.IsCheckPrevSpace == true )
			{
				this.CheckCanvas.gameObject.SetActive( false ) ;
			}
			if( this.IsCheckPrevLogo == true )
			{
				this.CaptureLogo.gameObject.SetActive( false ) ;
			}
			if( this.IsCheckNotPermit == true )
			{
				this.NotPermit.gameObject.SetActive( false ) ;
			}
		}
		else
		{
			this.TouchArea.gameObject.SetActive( this.IsCheckPrevArea ) ;
			this.CheckCanvas.gameObject.SetActive( this.IsCheckPrevSpace ) ;
			this.CaptureLogo.gameObject.SetActive( this.IsCheckPrevLogo ) ;
			this.NotPermit.gameObject.SetActive( this.IsCheckNotPermit ) ;
		}

		um.SetUIChildActive( UserUI.eUIKind.Canvas_Capture, PERMISSION_CHECK_PATH, _isState ) ;
	}


	/// <summary>
	/// Its name is registered with Util.PermissionResultSet for a granted result; it closes the
	/// dialog, restores the saved UI, then shows the capture icon through SetPermit.
	/// </summary>
	public void OnPermitMethod()
	{
		this.IsCapturePermitDialog = false ;
		this.PermissionCheckUIState( false ) ;
		this.SetPermit( true ) ;
	}

	/// <summary>
	/// Registered the same way for a refused result; it only closes the dialog and restores the UI,
	/// leaving IsCapturePermit false.
	/// </summary>
	public void NotPermitMethod()
	{
		this.IsCapturePermitDialog = false ;
		this.PermissionCheckUIState( false ) ;
	}

	//キャッシュ
	private ButtonAnimation touchArea ;
	private RectTransform touchRect ;
	private RectTransform notPermit ;
	private RectTransform iconRect ;
	private Image shotImage ;
	//キャプチャ
	private bool IsTouchOn = false ;
	private bool IsAfterIconMove = false ;
	/// <summary>
	/// Real-time end of the post-success icon animation, compared with Time.realtimeSinceStartup.
	/// </summary>
	private float IsAfterIconMoveEndTime = 0.0f ;
	private bool IsShotImageMove = false ;
	private float ShotImageMoveEndTime = 0.0f ;
	
	private bool IsSlowStart = false ;

	

	/// <summary>
	/// Set by CheckPermit or SetPermit, and decides which of ProcCapture's three branches runs.
	/// </summary>
	private bool IsCapturePermit ;
	private bool IsCapture ;
	private bool IsCaptureWait ;
	private bool IsCaptureError ;
	private bool IsCaptureCheck ;
	private bool IsCaptureSave ;

	/// <summary>
	/// Volumes saved when a hold begins and restored on release or app pause.
	/// </summary>
	private float BgmVolPrev ;
	private float SeVolPrev ;

	/// <summary>
	/// Preview built from the saved file; it stays null when the capture failed.
	/// </summary>
	private Sprite CaptureSprite ;

	private bool IsCapturePermitDialog ;

	//キャプチャ画像確認
	private CanvasGroup checkCanvas ;
	private float CheckAlphaEndTime ;
	
	private RectTransform deleteCheck ;
	private CanvasGroup areaGroup ;
	//キャプチャ時UI隠す
	private bool IsUIHide ;
	/// <summary>
	/// Visibility of the pad canvas and the front button before CaptureUIHideOn, so that only what
	/// it hid is restored.
	/// </summary>
	private bool IsPadPrevActive ;
	private bool IsFrontButtonPrevActive ;

	//キャプチャロゴ
	private Image captureLogo ;

	//パーミッションチェックフラグ退避
	private bool IsCheckPrevArea ;
	/// <summary>
	/// Saved together with IsCheckPrevArea by PermissionCheckUIState(true) and restored by the
	/// false call.
	/// </summary>
	private bool IsCheckPrevSpace ;
	private bool IsCheckPrevLogo ;
	private bool IsCheckNotPermit ;
}
