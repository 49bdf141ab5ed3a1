/*
 * Shows the battle or field result window and pays out its rewards. InitSetting credits gold,
 * gives each filled party slot the whole EXP reward, fills the window, and starts the fade-in and
 * the result jingle. The caller then polls ProcExpUI each frame; it animates the gold and EXP
 * counters and the level gauges over ExpProcTime and applies level-ups. After that the caller
 * polls ProcTapWait, which shows each queued learned-skill message and returns true after the wait
 * time once a tap or an A/B key arrives. Child UI objects are found by path under
 * Canvas_Battle_Result and cached in the ___ fields until EndSetting clears them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultUIController : MonoBehaviour {
	//----------------------------------------------------------------------------
	// 外部設定値
	//----------------------------------------------------------------------------
    [SerializeField]
	private float			WindowFadeInTime = 0.5f;
    /// <summary>
    /// Seconds after InitSetting before ProcTapWait accepts input; a tap during the EXP animation
    /// cuts it to 0.1 s.
    /// </summary>
    [SerializeField]
	private float			TapWaitTime = 3.0f;
    /// <summary>
    /// Seconds the count-up and gauge fill take in ProcExpUI, where elapsed time is divided by it,
    /// so it must be positive.
    /// </summary>
    [SerializeField]
	private float			ExpProcTime = 2.0f;
    /// <summary>
    /// Indexed by TITLE_KIND_BATTLE and TITLE_KIND_FIELD, so it needs at least two entries.
    /// </summary>
    [SerializeField]
	private Sprite[]		TitleSprite;

	//----------------------------------------------------------------------------
	// 文字プリセット
	//----------------------------------------------------------------------------
	private const string	WINDOW_PATH			= "Window";
	private const string	BACK_PATH			= "Back";
	private const string	TITLE_PATH			= "Window/Title";
	private const string	TAP_WAIT_PATH		= "Window/TapWait";
	private const string	PLAYER_SPACE_PATH	= "Window/PlayerSpace";
	/// <summary>
	/// Slot paths append a 1-based number, e.g. slot index 0 becomes Window/PlayerSpace/Player1,
	/// and the suffix constants below are appended to that.
	/// </summary>
	private const string	PLAYER_PATH			= "Window/PlayerSpace/Player";
	private const string	PLAYER_CHARA_PATH	= "/Character";
	private const string	PLAYER_LEVEL		= "/Level";
	private const string	PLAYER_BAR_BACK		= "/BarFrame/BarBack";
	private const string	PLAYER_BAR			= "/BarFrame/BarBack/Bar";
	private const string	GET_SPACE_PATH		= "Window/GetSpace";
	private const string	GOLD_PATH			= "Window/GetSpace/Gold";
	private const string	EXP_PATH			= "Window/GetSpace/EXP";
	private const string	ITEM_CONTENT		= "Window/GetSpace/ScrollView/Viewport/Content";
	private const string	ITEM_NAME_PATH		= "Window/GetSpace/ScrollView/Viewport/Content/ItemName";
	private const string	ITEM_LEN_PATH		= "Window/GetSpace/ScrollView/Viewport/Content/ItemNumber";
	private const string	HERO_PATH			= "Window/Hero";
	private const string	TIPS_TEXT_PATH		= "Window/Tips/Rect/ScrollText";

	//----------------------------------------------------------------------------
	// 列挙定義
	//----------------------------------------------------------------------------
	private const int		TITLE_KIND_BATTLE	= 0;
	private const int		TITLE_KIND_FIELD	= 1;

	//----------------------------------------------------------------------------
	// 文字プリセット
	//----------------------------------------------------------------------------
	private const string	GOLD_TEXT_RE		= "【金額】";
	/// <summary>
	/// SetGoldUI and SetExpUI replace the marker with the number, e.g. 120 gives "120 G".
	/// </summary>
	private const string	GOLD_TEXT			= "【金額】 G";
	private const string	EXP_TEXT_RE			= "【経験値】";
	private const string	EXP_TEXT			= "【経験値】 EXP";
	private const string	LEVEL_TEXT			= "Lv.";

	//----------------------------------------------------------------------------
	// 内部変数
	//----------------------------------------------------------------------------
	private float			TapWaitEndTime;
	/// <summary>
	/// Time.time at which the count-up reaches full; a tap in ProcExpUI pulls it to the current
	/// time.
	/// </summary>
	private float			ExpProcEndTime;
	/// <summary>
	/// Progress fraction reached on the previous ProcExpUI call, so each call pays only the
	/// increase.
	/// </summary>
	private float			ExpProcPrevTime;
	private bool			IsBattle, IsExpProc, IsGetSkill, IsHeroButton, IsAgain, IsClick;
	/// <summary>
	/// Rewards after the debug rate scaling, used for the animated counters.
	/// </summary>
	private int				GetGold, GetExpTotal;
	/// <summary>
	/// Per slot: EXP still to be paid out, and the slot's full reward, which sizes each frame's
	/// step.
	/// </summary>
	private int[]			GetExp, GetExpHold;
	private bool[]			IsExpProcEnd, IsLevelUpFirst;
	private string[]		___playerPath;
	/// <summary>
	/// -1 means not yet measured; GaugeWidth reads it on first use.
	/// </summary>
	private float			___gaugeWidth		= -1;
	private Image			___tapWaitImage;
	private RectTransform[]	___barRect;
	private Text[]			___levelText;
	private Text			___goldText,
							___expText;
	private Image			___backImage;
	
	/// <summary>
	/// Parallel queues: a character ID and a skill ID are added together on level-up and removed
	/// together by ProcTapWait.
	/// </summary>
	private System.Collections.Generic.List<int>	GetSkillCharList;
	private System.Collections.Generic.List<int>	GetSkillIDList;

	private Button			___heroButton;

	private ScrollText		___tipsText;

	//----------------------------------------------------------------------------
	// プロパティ
	//----------------------------------------------------------------------------
	private	float			GaugeWidth {
		get {
			if ( ___gaugeWidth < 0 ){
				// Only slot 1's bar background is measured, and every slot's bar uses this width.
				___gaugeWidth		= SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Battle_Result, PLAYER_PATH + 1 + PLAYER_BAR_BACK ).sizeDelta.x;
			}
			return ___gaugeWidth;
		}
	}
    private	string			PlayerPath( int _index ){
        if ( ___playerPath == null ){
            // Built once; valid indices are 0 to 3.
            ___playerPath = new string[4];
            for ( int i = 0; i < 4; ++i ){
                ___playerPath[i] = PLAYER_PATH + ( i + 1 );
            }
        }
        return ___playerPath[_index];
    }
	
	/// <summary>
	/// Like the other accessors here, this looks the child up once and keeps it until ValiableInit
	/// clears the cache.
	/// </summary>
	private	Image			TapWaitImage {
		get {
			if ( ___tapWaitImage == null ){
				___tapWaitImage		= SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Image>( UserUI.eUIKind.Canvas_Battle_Result, TAP_WAIT_PATH );
			}
			return ___tapWaitImage;
		}
	}
	private	RectTransform	BarRect( int _index ){
		if ( ___barRect == null ){
			// All four bars are fetched on the first call, whatever index was asked for.
			___barRect			= new RectTransform[4];
			for ( int i = 0; i < 4; ++i ){
				___barRect[i]	= SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Battle_Result, PlayerPath( i ) + PLAYER_BAR );
			}
		}
		return ___barRect[_index];
	}
	private	Text			LevelText( int _index ){
		if ( ___levelText == null ){
			___levelText		= new Text[4];
			for ( int i = 0; i < 4; ++i ){
				___levelText[i]	= SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Result, PlayerPath( i ) + PLAYER_LEVEL );
			}
		}
		return ___levelText[_index];
	}
	private	Text			GoldText {
		get {
			if ( ___goldText == null ){
				___goldText			= SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Result, GOLD_PATH );
			}
			return ___goldText;
		}
	}
	private	Text			ExpText {
		get {
			if ( ___expText == null ){
				___expText			= SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Result, EXP_PATH );
			}
			return ___expText;
		}
	}

	private	Image			BackImage {
		get {
			if ( ___backImage == null ) {
				___backImage		= SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Image>( UserUI.eUIKind.Canvas_Battle_Result, BACK_PATH );
			}
			return ___backImage;
		}
	}

    public	Button			HeroButton {
        get {
            if ( ___heroButton == null ){
                ___heroButton	= SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Button>( UserUI.eUIKind.Canvas_Battle_Result, HERO_PATH );
            }
            return ___heroButton;
        }
    }

    public	ScrollText		TipsText {
		get {
			if ( ___tipsText == null ) {
                ___tipsText		= SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<ScrollText>( UserUI.eUIKind.Canvas_Battle_Result, TIPS_TEXT_PATH );
			}
			return ___tipsText;
		}
	}

	//--リザルト画面設定終了処理.
	public	void			EndSetting(){
		// Drops cached UI references and per-slot arrays; a later InitSetting without _isAgain
		// allocates the arrays again.
		ValiableInit();
    }
    
	//--リザルト画面初期設定.
	public	void			InitSetting( bool _isBattle, int _gold, int _exp, string _itemName, string _itemLength, bool _isAgain = false ){
		if ( !_isAgain ){
			// A repeat call relies on arrays allocated by an earlier call without _isAgain; the
			// EXP loop below indexes them.
			ValiableAlloc();
		}
		
		UIManager				m_uiManager			= SingletonMonoBehaviour<UIManager>.Instance;
		OriginalTexture			m_originalTexture	= SingletonMonoBehaviour<OriginalTexture>.Instance;
		OriginalGameData		m_ogameData			= SingletonMonoBehaviour<OriginalGameData>.Instance;

		// Re-arms ProcExpUI, which returns true at once while this is false.
		IsExpProc					= true;
		IsGetSkill					= false;
		IsBattle					= _isBattle;
        IsClick                     = false;
        if ( !_isAgain ){
            IsHeroButton            = false;
        }
        m_uiManager.GetUI<Canvas>( UserUI.eUIKind.Canvas_Battle_Result ).worldCamera	= Camera.main;
		m_uiManager.SetUIActive( UserUI.eUIKind.Canvas_Battle_Result, true );
		// Starts transparent so the SetUIFade below fades it in.
		if ( !_isAgain ) { m_uiManager.SetUIAlpha( UserUI.eUIKind.Canvas_Battle_Result, 0 ); }
		TapWaitImage.color			= new Color( 1,1,1,0 );

		//--Tips.
		if ( !_isAgain && _isBattle ){
			// Tips appear only for battle results; the tip group shown or hidden is the
			// ScrollText's grandparent.
			if ( m_ogameData.IsCheckTipsShow( 1 ) ){
				if ( !TipsText.transform.parent.parent.gameObject.activeInHierarchy ){
					TipsText.transform.parent.parent.gameObject.SetActive( true );
				}
				TipsText.SetText( m_ogameData.tipsStr[ m_ogameData.GetShowTips( 1 ) ] );
			}else{
				if ( TipsText.transform.parent.parent.gameObject.activeInHierarchy ){
					TipsText.transform.parent.parent.gameObject.SetActive( false );
				}
			}
		}else if ( !_isAgain && !_isBattle ){
			if ( TipsText.transform.parent.parent.gameObject.activeInHierarchy ){
				TipsText.transform.parent.parent.gameObject.SetActive( false );
			}
		}

		//--お供ボタン有効設定.
		bool						m_isActivate		= false;
		if ( !_isAgain ) {
			// The hero button is shown only for a battle that gave gold or EXP; field results and
			// empty rewards hide it.
			m_isActivate				= _isBattle ? ( _gold > 0 || _exp >0 ) : false;
			HeroButton.gameObject.SetActive( m_isActivate );
		}
		if ( _isBattle ) {
			if ( !_isAgain ) {
				if ( _gold > 0 || _exp > 0 ) {
					if ( m_isActivate ) {
						HeroButton.interactable		= true;
						HeroButton.gameObject.SetActive( _isBattle );
					} else {
						HeroButton.interactable		= false;
					}
				} else {
					HeroButton.interactable		= false;
				}
			} else {
				// A repeat call leaves the button's visibility as it was but makes it
				// non-interactive.
				HeroButton.interactable		= false;
			}
		}

		// The backdrop stays hidden until ProcTapWait shows a skill message.
		BackImage.gameObject.SetActive( false );

		//--タイトルビットマップ設定.
		if ( !_isAgain ){
			Image					m_img				= m_uiManager.GetUIChild<Image>( UserUI.eUIKind.Canvas_Battle_Result, TITLE_PATH );
			if ( IsBattle ){
				m_img.sprite		= TitleSprite[ TITLE_KIND_BATTLE ];
			}else{
				m_img.sprite		= TitleSprite[ TITLE_KIND_FIELD ];
			}
			m_img.SetNativeSize();
		}
		
		//--ウィンドウフェードイン開始.
		if ( !_isAgain ){
			m_uiManager.SetUIFade( UserUI.eUIKind.Canvas_Battle_Result, WindowFadeInTime, 1 );
		}

		//--プレイヤーテクスチャ取得.
		if ( !_isAgain ){
			// Field results always refresh the party sprites first; battle results refresh them
			// only when slot 0 has no sprite.
			if ( !_isBattle ){
				SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>( UserScene.eSceneKind.Field ).SetPartySprite();
			}
			if ( m_originalTexture.PartySprite[0] == null ){
				SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>( UserScene.eSceneKind.Field ).SetPartySprite();
			}
			// Slots with no sprite are hidden.
			for ( int i = 0; i < 4; ++ i ){
				if ( m_originalTexture.PartySprite[i] != null ){
					m_uiManager.GetUIChild<Transform>( UserUI.eUIKind.Canvas_Battle_Result, PlayerPath( i ) ).gameObject.SetActive( true );
					m_uiManager.GetUIChild<Image>( UserUI.eUIKind.Canvas_Battle_Result, PlayerPath( i ) + PLAYER_CHARA_PATH ).sprite = m_originalTexture.PartySprite[i];
				}else{
					m_uiManager.GetUIChild<Transform>( UserUI.eUIKind.Canvas_Battle_Result, PlayerPath( i ) ).gameObject.SetActive( false );
				}
			}
		}

		//--ゴールド設定.
		GetGold						= (int)( _gold * SingletonMonoBehaviour<DebugController>.Instance.DebugGetGoldRate );
		m_ogameData.UserGold		+= GetGold;
		SetGoldUI( 0 );

		//--経験値設定.
		GetExpTotal					= (int)( _exp * SingletonMonoBehaviour<DebugController>.Instance.DebugGetExpRate );
		// Each filled slot gets the whole total rather than a share; empty slots (-1) get 0.
		for ( int i = 0; i < 4; ++i ){
			if ( m_ogameData.dataParty[i] == -1 ){
				GetExp[i]			= 0;
				GetExpHold[i]		= 0;
			}else{
				GetExp[i]			= GetExpTotal;
				GetExpHold[i]		= GetExpTotal;
			}
		}
		SetExpUI( 0 );

		if ( !_isAgain ){
			//--獲得アイテム.
			m_uiManager.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Result, ITEM_NAME_PATH ).text		= _itemName;
			m_uiManager.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Result, ITEM_LEN_PATH ).text			= _itemLength;
			// The content height is set to the item-name text's preferred height so the scroll
			// view covers every listed line.
			RectTransform			m_rtrans			= m_uiManager.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Battle_Result, ITEM_CONTENT );
			m_rtrans.sizeDelta							= new Vector2(
				m_rtrans.sizeDelta.x,
				m_uiManager.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Result, ITEM_NAME_PATH ).preferredHeight
			);
		}
		
		//--経験値UI初期化.
		for ( int i = 0; i < 4; ++ i ){
			if ( m_ogameData.dataParty[i] == -1 ){ continue; }
			ExpUIInitSetting( m_ogameData.dataParty[i], i );
		}

		//--経験値関係.
		ExpProcPrevTime				= 0;
		ExpProcEndTime				= Time.time + ExpProcTime;

		//--リザルトBGM再生.
		SingletonMonoBehaviour<AudioManager>.Instance.PlayBgm( eBgmNameExtension.GetName( SingletonMonoBehaviour<BgmList>.Instance.ResultJingle ), 0.0f, -1 );

		//--数秒待ち.
		TapWaitEndTime				= Time.time + TapWaitTime;
	}

	//--所持金UI表示更新.
	private	void			SetGoldUI( int _value ){
		GoldText.text				= Util.StringReplace( GOLD_TEXT, GOLD_TEXT_RE, _value.ToString() );
	}
	
	//--経験値UI表示更新.
	private	void			SetExpUI( int _value ){
		ExpText.text				= Util.StringReplace( EXP_TEXT, EXP_TEXT_RE, _value.ToString() );
	}

	//--スキル獲得テキスト生成.
	private	string			CreateGetSkillText(){
		OriginalGameData		m_ogameData			= SingletonMonoBehaviour<OriginalGameData>.Instance;
		// Reads the front of both skill queues, so call it only while they are non-empty; the
		// names come from column 0 of the string tables.
		string					m_charName			= m_ogameData.charStr[ GetSkillCharList[ 0 ], 0 ];
		string					m_skillName			= m_ogameData.skillStr[ GetSkillIDList[ 0 ], 0 ];
		return					m_charName + "领悟了" + m_skillName + "技能！";
	}

	//--タップ待機状態か確認.
	public	bool			IsCheckHeroButtonWait(){
		// True for a battle result until ProcTapWait has passed its wait time once; always false
		// for a field result.
		if ( !IsBattle ){ return false; }
		if ( !IsHeroButton ){
			return true;
		}
		return	false;
	}
	
	//--タップ待機処理.
	public	bool			ProcTapWait(){
		// While a skill message is open, this waits for GEvent's system message to close; the
		// backdrop is hidden only after the last queued skill.
		if ( IsGetSkill ){
			if ( !SingletonMonoBehaviour<UserLibrary.GEvent>.Instance.IsSysMes ){
				IsGetSkill					= false;
				if ( GetSkillCharList.Count == 0 ) {
					BackImage.gameObject.SetActive( false );
				}
			}
			return	false;
		}
		// Shows one queued skill per call and removes it from both lists, so several skills take
		// several messages.
		if ( GetSkillCharList.Count > 0 ){
			BackImage.gameObject.SetActive( true );
			IsGetSkill					= true;
			SingletonMonoBehaviour<UserLibrary.GEvent>.Instance.SetSystemMessage( false, CreateGetSkillText(), true, 0.3f );
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySe( eSeNameExtension.GetName( SingletonMonoBehaviour<SeList>.Instance.ButtonDefault ), 0.0f );
			GetSkillCharList.RemoveAt( 0 );
			GetSkillIDList.RemoveAt( 0 );
			return	false;
		}
		// Input is ignored until TapWaitEndTime, though queued skill messages above are still
		// shown first.
		if ( TapWaitEndTime > Time.time ){ return false; }
		if ( !IsHeroButton && IsBattle ){
			IsHeroButton			= true;
		}

		HardKeyManager				m_hkey				= SingletonMonoBehaviour<HardKeyManager>.Instance;
		// Returns true on a tap or an A/B key press, stopping the BGM.
		if ( SingletonMonoBehaviour<TouchManager>.Instance.GetTouch( TouchManager.eTouchState.Clicked )
        || m_hkey.GetInputKey( eHardKeyKind.A, eHardKeyInput.Down, true )
        || m_hkey.GetInputKey( eHardKeyKind.B, eHardKeyInput.Down, true ) ){
			SingletonMonoBehaviour<AudioManager>.Instance.StopBgm();
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySe( eSeNameExtension.GetName( SingletonMonoBehaviour<SeList>.Instance.ButtonDefault ), 0.0f );
			return true;
		}

		return false;
	}

	private	string	GetLevelText( int _level ){
		return LEVEL_TEXT + _level;
	}

	//--経験値UI初期化.
	private	void			ExpUIInitSetting( int _id, int _count ){
		OriginalGameData		m_oGameData			= SingletonMonoBehaviour<OriginalGameData>.Instance;
		UIManager				m_uiManager			= SingletonMonoBehaviour<UIManager>.Instance;

		int						m_level				= m_oGameData.GetLevel( _id );

		IsExpProcEnd[_count]						= false;
		IsLevelUpFirst[_count]						= false;

		//--レベルボード設定更新.
		LevelText(_count).text						= GetLevelText( m_level );

		//--ゲージ設定.
		int						m_exp				= m_oGameData.GetEXP( m_level );
		int						m_nowExp			= m_oGameData.dataChara[_id][ 1 ];
		BarRect(_count).sizeDelta					= new Vector2( GaugeWidth * ((float)m_nowExp / (float)m_exp), BarRect( _count ).sizeDelta.y );
	}

	//--経験値UI処理.
	public	bool			ProcExpUI(){
		UIManager				m_uiManager			= SingletonMonoBehaviour<UIManager>.Instance;
		OriginalGameData		m_oGameData			= SingletonMonoBehaviour<OriginalGameData>.Instance;

		if ( !IsExpProc ){
			return true;
		}

		HardKeyManager		m_hkey		= null;

		// The first tap or A/B key skips. It moves the end time to now and cuts ProcTapWait's wait
		// to 0.1 s, and from then on every call pays each slot's full remaining EXP.
		if ( !IsClick ) {
			m_hkey	= SingletonMonoBehaviour<HardKeyManager>.Instance;
			if ( SingletonMonoBehaviour<TouchManager>.Instance.GetTouch( TouchManager.eTouchState.Clicked )
			|| m_hkey.GetInputKey( eHardKeyKind.A, eHardKeyInput.Down, true )
			|| m_hkey.GetInputKey( eHardKeyKind.B, eHardKeyInput.Down, true ) ){
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySe( eSeNameExtension.GetName( SingletonMonoBehaviour<SeList>.Instance.ButtonDefault ), 0.0f );
				ExpProcEndTime							= Time.time;
				TapWaitEndTime							= Time.time + 0.1f;
				IsClick									= true;
			}
		}

		// m_time is the elapsed fraction of ExpProcTime and m_procRate its increase since the last
		// call. E.g. with ExpProcTime 2 and 0.5 s since the last call, the rate is 0.25, so a slot
		// rewarded 400 gains 100.
		float					m_time				= 1.0f - ( ( ExpProcEndTime - Time.time ) / ExpProcTime );
		float					m_procRate			= m_time - ExpProcPrevTime;
		if ( IsClick ) {
			m_procRate	= 1.0f;
			m_time		= 1.0f;
		}
		ExpProcPrevTime				= m_time;
		if ( m_time > 1.0f ){ m_time = 1.0f; }

		int						m_id;
		int						m_exp;
		int						m_nowExp;
		int						m_gain;
		float					m_rate;
		bool					m_isLevelUpSound	= false;

		for ( int i = 0; i < 4; ++i ){
			m_id					= m_oGameData.dataParty[i];
			if ( m_id == -1 ){ continue; }
			if ( GetExp[i] <= 0 ){ continue; }
			// At least 1 EXP is paid per call so small rewards still progress, but never more than
			// what remains.
			m_gain					= (int)( m_procRate * GetExpHold[i] );
			if ( m_gain == 0 ){
				m_gain				= 1;
			}
			if ( GetExp[i] < m_gain ){
				m_gain				= GetExp[i];
			}
			GetExp[i]				-= m_gain;
			m_exp					= m_oGameData.GetEXP( m_oGameData.GetLevel( m_id ) );
			m_nowExp				= m_oGameData.dataChara[m_id][ 1 ];
			// Loops so one gain can cross several levels, carrying the excess into the next. E.g.
			// 90 of 100 plus 130 levels up with 120 left over; if the next level needs 110, it
			// levels up again and 10 is left.
			while ( true ){
                // At level 99 or above, the rest of this slot's reward is discarded.
                if ( m_oGameData.dataChara[m_id][ 0 ] >= 99 ) {
					m_nowExp			= 0;
					m_gain				= 0;
					GetExp[i]			= 0;
				}
				if ( m_nowExp + m_gain >= m_exp ){
                    m_oGameData.dataChara[m_id][ 0 ]++;
					//--SKILL習得.
					for ( int j = 0; j < 10; ++j ){
                        if (m_oGameData.dataChara[m_id][ 0 ] == m_oGameData.charSkill[m_id, j, 1]){
                            GetSkillCharList.Add( m_id );
							GetSkillIDList.Add( m_oGameData.charSkill[ m_id, j, 0 ]);
						}
					}
					//--ステータス更新.
					m_oGameData.LevelUp( true );
					if ( !IsLevelUpFirst[i] ) {
						IsLevelUpFirst[ i ]		= true;
					}
					// The level-up sound plays at most once per call, however many slots or levels
					// go up.
					if ( !m_isLevelUpSound ){
						m_isLevelUpSound		= true;
						SingletonMonoBehaviour<AudioManager>.Instance.PlaySe( eSeNameExtension.GetName( SingletonMonoBehaviour<SeList>.Instance.LevelUpSe ), 0.0f );
					}
					m_gain				= m_nowExp + m_gain - m_exp;
					m_exp				= m_oGameData.GetEXP( m_oGameData.GetLevel( m_id ) );
					LevelText( i ).text	= GetLevelText( m_oGameData.GetLevel( m_id ) );
					m_nowExp			= 0;
					// Stored EXP restarts at 0; the carry is added after the loop.
					m_oGameData.dataChara[m_id][ 1 ]		= 0;
				}else{
					break;
				}
			}
			m_oGameData.dataChara[m_id][ 1 ]			+= m_gain;
			m_nowExp					= m_oGameData.dataChara[m_id][ 1 ];
			m_rate						= (float)m_nowExp / (float)m_exp;
			BarRect( i ).sizeDelta		= new Vector2( GaugeWidth * ((float)m_nowExp / (float)m_exp), BarRect( i ).sizeDelta.y );
		}

		//--終了処理.
		bool					m_isEnd				= true;
		// Done when no slot has EXP left to pay.
		for ( int i = 0; i < 4; ++i ){
			if ( GetExp[i] > 0 ){
				m_isEnd							= false;
				break;
			}
		}

		//--所持金表示更新.
		if ( GetGold > 0 ){
			SetGoldUI( (int)( GetGold * m_time ) );
		}
		//--経験値表示更新.
		if ( GetExpTotal > 0 ){
			SetExpUI( (int)( GetExpTotal * m_time ) );
		}

		//--成長終了.
		if ( m_isEnd ){
			// Even with every slot paid, the method returns false until the full time has passed,
			// so the counters end on their totals; only then is IsExpProc cleared.
			if ( m_time < 1 ){
				m_isEnd				= false;
			}else{
				IsExpProc			= false;
			}
		}

		return m_isEnd;
	}
	
	public	bool			IsHeroButtonEnable () {
		if ( !HeroButton.interactable ) { return false; }
		if ( !HeroButton.gameObject.activeInHierarchy ) { return false; }
		return true;
	}
    //--変数初期化.
    private	void			ValiableInit(){
		___playerPath				= null;
		___tapWaitImage				= null;
		___barRect					= null;
		___levelText				= null;
		___goldText					= null;
		___expText					= null;
		___backImage				= null;
        ___heroButton				= null;
		GetExp						= null;
		GetExpHold					= null;
		IsExpProcEnd				= null;
		IsLevelUpFirst				= null;
		GetSkillCharList			= null;
		GetSkillIDList				= null;
    }
	
	//--メモリALLOC.
    private	void			ValiableAlloc(){
		// Sized for four party slots.
		GetExp						= new int[4];
		GetExpHold					= new int[4];
		IsExpProcEnd				= new bool[4];
		IsLevelUpFirst				= new bool[4];
        GetSkillCharList			= new System.Collections.Generic.List<int>();
        GetSkillIDList				= new System.Collections.Generic.List<int>();
    }
}
