/*
 * FieldScene calls DoUpdate or DoUpdateEventNow for input-time work, then DoFixedUpdate, which
 * moves the main player first, records the tile it left in Trail, drives followers toward the
 * Trail entry for their party number, and finally moves NPCs. Script moves live in MoveList, keyed
 * by controller, and override both input and following until FinishScriptMoves finds the character
 * standing with no step left, when the saved speed comes back. Map events ask for a stop through
 * RequestPlayerStop; the request takes effect at the next tile centre, or on the next fixed update
 * if the player is already standing.
 */
using System.Collections.Generic;
using UnityEngine;
using UserLibrary;
using GameDataHeader;
using CreativeSpore.RpgMapEditor;

/* キャラクター管理クラス
 * フィールドの主人公・仲間・NPC・マップイベント・エンカウントを登録して毎フレーム動かす。
 * 主人公はパッドやキーの入力で、仲間は主人公の通ったマスを辿って、NPC は歩き回るかスクリプトで動く。
 * スクリプト（GEvent 5000-5040）はキャラクターを「種類・番号」で指す。
 * 種類は BaseCharacterController.eCharacterKind（0 主人公、1 仲間、2 NPC、3 マップ上の物）、番号はキャラ番号。
 * 主人公の位置が定まる（マスの中心に着く）たびに、踏んだ物・マップイベント・エンカウントを調べる。
 */
public class CharacterManager : SingletonMonoBehaviour<CharacterManager>
{
	/// <summary>
	/// Positions become tile counts by dividing by this value, with y negated for map rows (see
	/// CheckEncountArea).
	/// </summary>
	private const float CELL = 0.24f;			// １マスの大きさ
	/// <summary>
	/// Shrinks the overlap test and widens the containment test, so rectangles that only touch at
	/// an edge do not overlap.
	/// </summary>
	private const float EPS = 0.01f;			// 四角形の重なりの遊び
	private const float INPUT_DEAD = 0.1f;		// これより小さい入力は無視

	[SerializeField, Tooltip("移動し始めてすぐに別の方向を入力した時、目的のマスまでの残りがこれより大きければ元のマスへ戻って向きを変えます。")]
	private float moveChangeDirDis = 0.2f;

	[SerializeField, Tooltip("壁に押し付けた時に、横の抜け道を探すマス数です。")]
	private int frontCollCheckAround = 2;

	[SerializeField, Tooltip("壁に押し付けた時の角のすり抜け（0 で行う）です。")]
	private int frontCollRunKind = 0;

	public float MoveChangeDirDis { get { return moveChangeDirDis; } }
	public int FrontCollCheckAround { get { return frontCollCheckAround; } }
	public int FrontCollRunKind { get { return frontCollRunKind; } }

	public MainPlayerController CtrlMain { get; private set; }
	public List<SubPlayerController> CtrlSub { get; private set; } = new List<SubPlayerController>();
	public List<PanelGroup> CtrlPanelGroup { get; set; }

	public bool IsTreasureAlive { get; set; }
	public bool IsFieldItemAlive { get; set; }
	public bool IsGateAlive { get; set; }
	public bool IsPanelAlive { get; set; }
	public bool IsMinimapUpdate { get; set; }
	public bool IsNonEncount { get; set; }

	/// <summary>
	/// Set by MoveChipCenterCheck when a map event stopped the main player on the tile just reached.
	/// </summary>
	public bool IsNextUpdateStop { get; private set; }

	/// <summary>
	/// A map event that stops the player has started; true only during the main player's update at
	/// rest, so the player never stops between two tiles (MoveChipCenterCheck stops a walking one).
	/// </summary>
	public bool IsPlayerEventSucessStop { get; private set; }

	/// <summary>
	/// The last move input, before it was turned into one of four directions.
	/// </summary>
	internal Vector2 MainInputVector { get; private set; }

	/// <summary>
	/// The player confirmed since the last update (used by front-check map events).
	/// </summary>
	internal bool IsActionConfirm { get; private set; }

	// スクリプトによる移動
	private class ScriptMove
	{
		public bool IsGoal;			// true: Goal のマスまで / false: Dir の方向へ止められるまで
		public Vector3 Goal;
		public Vector3 Dir;
		public bool IsStop;			// 今のマスで止める
		public float Speed;			// 移動の速さ（倍率をかける前）
		public float OrgSpeed;		// 終わった時に戻す速さ

		public Vector3
		GetDirection( Vector3 _pos )
		{
			if( IsStop ){
				return Vector3.zero;
			}
			return IsGoal ? GetStepDirection( _pos, Goal ) : Dir;
		}
	}

	private List<NonPlayerController> CtrlNpc = new List<NonPlayerController>();
	private List<FiledEventer> CtrlEventer = new List<FiledEventer>();
	private List<EncountData> EncountList = new List<EncountData>();
	/// <summary>
	/// A character is under script control exactly while it has an entry here; the entry's OrgSpeed
	/// is written back when the entry is removed.
	/// </summary>
	private Dictionary<BaseCharacterController, ScriptMove> MoveList = new Dictionary<BaseCharacterController, ScriptMove>();
	/// <summary>
	/// Speed multiplier per character set by SetCharacterMoveSpeed; it outlives single moves and is
	/// applied when the next one starts, and only ClearScriptMoves empties it.
	/// </summary>
	private Dictionary<BaseCharacterController, float> MoveRateList = new Dictionary<BaseCharacterController, float>();
	// スクリプトで動かされて列を離れた仲間（パーティーコールで戻る）
	private List<BaseCharacterController> AwayList = new List<BaseCharacterController>();
	// 主人公が通ったマス（先頭が直前のマス）。仲間は並び順の番目のマスへ向かう
	private List<Vector3> Trail = new List<Vector3>();
	/// <summary>
	/// The tile the main player stood on or was heading to at the last UpdateTrail; Trail holds the
	/// tiles left behind it.
	/// </summary>
	private Vector3 TrailHead;
	// 主人公が最後に止まった（中心に着いた）マス
	private Vector3 MainTilePos;
	private bool IsPartyDirHold;
	private Vector2 PartyDir;
	// 主人公を止めるマップイベントが起こった（次にマスの中心にいる時に止める）
	private bool IsStopRequest;
	// 次のエンカウントまでの歩数（-1 で未定）
	private int EncountStep = -1;

	/// <summary>
	/// Looked up through the scene manager on every access, not cached.
	/// </summary>
	private FieldScene Field {
		get { return SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>( UserScene.eSceneKind.Field ); }
	}

	#region 登録
	public void
	EntryMainPlayer( MainPlayerController _c )
	{
		CtrlMain = _c;
		// ResetTrail reads CtrlMain, so the assignment must come first.
		ResetTrail();
		MainTilePos = _c.transform.position;
	}

	public void
	EntrySubPlayer( SubPlayerController _c )
	{
		// The Entry methods ignore a controller that is already registered.
		if( !CtrlSub.Contains( _c ) ){
			CtrlSub.Add( _c );
		}
	}

	public void
	EntryNonPlayer( NonPlayerController _c )
	{
		if( !CtrlNpc.Contains( _c ) ){
			CtrlNpc.Add( _c );
		}
	}

	public void
	EntryEventer( FiledEventer _e )
	{
		if( !CtrlEventer.Contains( _e ) ){
			CtrlEventer.Add( _e );
		}
	}

	public void
	EntryEncountData( EncountData _d )
	{
		if( !EncountList.Contains( _d ) ){
			EncountList.Add( _d );
		}
	}

	public void
	EncountListClear()
	{
		EncountList.Clear();
		EncountStep = -1;
	}

	/* マップを変える前：NPC・マップイベント・エンカウントは新しいマップで作り直される
	 */
	public void
	MapChange()
	{
		// Speeds changed by script moves are restored before the lists are dropped; unlike
		// DataClear, the main player, sub players and Trail stay.
		ClearScriptMoves();
		AwayList.Clear();
		CtrlNpc.Clear();
		CtrlEventer.Clear();
		CtrlPanelGroup = null;
		EncountListClear();
		IsStopRequest = false;
		// Drops the player's queued direction so it does not keep walking after the map change.
		SetCharacterMoveStopParty();
	}

	/* シーンを変えた後：全て忘れる（戻った時に FieldScene が登録し直す）
	 */
	public void
	DataClear()
	{
		ClearScriptMoves();
		AwayList.Clear();
		CtrlMain = null;
		CtrlSub.Clear();
		CtrlNpc.Clear();
		CtrlEventer.Clear();
		CtrlPanelGroup = null;
		EncountListClear();
		Trail.Clear();
		IsPartyDirHold = false;
		IsStopRequest = false;
		IsNextUpdateStop = false;
		IsActionConfirm = false;
		MainInputVector = Vector2.zero;
	}
	#endregion

	#region 毎フレームの処理（FieldScene から）
	/* 入力を受け付けている時の更新：NPC の歩き回りとマップイベント
	 */
	public void
	DoUpdate()
	{
		if( CtrlMain == null ){
			return;
		}
		PruneLists();
		foreach( NonPlayerController npc in CtrlNpc ){
			if( npc.gameObject.activeInHierarchy && !MoveList.ContainsKey( npc ) ){
				npc.UpdateRandomWalk();
			}
		}
		// Passes whether GEvent's t[3] is positive as the _isEventNow argument of every map event.
		UpdateEventers( SingletonMonoBehaviour<GEvent>.Instance.t[3] > 0 );
		// Cleared after the map events have seen it, so one confirm counts for one update only.
		IsActionConfirm = false;
	}

	/* メッセージなどでイベントが入力を止めている時の更新：主人公は入力では動かない
	 */
	public void
	DoUpdateEventNow()
	{
		if( CtrlMain == null ){
			return;
		}
		PruneLists();
		// A zero vector stops input from steering the player while an event holds input; a running
		// script move is not affected, because SetMainPlayerMoveDirection returns early for it.
		SetMainPlayerMoveDirection( Vector2.zero );
		UpdateEventers( true );
		IsActionConfirm = false;
	}

	/* 移動：主人公、仲間、NPC の順に動かす
	 */
	public void
	DoFixedUpdate()
	{
		if( CtrlMain == null ){
			return;
		}
		PruneLists();
		// The flag stays true only around CtrlMain.UpdateMovement, so the controller can read it
		// during that call, and is cleared straight after.
		IsPlayerEventSucessStop = IsStopRequest && !CtrlMain.IsNowMove;
		if( IsPlayerEventSucessStop ){
			IsStopRequest = false;
		}
		Drive( CtrlMain );
		CtrlMain.UpdateMovement();
		IsPlayerEventSucessStop = false;
		// Trail is updated after the player moves and before the followers drive, so they already
		// aim at the tile the player just left.
		UpdateTrail();
		// While standing, MainTilePos follows the player; while walking it keeps the last tile
		// reached, which GetFrontPosition, GetMainRect and CheckEncountArea use.
		if( !CtrlMain.IsNowMove ){
			MainTilePos = CtrlMain.transform.position;
		}
		foreach( SubPlayerController sub in CtrlSub ){
			if( !sub.gameObject.activeInHierarchy ){
				continue;
			}
			Drive( sub );
			sub.UpdateMovement();
			sub.UpdateHide( CtrlMain.transform.position );
		}
		foreach( NonPlayerController npc in CtrlNpc ){
			if( !npc.gameObject.activeInHierarchy ){
				continue;
			}
			Drive( npc );
			npc.UpdateMovement();
		}
		// Runs after every character has moved this frame, so a move that just ended gives its
		// speed back before the next frame.
		FinishScriptMoves();
		// Applied last, so a held facing overrides any direction that movement set this frame.
		ApplyPartyDirHold();
	}

	/* 主人公がマスの中心に着いた時（BaseCharacterController から）：踏んだ物とマップイベントを調べる
	 */
	public void
	MoveChipCenterCheck()
	{
		IsNextUpdateStop = false;
		// The tile just reached becomes the player's standing tile for the NPC, event, encounter
		// and front checks that follow.
		MainTilePos = CtrlMain.MoveTargetPosition;
		foreach( NonPlayerController npc in CtrlNpc ){
			if( npc.gameObject.activeInHierarchy && IsSameTile( npc.transform.position, MainTilePos ) ){
				npc.OnStepOn();
			}
		}
		UpdateEventers( SingletonMonoBehaviour<GEvent>.Instance.t[3] > 0 );
		// UpdateEventers may have called RequestPlayerStop; if so, the player is snapped onto this
		// tile and its queued direction is dropped.
		if( IsStopRequest ){
			// The event stops the player exactly on this tile.
			IsStopRequest = false;
			IsNextUpdateStop = true;
			CtrlMain.StopMove();
			CtrlMain.NextMoveDirection = Vector3.zero;
			CtrlMain.transform.position = MainTilePos;
		}
	}
	#endregion

	#region 主人公の入力
	/* パッドやキーの入力：上下左右の強い方の１方向に動かす
	 */
	public void
	SetMainPlayerMoveDirection( Vector2 _dir )
	{
		// Stored before the early return, so the raw input is still recorded during a script move.
		MainInputVector = _dir;
		if( CtrlMain == null || MoveList.ContainsKey( CtrlMain ) ){
			return;
		}
		Vector3 dir = Vector3.zero;
		// Example: input (0.6, -0.8) has magnitude 1 and |y| > |x|, so it becomes down; a tie such
		// as (0.5, 0.5) goes vertical because the x test is strict. Input under INPUT_DEAD passes
		// Vector3.zero.
		if( _dir.magnitude >= INPUT_DEAD ){
			if( Mathf.Abs( _dir.x ) > Mathf.Abs( _dir.y ) ){
				dir = _dir.x > 0f ? Vector3.right : Vector3.left;
			}
			else{
				dir = _dir.y > 0f ? Vector3.up : Vector3.down;
			}
		}
		CtrlMain.UpdateDirection( dir );
	}

	/* 決定：正面の物（宝箱・扉など）を調べ、正面で起こるマップイベントに知らせる
	 */
	public void
	SetMainPlayerActionConfirm( bool _flag )
	{
		if( !_flag || CtrlMain == null ){
			return;
		}
		IsActionConfirm = true;
		Vector3 front = GetFrontPosition();
		// The front tile is measured from MainTilePos and the facing; only the first active NPC
		// found on it is notified.
		NonPlayerController obj = CtrlNpc.Find( n => n != null && n.gameObject.activeInHierarchy && IsSameTile( n.transform.position, front ) );
		if( obj != null ){
			obj.OnFrontConfirm();
		}
	}

	/* 主人公の正面のマスに、決定で起こるマップイベントがあるか
	 * _isCheckCondition : フラグとゲームデータの条件も見るか
	 */
	public bool
	CheckMainFrontEventRect( bool _isCheckCondition )
	{
		if( CtrlMain == null ){
			return false;
		}
		Rect front = GetFrontRect();
		return CtrlEventer.Exists( e => e != null && e.IsCheckFrontEvent( front, _isCheckCondition ) );
	}

	public float
	GetMainPlayerMoveSpeed()
	{
		if( CtrlMain == null || CtrlMain.MoveCtrl == null ){
			return 0f;
		}
		// Followers walking back to a standing player use the player's normal speed.
		return CtrlMain.IsNowMove ? CtrlMain.MoveCtrl.NowSpeed : CtrlMain.MoveCtrl.Speed;
	}

	/* 移動を止める（主人公は今のマスで止まり、仲間はそこまで付いて来る）
	 */
	public void
	SetCharacterMoveStopParty()
	{
		MainInputVector = Vector2.zero;
		// A player under a script move keeps its queued direction, because the script move sets
		// it.
		if( CtrlMain != null && !MoveList.ContainsKey( CtrlMain ) ){
			CtrlMain.NextMoveDirection = Vector3.zero;
		}
	}
	#endregion

	#region 当たり判定
	/* _c が次のマス（MoveTargetPosition）で他のキャラクターにぶつかるか
	 * 仲間（パーティーにいる NPC を含む）はぶつからない。
	 */
	public bool
	CheckCollisionOtherPlayer( BaseCharacterController _c )
	{
		// A party member never blocks while moving, and IsHit skips party members as obstacles
		// too, so the party can walk through one another.
		if( !_c.IsColl || _c.GetPartyNumber() >= 0 ){
			return false;
		}
		Rect rect = GetCharacterRect( _c, _c.MoveTargetPosition );
		// The main player is checked on its own because it is not in CtrlNpc; sub players are not
		// checked as obstacles here.
		if( _c != CtrlMain && IsHit( rect, CtrlMain ) ){
			return true;
		}
		return CtrlNpc.Exists( npc => npc != _c && IsHit( rect, npc ) );
	}

	private bool
	IsHit( Rect _rect, BaseCharacterController _other )
	{
		if( _other == null || !_other.IsColl || !_other.gameObject.activeInHierarchy || _other.GetPartyNumber() >= 0 ){
			return false;
		}
		if( IsOverlap( _rect, GetCharacterRect( _other, _other.transform.position ) ) ){
			return true;
		}
		// A character in mid-step also holds the tile it is entering.
		return _other.IsNowMove && IsOverlap( _rect, GetCharacterRect( _other, _other.MoveTargetPosition ) );
	}

	/* 位置 _pos に置いた四角形 _rect（マス）のワールド座標。偶数の幅・高さはマスの境に中心が来る
	 */
	internal static Rect
	GetRect( Vector3 _pos, ExRect _rect )
	{
		float w = _rect.sizeW * CELL;
		float h = _rect.sizeH * CELL;
		// Even sizes shift the centre half a tile right, and the next line shifts it half a tile
		// down, so the rect covers whole tiles starting at _pos. Example: sizeW 2 at x 0 gives
		// centre 0.12 and width 0.48, spanning -0.12 to 0.36, which is the tile at _pos and the
		// one to its right.
		float x = _pos.x + _rect.marginX * CELL + ( _rect.sizeW % 2 == 0 ? CELL / 2f : 0f );
		float y = _pos.y + _rect.marginY * CELL - ( _rect.sizeH % 2 == 0 ? CELL / 2f : 0f );
		return new Rect( x - w / 2f, y - h / 2f, w, h );
	}

	internal static Rect
	GetCharacterRect( BaseCharacterController _c, Vector3 _pos )
	{
		return GetRect( _pos, _c.GetCollRect() );
	}

	internal static bool
	IsOverlap( Rect _a, Rect _b )
	{
		// Example: one-tile rects side by side (-0.12 to 0.12 and 0.12 to 0.36) do not overlap,
		// because 0.12 < 0.12 - 0.01 is false.
		return _a.x < _b.xMax - EPS && _b.x < _a.xMax - EPS && _a.y < _b.yMax - EPS && _b.y < _a.yMax - EPS;
	}

	internal static bool
	IsContain( Rect _outer, Rect _inner )
	{
		return _inner.x >= _outer.x - EPS && _inner.xMax <= _outer.xMax + EPS
			&& _inner.y >= _outer.y - EPS && _inner.yMax <= _outer.yMax + EPS;
	}

	/* 主人公が止まったマスの当たり判定
	 */
	internal Rect
	GetMainRect()
	{
		return GetCharacterRect( CtrlMain, MainTilePos );
	}

	/* 主人公の正面の１マス
	 */
	internal Rect
	GetFrontRect()
	{
		return GetRect( GetFrontPosition(), new ExRect( 0, 0, 1, 1 ) );
	}

	/* 主人公と仲間の当たり判定
	 */
	internal List<Rect>
	GetPartyRects()
	{
		List<Rect> rects = new List<Rect> { GetMainRect() };
		foreach( BaseCharacterController member in GetFollowers() ){
			if( member.gameObject.activeInHierarchy ){
				rects.Add( GetCharacterRect( member, member.transform.position ) );
			}
		}
		return rects;
	}

	private Vector3
	GetFrontPosition()
	{
		// Uses the last standing tile, not the live position, so in mid-step the front is measured
		// from the tile being left.
		return MainTilePos + (Vector3)( CtrlMain.GetAnimDirection() * CELL );
	}

	private static bool
	IsSameTile( Vector3 _a, Vector3 _b )
	{
		// Two positions count as one tile when both axes differ by less than half a tile (0.12).
		return Mathf.Abs( _a.x - _b.x ) < CELL / 2f && Mathf.Abs( _a.y - _b.y ) < CELL / 2f;
	}
	#endregion

	#region マップイベント
	/* 主人公を止めるマップイベントが起こった
	 */
	internal void
	RequestPlayerStop()
	{
		IsStopRequest = true;
	}

	private void
	UpdateEventers( bool _isEventNow )
	{
		foreach( FiledEventer e in CtrlEventer ){
			if( e != null ){
				e.CheckPlay( _isEventNow );
			}
		}
	}

	/* マップイベントの感情アイコンを隠す（シーンを変える時）
	 */
	public void
	AllHideEventIcon()
	{
		foreach( FiledEventer e in CtrlEventer ){
			if( e == null ){
				continue;
			}
			foreach( EmotionController icon in e.GetComponentsInChildren<EmotionController>() ){
				icon.Hide();
			}
		}
	}
	#endregion

	#region エンカウント
	/* ENCOUNT_LIST_DATA の読み込み（今のマップの分だけエンカウントする場所を作る）
	 * H 件数、以降 H 番号（-1 で終わり）ごとに：
	 * H マップ番号、H 左上のマス X、H Y、H 幅、H 高さ、H 多さ（GDH.ENC_*）、H 組の数 n、n × H エンカウントテーブルの番号
	 */
	public void
	CreateEncountData( GEvent _evt )
	{
		FieldScene field = Field;
		int mapID = SingletonMonoBehaviour<OriginalGameData>.Instance.UserMapID;
		// The leading count is read and discarded; the loop ends on a -1 number instead.
		_evt.ReadEvent();
		while( true ){
			// Each value is narrowed to short, so a 16-bit -1 terminator compares equal to -1.
			int no = (short)_evt.ReadEvent();
			if( no == -1 ){
				break;
			}
			int map = (short)_evt.ReadEvent();
			int x = (short)_evt.ReadEvent();
			int y = (short)_evt.ReadEvent();
			int w = (short)_evt.ReadEvent();
			int h = (short)_evt.ReadEvent();
			int level = (short)_evt.ReadEvent();
			int count = (short)_evt.ReadEvent();
			List<int> tables = new List<int>();
			for( int i = 0; i < count; i++ ){
				tables.Add( (short)_evt.ReadEvent() );
			}
			// Records for other maps are still read in full, which keeps the stream aligned on the
			// next record.
			if( map != mapID ){
				continue;
			}
			// Each record for the current map becomes a new EncountData object that
			// CheckEncountArea then searches.
			EncountData data = Instantiate( field.EncountDataPre, field.EncParent ).GetComponent<EncountData>();
			data.AreaX = x;
			data.AreaY = y;
			data.AreaW = w;
			data.AreaH = h;
			data.Level = level;
			data.TableIDList = tables;
			EntryEncountData( data );
		}
	}

	/* ENCOUNT_TABLE_DATA の読み込み
	 */
	public void
	CreateEncountTable( GEvent _evt )
	{
		FieldScene field = Field;
		Instantiate( field.EncountTabPre, field.EncParent ).GetComponent<EncountTable>().Create( _evt );
	}

	/* 主人公がマスに着いた時：エンカウントする場所なら歩数を数え、０になったら戦闘にする
	 */
	public bool
	CheckEncountArea()
	{
		// Turns the standing tile into a map column and row; y is negated because rows grow
		// downward while world y grows upward.
		int x = (int)( MainTilePos.x / CELL );
		int y = (int)( -MainTilePos.y / CELL );
		EncountData area = EncountList.Find( d => d != null && d.IsCheckInside( x, y ) );
		if( area == null ){
			return false;
		}
		// The step count is drawn once when counting starts and carries across areas until a
		// battle starts or EncountListClear resets it. Example: GetStepCount 3 starts a battle on
		// the third tile reached inside encounter areas, counting the first.
		if( EncountStep < 0 ){
			EncountStep = area.GetStepCount();
		}
		EncountStep--;
		if( EncountStep > 0 ){
			return false;
		}
		// Reset before StartEncount, so a start that fails for lack of a table still begins a
		// fresh count.
		EncountStep = -1;
		return StartEncount( area.PickTableID(), false );
	}

	/* スクリプトからの戦闘（5015）
	 * _on : エンカウントテーブルの番号。負なら取り消す
	 */
	public void
	OnEncount( int _on )
	{
		if( _on < 0 ){
			Field.SetEncount( false, true );
			return;
		}
		StartEncount( _on, true );
	}

	private bool
	StartEncount( int _tableID, bool _isEvent )
	{
		FieldScene field = Field;
		EncountTable table = field.EncParent.GetComponentInChildren<EncountTable>();
		// A missing table object or an unknown ID returns false and leaves the scene alone.
		EncountTable.TableData data = table != null ? table.GetTable( _tableID ) : null;
		if( data == null ){
			return false;
		}
		// The chosen table data goes to OriginalGameData before the encounter is handed to
		// FieldScene.
		SingletonMonoBehaviour<OriginalGameData>.Instance.SetTableData( data );
		// 戦闘の絵は戦闘シーンの Start が使うので、シーンを変える前に読む（戦闘の後は解放されている）
		table.LoadImage();
		field.SetEncount( true, _isEvent );
		return true;
	}
	#endregion

	#region スクリプトによるキャラクター操作
	/* 種類と番号のキャラクター（いなければ null）
	 */
	private BaseCharacterController
	GetCharacter( int _mode, int _no )
	{
		// Modes other than Main and Sub are matched against each NPC's CharaKind, so a mode finds
		// nothing unless an NPC carries that kind.
		switch( (BaseCharacterController.eCharacterKind)_mode ){
		case BaseCharacterController.eCharacterKind.Main:
			return CtrlMain;
		case BaseCharacterController.eCharacterKind.Sub:
			return CtrlSub.Find( c => c != null && c.CharaNumber == _no );
		default:
			return CtrlNpc.Find( c => c != null && (int)c.CharaKind == _mode && c.CharaNumber == _no );
		}
	}

	public BaseCharacterController
	GetCharCtrlClass( eCharaMode _mode, int _no )
	{
		return GetCharacter( (int)BaseCharacterController.eCharacterKind.Non, _no );
	}

	public Vector3
	GetCharacterPosition( int _mode, int _no )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		return c != null ? c.transform.position : Vector3.zero;
	}

	/* 方向（GDH.DIR_*）へ動かす
	 * _speed : 速さ（1/100、0 以下で今の速さ）
	 * _count : マス数（負で SetCharacterMoveStop まで）
	 */
	public void
	SetCharacterMove( int _mode, int _no, int _ang, int _speed, int _count )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c == null ){
			return;
		}
		ScriptMove move = new ScriptMove();
		move.Dir = GetDirVector( _ang );
		// Example: DIR_R with count 3 from a stand tile at x 0.24 sets Goal x to 0.96; count 0
		// sets Goal to the stand tile, so the move ends once the character stands. The stand tile
		// is used so a character in mid-step counts from the tile it is entering.
		if( _count >= 0 ){
			move.IsGoal = true;
			move.Goal = GetStandPosition( c ) + move.Dir * ( CELL * _count );
		}
		StartScriptMove( c, move, _speed );
	}

	/* マス（_x, _y）まで動かす（横を先に）
	 * _speed : 速さ（1/100、0 以下で今の速さ）
	 */
	public void
	SetCharacterMovePos( int _mode, int _no, int _x, int _y, int _speed )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c == null ){
			return;
		}
		ScriptMove move = new ScriptMove();
		move.IsGoal = true;
		// Passes -_y because map rows grow downward while world y grows upward.
		move.Goal = c.CorrectPositionMapChipRate( _x, -_y );
		StartScriptMove( c, move, _speed );
	}

	/* スクリプトの移動の速さの倍率（0 で止まる）
	 */
	public void
	SetCharacterMoveSpeed( int _mode, int _no, float _rate )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c == null ){
			return;
		}
		// The rate is stored even when no move is running and applies to the next StartScriptMove.
		// Example: move Speed 1.2 with rate 0.5 sets 0.6.
		MoveRateList[c] = _rate;
		ScriptMove move;
		if( MoveList.TryGetValue( c, out move ) ){
			c.MoveCtrl.Speed = move.Speed * _rate;
		}
	}

	/* スクリプトの移動を今のマスで終える
	 */
	public void
	SetCharacterMoveStop( int _mode, int _no )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		ScriptMove move;
		if( c != null && MoveList.TryGetValue( c, out move ) ){
			// Only sets a flag; FinishScriptMoves removes the entry once the character is no
			// longer in mid-step, so it ends on a tile centre.
			move.IsStop = true;
		}
	}

	public bool
	IsCharacterMoving( int _mode, int _no )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		return c != null && ( MoveList.ContainsKey( c ) || c.IsNowMove );
	}

	/* マス（_x, _y）へ置く。移動中なら false（止まってから置く）
	 */
	public bool
	SetCharacterPosition( int _mode, int _no, int _x, int _y )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c == null ){
			// A missing character also returns true, so only a moving one makes the caller try
			// again.
			return true;
		}
		if( c.IsNowMove ){
			return false;
		}
		SetPosition( c, c.CorrectPositionMapChipRate( _x, -_y ) );
		return true;
	}

	/* キャラクターを別のキャラクターの位置へ置く
	 */
	public void
	SetCharaPosToChara( int _mode, int _no, int _mode2, int _no2 )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		BaseCharacterController target = GetCharacter( _mode2, _no2 );
		if( c != null && target != null ){
			SetPosition( c, target.transform.position );
		}
	}

	/* 出す・消す（主人公は見えるかどうかだけ）。移動中なら false（止まってから）
	 */
	public bool
	SetActive( int _mode, int _no, bool _isActive )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c == null ){
			return true;
		}
		// Refuses in mid-step, so a character is shown or hidden only on a tile centre; the main
		// player only changes visibility and stays active.
		if( c.IsNowMove ){
			return false;
		}
		if( c == CtrlMain ){
			c.SetVisible( _isActive );
		}
		else{
			c.gameObject.SetActive( _isActive );
		}
		return true;
	}

	public void
	ChangeDir( int _mode, int _no, int _dir )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c != null ){
			GetAnim( c ).SetAnimDirection( GetDirVector( _dir ) );
		}
	}

	/* 主人公を対象のキャラクターの方へ向ける
	 */
	public void
	ChangeDirWayMainPlayer( int _mode, int _no )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c != null && CtrlMain != null ){
			GetAnim( CtrlMain ).SetAnimDirection( c.transform.position - CtrlMain.transform.position );
		}
	}

	public void
	ChangeCharacterAnimation( int _mode, int _no, int _anim )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c != null ){
			GetAnim( c ).AnimIndex = _anim;
		}
	}

	/* アニメーションを CharaAnime/_name に替える
	 */
	public void
	ChangeCharacterAnimation( int _mode, int _no, int _anim, string _name )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c != null ){
			DirectionalAnimation anim = GetAnim( c );
			anim.DirectionalAnimController = Resources.Load<DirectionalAnimationController>( "CharaAnime/" + _name );
			anim.AnimIndex = _anim;
		}
	}

	public void
	SetCharacterScale( int _mode, int _no, float _x, float _y )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c != null ){
			GetAnim( c ).TargetSpriteRenderer.transform.localScale = new Vector3( _x, _y, 1f );
		}
	}

	public void
	SetCharacterRotate( int _mode, int _no, float _rot )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c != null ){
			GetAnim( c ).TargetSpriteRenderer.transform.localEulerAngles = new Vector3( 0f, 0f, _rot );
		}
	}

	public void
	SetCharacterSpritePos( int _mode, int _no, float _x, float _y )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c != null ){
			c.SetSpritePos( _x, _y );
		}
	}

	public void
	AddCharacterSpritePos( int _mode, int _no, float _x, float _y )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c != null ){
			c.AddSpritePos( _x, _y );
		}
	}

	public void
	SetCharacterCollision( int _mode, int _no, bool _isOn )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c != null ){
			c.IsColl = _isOn;
		}
	}
	#endregion

	#region パーティー
	/* NPC をパーティーの最後に加える（主人公の後ろを付いて歩く）
	 */
	public void
	AddNpcParty( int _id )
	{
		NonPlayerController npc = (NonPlayerController)GetCharacter( (int)BaseCharacterController.eCharacterKind.Non, _id );
		// An NPC that already has a party number of 0 or more is left alone, so it cannot join
		// twice.
		if( npc == null || npc.GetPartyNumber() >= 0 ){
			return;
		}
		// The new number is one past the highest follower number, so a free number lower down is
		// not reused. Example: followers 0 and 2 give 3; no followers gives 0.
		int number = 0;
		foreach( BaseCharacterController member in GetFollowers() ){
			number = Mathf.Max( number, member.GetPartyNumber() + 1 );
		}
		npc.AddParty( number );
	}

	public void
	DelNpcParty( int _id )
	{
		NonPlayerController npc = (NonPlayerController)GetCharacter( (int)BaseCharacterController.eCharacterKind.Non, _id );
		if( npc == null || npc.GetPartyNumber() < 0 ){
			return;
		}
		LeaveParty( npc );
	}

	/* 仲間がパーティーから抜ける（OriginalGameData.DelParty から）
	 */
	public void
	DelParty( int _id )
	{
		SubPlayerController sub = CtrlSub.Find( c => c != null && c.CharaNumber == _id );
		if( sub == null ){
			return;
		}
		// Removed from CtrlSub before LeaveParty, so it is not among the followers that receive
		// the freed number.
		CtrlSub.Remove( sub );
		LeaveParty( sub );
	}

	/* 並び順を変える（その順にいた仲間と入れ替える）
	 */
	public void
	ChangePartyNumber( int _mode, int _no, int _number )
	{
		BaseCharacterController c = GetCharacter( _mode, _no );
		if( c == null || c.GetPartyNumber() < 0 ){
			return;
		}
		int old = c.GetPartyNumber();
		// Looked up before renumbering, so the member that held _number takes the old number; with
		// no such member the old number is left unused.
		BaseCharacterController other = GetFollowers().Find( f => f.GetPartyNumber() == _number );
		SetPartyNumber( c, _number );
		if( other != null ){
			SetPartyNumber( other, old );
		}
	}

	/* 仲間をまとめて出す・消す
	 * _isGather : 出す時に主人公の所へ集めるか
	 */
	public void
	AllSubPlayerActive( bool _isActive, bool _isGather )
	{
		foreach( SubPlayerController sub in CtrlSub ){
			if( sub != null ){
				sub.gameObject.SetActive( _isActive );
			}
		}
		if( _isActive && _isGather ){
			GatherParty();
		}
	}

	/* パーティーコール：離れた仲間を列に戻し、全員が並んで止まったら true
	 * _isSubOnly : false なら主人公も止まっていること
	 */
	public bool
	IsPartyCall( bool _isSubOnly )
	{
		// Clearing AwayList puts every member sent off by a script back under following, so Drive
		// steers them to their Trail tile; a member still in MoveList keeps its script move,
		// because GetFollowDirection checks that first.
		AwayList.Clear();
		if( !_isSubOnly && ( MoveList.ContainsKey( CtrlMain ) || CtrlMain.IsNowMove ) ){
			return false;
		}
		foreach( BaseCharacterController member in GetFollowers() ){
			if( !member.gameObject.activeInHierarchy ){
				continue;
			}
			// Each active follower must stand still on the Trail tile for its party number, the
			// same tile Drive steers it toward.
			if( member.IsNowMove || !IsSameTile( member.transform.position, GetTrailPosition( member.GetPartyNumber() ) ) ){
				return false;
			}
		}
		return true;
	}

	/* パーティー全員の向きを固定する
	 */
	public void
	SetPartyDirHold( bool _isHold, int _dir )
	{
		IsPartyDirHold = _isHold;
		PartyDir = GetDirVector( _dir );
		if( !_isHold ){
			// Releasing clears the hold flag on every member; while the hold is on,
			// ApplyPartyDirHold sets it again on each fixed update.
			foreach( BaseCharacterController member in GetPartyMembers() ){
				member.IsMoveDirHolding = false;
			}
		}
	}

	/* 仲間の次の１マスの方向（スクリプトの移動中ならその方向、列にいれば並び順のマスへ）
	 */
	internal Vector3
	GetFollowDirection( BaseCharacterController _c, Vector3 _pos )
	{
		ScriptMove move;
		// A script move takes priority over following, even for a party member.
		if( MoveList.TryGetValue( _c, out move ) ){
			return move.GetDirection( _pos );
		}
		if( !IsFollower( _c ) ){
			return Vector3.zero;
		}
		return GetStepDirection( _pos, GetTrailPosition( _c.GetPartyNumber() ) );
	}

	private bool
	IsFollower( BaseCharacterController _c )
	{
		return _c.GetPartyNumber() >= 0 && !AwayList.Contains( _c );
	}

	/* 主人公の後ろを付いて歩くキャラクター（仲間とパーティーにいる NPC）
	 */
	private List<BaseCharacterController>
	GetFollowers()
	{
		List<BaseCharacterController> list = new List<BaseCharacterController>( CtrlSub );
		// Party NPCs come after all sub players; where each one walks depends on its party number,
		// not on this order.
		list.AddRange( CtrlNpc.FindAll( n => n.GetPartyNumber() >= 0 ) );
		return list;
	}

	private List<BaseCharacterController>
	GetPartyMembers()
	{
		List<BaseCharacterController> list = GetFollowers();
		list.Add( CtrlMain );
		return list;
	}

	private void
	LeaveParty( BaseCharacterController _c )
	{
		int number = _c.GetPartyNumber();
		// The number is read before DelParty, and every remaining follower is then given it
		// through ChangePartyNumber.
		_c.DelParty();
		AwayList.Remove( _c );
		foreach( BaseCharacterController member in GetFollowers() ){
			member.ChangePartyNumber( number );
		}
	}

	private static void
	SetPartyNumber( BaseCharacterController _c, int _number )
	{
		SubPlayerController sub = _c as SubPlayerController;
		if( sub != null ){
			sub.PartyNumber = _number;
		}
		else{
			_c.AddParty( _number );
		}
	}

	/* 仲間を主人公の所へ集めて隠す（離れると現れる）
	 */
	private void
	GatherParty()
	{
		foreach( SubPlayerController sub in CtrlSub ){
			if( sub == null ){
				continue;
			}
			// All sub players are put on the player and hidden, and Trail is reset, so
			// GetTrailPosition returns the player's tile and no follower steps until the player
			// walks.
			sub.transform.position = CtrlMain.transform.position;
			sub.ChangePositionAfter();
			sub.OnHide();
			AwayList.Remove( sub );
		}
		ResetTrail();
	}

	private void
	ApplyPartyDirHold()
	{
		if( !IsPartyDirHold ){
			return;
		}
		foreach( BaseCharacterController member in GetPartyMembers() ){
			member.IsMoveDirHolding = true;
			GetAnim( member ).SetAnimDirection( PartyDir );
		}
	}

	/* 主人公が次のマスへ動き出したら、それまでのマスを列の先頭に入れる
	 */
	private void
	UpdateTrail()
	{
		Vector3 head = GetStandPosition( CtrlMain );
		if( IsSameTile( head, TrailHead ) ){
			return;
		}
		// A normal step moves the head exactly one tile (0.24), which is under CELL + EPS;
		// anything larger resets the trail.
		if( ( head - TrailHead ).magnitude > CELL + EPS ){
			// Moved further than one tile in one go (placed by a script or a map change).
			ResetTrail();
			return;
		}
		if( Trail.Count > 0 && IsSameTile( Trail[0], head ) ){
			// Turned back onto the tile just left.
			Trail.RemoveAt( 0 );
		}
		else{
			Trail.Insert( 0, TrailHead );
			// The trail keeps one tile per follower, and at least one. Example: two followers keep
			// two tiles, and party number 0 heads for Trail[0], the tile just left.
			int max = Mathf.Max( 1, GetFollowers().Count );
			if( Trail.Count > max ){
				Trail.RemoveRange( max, Trail.Count - max );
			}
		}
		TrailHead = head;
	}

	private void
	ResetTrail()
	{
		Trail.Clear();
		if( CtrlMain != null ){
			TrailHead = GetStandPosition( CtrlMain );
		}
	}

	/* 並び順 _number の仲間が向かうマス
	 */
	private Vector3
	GetTrailPosition( int _number )
	{
		if( Trail.Count == 0 ){
			return TrailHead;
		}
		// Numbers beyond the trail length use its last tile, so while the trail is short several
		// followers aim at the same tile.
		return Trail[Mathf.Min( _number, Trail.Count - 1 )];
	}
	#endregion

	#region 移動の共通処理
	/* スクリプトの移動を始める
	 */
	private void
	StartScriptMove( BaseCharacterController _c, ScriptMove _move, int _speed )
	{
		NonPlayerController npc = _c as NonPlayerController;
		if( npc != null ){
			npc.AttachMove();
		}
		if( _c.MoveCtrl == null ){
			return;
		}
		ScriptMove old;
		// When a new move replaces a running one, the OrgSpeed saved by the first move is carried
		// over, so the final restore returns the speed from before any script move.
		_move.OrgSpeed = MoveList.TryGetValue( _c, out old ) ? old.OrgSpeed : _c.MoveCtrl.Speed;
		// Example: _speed 150 gives a move Speed of 1.5; 0 or less reuses OrgSpeed.
		_move.Speed = _speed > 0 ? _speed / 100f : _move.OrgSpeed;
		float rate;
		_c.MoveCtrl.Speed = _move.Speed * ( MoveRateList.TryGetValue( _c, out rate ) ? rate : 1f );
		MoveList[_c] = _move;
		// A party member sent off by a script stays away until a party call.
		if( _c.GetPartyNumber() >= 0 && !AwayList.Contains( _c ) ){
			AwayList.Add( _c );
		}
	}

	/* スクリプトで動くキャラクターと仲間の、次の１マスの方向を決める
	 */
	private void
	Drive( BaseCharacterController _c )
	{
		// A character with no script move that is not following is left alone here.
		if( !MoveList.ContainsKey( _c ) && !IsFollower( _c ) ){
			return;
		}
		Vector3 dir = GetFollowDirection( _c, GetStandPosition( _c ) );
		// In mid-step the direction is queued for the next tile; while standing it starts a step
		// at once, and a zero direction leaves the character idle.
		if( _c.IsNowMove ){
			_c.NextMoveDirection = dir;
		}
		else if( dir != Vector3.zero ){
			_c.UpdateDirection( dir );
		}
	}

	/* 行き先に着いた（止めた）スクリプトの移動を終え、速さを戻す
	 */
	private void
	FinishScriptMoves()
	{
		// Ended keys are gathered first because a Dictionary cannot be changed while it is being
		// enumerated.
		List<BaseCharacterController> ended = new List<BaseCharacterController>();
		foreach( KeyValuePair<BaseCharacterController, ScriptMove> pair in MoveList ){
			// A move ends only when its character stands and GetDirection is zero, that is, on the
			// goal tile or after IsStop was set.
			if( !pair.Key.IsNowMove && pair.Value.GetDirection( pair.Key.transform.position ) == Vector3.zero ){
				ended.Add( pair.Key );
			}
		}
		foreach( BaseCharacterController c in ended ){
			c.MoveCtrl.Speed = MoveList[c].OrgSpeed;
			MoveList.Remove( c );
		}
	}

	private void
	ClearScriptMoves()
	{
		foreach( KeyValuePair<BaseCharacterController, ScriptMove> pair in MoveList ){
			if( pair.Key != null ){
				pair.Key.MoveCtrl.Speed = pair.Value.OrgSpeed;
			}
		}
		MoveList.Clear();
		MoveRateList.Clear();
	}

	/* 置き直す（主人公なら仲間も集める）
	 */
	private void
	SetPosition( BaseCharacterController _c, Vector3 _pos )
	{
		// Keeps the character's current z and replaces only x and y.
		_c.transform.position = new Vector3( _pos.x, _pos.y, _c.transform.position.z );
		_c.ChangePositionAfter();
		if( _c == CtrlMain ){
			GatherParty();
		}
	}

	/* 壊れたキャラクターなどを外す
	 */
	private void
	PruneLists()
	{
		// Destroyed Unity objects compare equal to null, so these lines drop characters destroyed
		// since the last call.
		CtrlSub.RemoveAll( c => c == null );
		CtrlNpc.RemoveAll( c => c == null );
		CtrlEventer.RemoveAll( e => e == null );
		EncountList.RemoveAll( d => d == null );
		AwayList.RemoveAll( c => c == null );
		List<BaseCharacterController> lost = new List<BaseCharacterController>();
		foreach( BaseCharacterController c in MoveList.Keys ){
			if( c == null ){
				lost.Add( c );
			}
		}
		foreach( BaseCharacterController c in lost ){
			MoveList.Remove( c );
		}
	}

	/* 止まっている（移動中なら向かっている）マス
	 */
	private static Vector3
	GetStandPosition( BaseCharacterController _c )
	{
		return _c.IsNowMove ? _c.MoveTargetPosition : _c.transform.position;
	}

	/* _from から _to へ進む１マスの方向（横を先に）
	 */
	private static Vector3
	GetStepDirection( Vector3 _from, Vector3 _to )
	{
		// Example: from (0, 0) to (0.48, -0.24) gives dx 2 and dy -1 and returns right; a vertical
		// step comes only once the columns match. Rounding tolerates positions slightly off a tile
		// centre.
		int dx = Mathf.RoundToInt( ( _to.x - _from.x ) / CELL );
		int dy = Mathf.RoundToInt( ( _to.y - _from.y ) / CELL );
		if( dx != 0 ){
			return dx > 0 ? Vector3.right : Vector3.left;
		}
		if( dy != 0 ){
			return dy > 0 ? Vector3.up : Vector3.down;
		}
		return Vector3.zero;
	}

	/* GDH.DIR_* を方向に
	 */
	private static Vector3
	GetDirVector( int _dir )
	{
		switch( _dir ){
		case GDH.DIR_U:
			return Vector3.up;
		case GDH.DIR_D:
			return Vector3.down;
		case GDH.DIR_R:
			return Vector3.right;
		case GDH.DIR_L:
			return Vector3.left;
		// Unknown codes give Vector3.zero, so a move with that direction ends as soon as the
		// character is standing.
		default:
			return Vector3.zero;
		}
	}

	private static DirectionalAnimation
	GetAnim( BaseCharacterController _c )
	{
		return _c.GetComponent<DirectionalAnimation>();
	}
	#endregion
}
