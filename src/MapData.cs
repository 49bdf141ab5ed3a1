/*
 * Describes map settings. MapLoadData is filled either from an event reader or from serialized
 * data, and MapData is an asset that holds an array of these entries alongside AutoTileMapData
 * entries. GetMapData joins the two by using data[4] of a load entry as an index into
 * AutoTileData. Out-of-range indexes passed to GetMapData or GetLoadData throw.
 */
using UnityEngine;
using UserLibrary;
using CreativeSpore.RpgMapEditor;

[System.SerializableAttribute]
public class MapLoadData{
	public int[]				data;
	public string[]				strData;
	public bool[]				checkData;
	[SerializeField]
	public sMapLoadIconData[]	iconData;
	public enum LoadIconData { POS_X = 0, POS_Y = 1, KIND = 2, FLAG_CNT = 3 }	// iconData[].data の列

	/* コンストラクタ
	 */
	public
	MapLoadData( GEvent _evt, int _id )
	{
		this.data		= null;
		this.strData	= null;
		this.iconData	= null;
		this.checkData = null;

		// Values are read from the GEvent reader strictly in sequence, so this order must match
		// the layout of the event data: a string, three numbers, three strings, five flags, a
		// count, then four numbers per icon.
		this.data		= new int[5];
		this.strData	= new string[4];
		this.checkData = new bool[5];
		this.data[0]	= _id;
		this.strData[0]	= _evt.ReadEventString();
		this.data[1]	= _evt.ReadEvent( (int)eEventDigit.Number );	// 画像準備場所
		this.data[2]	= _evt.ReadEvent( (int)eEventDigit.Number );	// エリアイ
		this.data[3]	= _evt.ReadEvent( (int)eEventDigit.Number );	// セルサイズ
		// GetMapData treats a data[4] of -1 as having no AutoTileMapData.
		this.data[4]	= -1;

		this.strData[1]	= _evt.ReadEventString();							// パス画像
		this.strData[2]	= _evt.ReadEventString();							// パス背景
		this.strData[3]	= _evt.ReadEventString();							// パスオブジェクト用アトラス

		this.checkData[0] = _evt.GetReadEventBool();						// isMapHop
		this.checkData[1] = _evt.GetReadEventBool();						// isAnimeBackObject
		this.checkData[2] = _evt.GetReadEventBool();						// isMapVibration
		this.checkData[3] = _evt.GetReadEventBool();						// isBgAnime最初
		this.checkData[4] = _evt.GetReadEventBool();						// isBgAnime裏

		// A count of 0 gives an empty iconData, and a negative count throws when the array is
		// created.
		int m_iconCount = _evt.ReadEvent( (int)eEventDigit.Number );		// アイコンカウント
		this.iconData = new sMapLoadIconData[m_iconCount];
		for( int i = 0; i < m_iconCount; i++ ){
			this.iconData[i].data = null;
			this.iconData[i].data = new int[4];
			this.iconData[i].data[0]	= _evt.ReadEvent(  (int)eEventDigit.Number );	// X位置
			this.iconData[i].data[1]	= _evt.ReadEvent(  (int)eEventDigit.Number );	// Y位置
			this.iconData[i].data[2]	= _evt.ReadEvent(  (int)eEventDigit.Number );	// アイコン番号
			this.iconData[i].data[3]	= _evt.ReadEvent(  (int)eEventDigit.Number );	// バトルパス
		}
	}
};

//マップウィンドウの初期設定ファイル
public class MapData : ScriptableObject
{
	[SerializeField]
	private AutoTileMapData[] AutoTileData;
	[SerializeField]
	private MapLoadData[] LoadData;

	public AutoTileMapData
	GetMapData( int _index )
	{
		if( LoadData[_index].data[4] == -1 ){ return null; }
		return AutoTileData[LoadData[_index].data[4]];
	}
	public MapLoadData
	GetLoadData( int _index )
	{
		return LoadData[_index];
	}
	public int
	GetLoadLength()
	{
		return LoadData.Length;
	}
}
