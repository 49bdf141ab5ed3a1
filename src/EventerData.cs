using System.Collections.Generic;
using UserLibrary;
using GameDataHeader;

/* マップイベントの設定
 * 再生するイベント、起こる条件（四角形の接触、フラグ、ゲームデータ）と待ち時間。
 * FieldScene が ev_map_e のレコードから埋め、FiledEventer が使う。
 */
public class EventerData
{
	/// <summary>
	/// 四角形を取る対象（GDH.RECT_*）
	/// </summary>
	public enum eEventerRect
	{
		None = GDH.RECT_NONE,				// 使わない
		Char = GDH.RECT_CHAR,				// キャラクター
		SelfRect = GDH.RECT_SELF_RECT,		// 自身の四角形
		Player = GDH.RECT_PLAYER,			// 主人公
		FrontCheck = GDH.RECT_FRONT_CHECK,	// 主人公の正面（決定した時）
		Party = GDH.RECT_PARTY,				// パーティーの誰か
		NPC = GDH.RECT_NPC,					// NPC
	}

	/// <summary>
	/// 四角形の条件（GDH.COLL_*）
	/// </summary>
	public enum eRectRequirement
	{
		Coll = GDH.COLL_COLL,				// 重なる
		NotColl = GDH.COLL_NOT_COLL,		// 重ならない
		Contain = GDH.COLL_CONTAIN,			// 中に入る
	}

	/// <summary>
	/// 四角形の条件の追加（GDH.COLL_OP_*）
	/// </summary>
	public enum eRectRequirementOption
	{
		None = GDH.COLL_OP_NONE,			// 無し
		TimeWait = GDH.COLL_OP_TIME_WAIT,	// 条件が OptionValue 秒続くこと
	}

	/// <summary>
	/// 四角形の条件
	/// </summary>
	public class RectSettingClass
	{
		public eEventerRect SelfTrigger;
		public eEventerRect TargetTrigger;
		public int TargetTriggerIndex;			// 対象が NPC の時のキャラ番号
		public eRectRequirement CollisionType;
		public eRectRequirementOption OptionKind;
		public float OptionValue;
		public ExRect SelfRect = new ExRect( 0, 0, 1, 1 );

		/* 自身の四角形（マス）。位置はイベントのマスからのずれ、キャラクターの当たり判定と同じ向き
		 */
		public void
		SetNewCreateRect( int _x, int _y, int _w, int _h )
		{
			SelfRect = new ExRect( _x, _y, _w, _h );
		}
	}

	/// <summary>
	/// ゲームデータの条件（GEvent.GameDataCheck に渡す値）
	/// </summary>
	public class GameDataSettingClass
	{
		public int TargetA;
		public int DataA;
		public int NumA;
		public int TypeB;
		public int DataB;
		public int DataC;
	}

	public UserScene.eSceneKind SceneKind;
	public string EventFileName;
	public string PlayEventName;
	public int DeleteCount;					// この回数再生したら消える（0 以下で消えない）
	public float PlayWaitTime;				// 条件が揃ってから再生するまで（秒）
	public bool IsMutilEventPlay;			// 他のイベントの再生中でも起こるか
	public float PlayAfterWaitTime;			// 再生が終わってから次に起こるまで（秒）
	public bool IsSuccessPlayetStop;		// 起こった時に主人公を止めるか
	public int PlayerNearIcon;				// 主人公が近い時の感情アイコン（0 で無し）
	public bool IsRect;
	public bool IsFlag;
	public bool IsGameData;
	public RectSettingClass RectSetting = new RectSettingClass();
	public GameDataSettingClass GameDataSetting = new GameDataSettingClass();

	private int FlagType;
	private List<int> FlagList = new List<int>();

	/* フラグの条件
	 * _type : GDH.FLG_AND（全て）/ FLG_OR（どれか）
	 * _flags : フラグ番号。負の番号はそのフラグが立っていないこと
	 */
	public void
	SetFlagClass( int _type, List<int> _flags )
	{
		FlagType = _type;
		// The caller reuses its list for the next record, so the numbers are copied.
		FlagList = new List<int>( _flags );
	}

	public bool
	IsCheckFlag( GEvent _evt )
	{
		if( FlagType == GDH.FLG_OR ){
			return FlagList.Exists( f => IsFlagOn( _evt, f ) );
		}
		return FlagList.TrueForAll( f => IsFlagOn( _evt, f ) );
	}

	public bool
	IsCheckGameData( GEvent _evt )
	{
		GameDataSettingClass g = GameDataSetting;
		return _evt.GameDataCheck( g.TargetA, g.DataA, g.NumA, g.TypeB, g.DataB, g.DataC );
	}

	private static bool
	IsFlagOn( GEvent _evt, int _flag )
	{
		return _flag > 0 ? _evt.CheckFlag( _flag ) : !_evt.CheckFlag( -_flag );
	}
}
