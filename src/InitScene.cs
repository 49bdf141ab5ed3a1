/*
 * Runs the startup scene. Its first Update hands one coroutine to LoadingManager, and that
 * coroutine creates the persistent manager and library objects, loads data tables and images,
 * prepares save data, then switches to the title scene and initialises it. The scene's own state
 * is exData[I_TURN_STATE], which moves from TURN_START to TURN_LOAD_NOW once the load is queued.
 * Nested enumerators are flattened by forwarding MoveNext and Current, and most finished steps
 * raise LoadingManager.NowProcCount by one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UserLibrary;
using InitSceneHeader;

/* 初期化シーン
 * exData[0] ターン
 */
public class InitScene : BaseScene
{
	//************************************************************
	// 定数エリア

	// 基底クラスから
	//		exInitDataの数
	//		exDataf		の数
	//		exIsDataの数

	// int
	const int EX_INT_LEN = 1;
	// float
	const int EX_FLOAT_LEN = 0;
	// string
	const int EX_STR_LEN = 0;
	// bool
	const int EX_IS_LEN = 0;

	// int
	// ターン
	const int I_TURN_STATE = 0;

	//************************************************************
	// シリアライズエリア
	[SerializeField]
	private int startMapID = -1;

	//************************************************************
	// プロパティ定義エリア
	public int StartMapID
	{
		// ChangeTitleSceneAsync reads this value only when the saved UserMapID is still -1.
		get{ return this.startMapID; }
		set{ this.startMapID = value; }
	}

	//************************************************************
	// 基本処理定義エリア

	/* 起動
	 */
	private void
	Awake()
	{
		// Init writes into exData, so base.Init and InitEx, given this class's lengths, must run
		// before it.
		base.Init();
		InitEx( EX_INT_LEN, EX_FLOAT_LEN, EX_STR_LEN, EX_IS_LEN ); // 拡張データ初期化
		Init();
	}
	
	/* 初期化
	 */
	private void
	Init()
	{
		// With EX_FLOAT_LEN and EX_IS_LEN at 0 the last two loops do nothing, and no string slot
		// is touched; exData[0] is zeroed, then set to TURN_START.
		int i;
		for( i = 0; i < EX_INT_LEN; i++ ){
			this.exData[i] = 0;
		}
		for( i = 0; i < EX_FLOAT_LEN; i++ ){
			this.exDataf[i] = 0.0f;
		}
		for( i = 0; i < EX_IS_LEN; i++ ){
			this.isEx[i] = false;
		}

		this.exData[I_TURN_STATE] = ISH.TURN_START;
	}

	/* 開始処理
	 */
	private void
	Start()
	{
		base.Start();
	}

	/* 更新
	 */
	private void
	Update()
	{
		if( IsSceneChange() == true ){ return; }
		// A handler returning false reruns the switch in the same frame with the new state, while
		// true ends this frame's work. Both handlers return true, and a state with no case falls
		// straight out.
		while( true ){
			switch( this.exData[I_TURN_STATE] ){
				case ISH.TURN_START:
					if( TurnStart() == false ){ continue; }
					break;
				case ISH.TURN_LOAD_NOW:
					if( TurnLoad() == false ){ continue; }
					break;
			}
			break;
		}
	}

	/* ターン変更
	 */
	private void
	ChangeTurn( int _turn )
	{
		exData[I_TURN_STATE] = _turn;
	}

	/* ターン：開始
	 */
	private bool
	TurnStart()
	{
		// Queues the load once, then moves on so that later frames reach TurnLoad instead of
		// queuing the load again.
		LoadData();
		ChangeTurn( ISH.TURN_LOAD_NOW );
		return true;
	}

	/* ターン：ロード中
	 */
	private bool
	TurnLoad()
	{
		return true;
	}

	/* データロード
	 */
	private void
	LoadData()
	{
		// The 35 given with the action equals the NowProcCount increments made across
		// ChangeTitleSceneAsync and what it forwards: 12 for objects, 14 for data files, 4 for
		// images, 3 for save data and 2 for the scene switch.
		LoadingManager m_l = SingletonMonoBehaviour<LoadingManager>.Instance;
		m_l.InitAction( true, false );
		m_l.SetAction( ChangeTitleSceneAsync, 35 );
		m_l.LoadStart( -1, -1 );
	}

	/* データリストロード
	 */
	private void
	LoadDataList( string _fileName )
	{
		SetEventer( "ev_data", _fileName );
		IsPlayAllEvent();
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;
	}
	private IEnumerator<float>
	LoadDataList()
	{
		// A yield follows each file, so the loader processes one file per step.
		LoadDataList( "SKILL_DATA" );
		yield return (-1.0f);
		LoadDataList( "SKILL_EF_DATA" );
		yield return (-1.0f);
		LoadDataList( "SKILL_FLAG_DATA" );
		yield return (-1.0f);
		LoadDataList( "SKILL_EX_TALK_DATA" );
		yield return (-1.0f);
		LoadDataList( "CHARA_DATA" );
		yield return (-1.0f);
		LoadDataList( "ITEM_DATA" );
		yield return (-1.0f);
		LoadDataList( "WEAPON_DATA" );
		yield return (-1.0f);
		LoadDataList( "ENEMY_DATA" );
		yield return (-1.0f);
		LoadDataList( "EXP_DATA" );
		yield return (-1.0f);
		LoadDataList( "CHAPTER_BIG_DATA" );
		yield return (-1.0f);
		LoadDataList( "CHAPTER_SMALL_DATA" );
		yield return (-1.0f);
		LoadDataList( "GROW_DATA" );
		yield return (-1.0f);
		LoadDataList( "TIPS_DATA" );
		yield return (-1.0f);

		SetEventer( "ev_talk_c", "TALK_CHARA_IMAGE" );
		IsPlayAllEvent();
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;
		yield return (-1.0f);
	}

	/* 画像ロード
	 */
	private void
	LoadImage( int _kind )
	{
		// Depends on OriginalTexture, which LoadDontDestoryObject creates before
		// ChangeTitleSceneAsync reaches the images.
		SingletonMonoBehaviour<OriginalTexture>.Instance.LoadResourceImageData( _kind );
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;
	}
	private IEnumerator<float>
	LoadImage()
	{
		// プレイヤー超えアイコン
		LoadImage( 0 );
		yield return (-1.0f);
		// 敵
		LoadImage( 4 );
		yield return (-1.0f);
		// スキル(太陽)
		LoadImage( 5 );
		yield return (-1.0f);
		// スキル（日食）
		LoadImage( 6 );
		yield return (-1.0f);
	}

	/* ドントデストリーオブジェクトムロード
	 */
	private void
	LoadDontDestoryObject<T>( string _name, eDontDestoryCreator _e ) where T : MonoBehaviour
	{
		SingletonMonoBehaviour<DontDestoryCreator>.Instance.CreateObject<T>( _name, _e, false );
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;
	}
	private IEnumerator<float>
	LoadDontDestoryObject()
	{
		LoadDontDestoryObject<AudioManager>( "AudioManager", eDontDestoryCreator.Manager );
		yield return (-1.0f);
		LoadDontDestoryObject<OriginalTexture>( "TextureManager", eDontDestoryCreator.Manager );
		yield return (-1.0f);
		LoadDontDestoryObject<BattleEventerManager>( "BattleEventerManager", eDontDestoryCreator.Manager );
		yield return (-1.0f);
		LoadDontDestoryObject<SceneChangeDataHold>( "SceneChangeDataHold", eDontDestoryCreator.Manager );
		yield return (-1.0f);
		LoadDontDestoryObject<AdMobManager>( "admob", eDontDestoryCreator.Library );
		yield return (-1.0f);
		LoadDontDestoryObject<EulaLib>( "Eula", eDontDestoryCreator.Library );
		yield return (-1.0f);
		LoadDontDestoryObject<Billing>( "priritecBilling", eDontDestoryCreator.Library );
		yield return (-1.0f);
		LoadDontDestoryObject<FbAnalytics>( "FirebaseAnalytics", eDontDestoryCreator.Library );
		yield return (-1.0f);
		// Waits in two phases. It first polls the singleton each frame until it is non-null, with
		// m_isNullCheck keeping that phase from repeating. It then keeps yielding while
		// IsCheckInitialize() returns true, and the extra step is counted once it returns false.
		bool m_isNullCheck = true;
		FbAnalytics m_analytics = SingletonMonoBehaviour<FbAnalytics>.Instance;
		while( true ){
			if( m_isNullCheck == true ){
				while( true ){
					if( m_analytics == null ){
						yield return (-1.0f);
					} else {
						m_isNullCheck = false;
						break;
					}
					m_analytics = SingletonMonoBehaviour<FbAnalytics>.Instance;
				}
			}
			if( m_analytics.IsCheckInitialize() == false ){ break; }
			yield return (-1.0f);
		}
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount ++;

		// The message object gets the same two-phase wait as the analytics object.
		LoadDontDestoryObject<FbMessag>( "FirebaseMessage", eDontDestoryCreator.Library );
		yield return (-1.0f);
		m_isNullCheck = true;
		FbMessag m_message = SingletonMonoBehaviour<FbMessag>.Instance;
		while( true ){
			if( m_isNullCheck == true ){
				while( true ){
					if( m_message == null ){
						yield return (-1.0f);
					} else {
						m_isNullCheck = false;
						break;
					}
					m_message = SingletonMonoBehaviour<FbMessag>.Instance;
				}
			}
			if( m_message.IsCheckInitialize() == false ){ break; }
			yield return (-1.0f);
		}
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount ++;

		LoadDontDestoryObject<UnityAds>( "UnityAdsObject", eDontDestoryCreator.Manager );
		yield return (-1.0f);
	}

	/* タイトルシーン変更
	 */
	private IEnumerator<float>
	ChangeTitleSceneAsync()
	{
		Util.ClearConsole();

		// オブジェクト生成
		IEnumerator<float> m_objCreator = LoadDontDestoryObject();
		// Each -1.0f that the nested enumerator yields reaches LoadingManager as one step of this
		// coroutine.
		while( m_objCreator.MoveNext() ){ yield return m_objCreator.Current; }
		yield return (-1.0f);

		// Hard-key processing is turned off when no hard-key device is detected.
		HardKeyManager m_hk = SingletonMonoBehaviour<HardKeyManager>.Instance;
		if( m_hk.IsCheckHardKeyDevice() == false ){
			m_hk.IsProc = false;
		}

		// ロードデータ
		OriginalGameData m_dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		IEnumerator<float> m_dataList = LoadDataList();
		while( m_dataList.MoveNext() ){ yield return m_dataList.Current; }
		yield return (-1.0f);

		// ロード画像
		IEnumerator<float> m_image = LoadImage();
		while( m_image.MoveNext() ){ yield return m_image.Current; }
		yield return (-1.0f);

		m_dt.SaveDataInit( true );
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;
		yield return (-1.0f);

		// データロードチェック
		m_dt.SaveGameData( false, 0, 1 );		// ユーザーデータ
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount ++;
		yield return (-1.0f);
		m_dt.SaveGameData( false, 1, 12 );		// バトルデータ
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount ++;
		yield return (-1.0f);

		// Billing exists by now because LoadDontDestoryObject created it.
		if( m_dt.IsInitPlaySystem() == true ){
			Billing m_b = SingletonMonoBehaviour<Billing>.Instance;
			m_b.SetPoint( 0 );
		}
		m_dt.UpdateSysBgm();
		m_dt.UpdateSysSe();

		m_dt.UpdateFpsLow();

		// 通信バグ
		PanelBugProc();

		// シーン遷移
		SceneChangeManager m_change = SingletonMonoBehaviour<SceneChangeManager>.Instance;
		IEnumerator<float> m_scene = m_change.ChangeSceneAsync( eSceneName.TitleScene );
		while( m_scene.MoveNext() ){ yield return m_scene.Current; }
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;
		yield return (-1.0f);

		// シーン初期化
		TitleScene m_title = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<TitleScene>( UserScene.eSceneKind.Title );
		// The TitleScene object may not be registered right after the switch, so it is fetched
		// again each frame until LoadAfterInitSetting can run.
		while( m_title == null ){
			yield return (-1.0f);
			m_title = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<TitleScene>( UserScene.eSceneKind.Title );
		}
		m_title.LoadAfterInitSetting( true );
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;
		yield return (-1.0f);

		// If startMapID is also left at its default of -1, UserMapID stays -1.
		if( m_dt.UserMapID == -1 ){ m_dt.UserMapID = this.startMapID; }
	}

	/* 通信バグ
	 */
	private void
	PanelBugProc()
	{
		// Calls InitPanel only when event flag 125 is unset and panel 4 is set; otherwise nothing
		// changes.
		OriginalGameData m_dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		GEvent m_e = SingletonMonoBehaviour<GEvent>.Instance;
		// マップパネルの変更（クリア後ならパネルを元に戻す）
		if( m_e.CheckFlag( 125 ) == false ){ // 条件7番目
			if( m_dt.GetPanel( 4 ) == true ){ // パネル本当
				m_dt.InitPanel();
			}
		}
	}
}
