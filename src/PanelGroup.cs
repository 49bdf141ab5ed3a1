using System.Collections.Generic;
using UserLibrary;

/* パネルの組
 * 同じ組のパネルが全て正解の向きになると解けて、組のイベントを再生する。
 */
public class PanelGroup
{
	public int id;
	public int basePosX;
	public int basePosY;

	private bool IsClearLock;
	private string EventFile;
	private string EventName;
	private List<PanelController> PanelList = new List<PanelController>();

	/// <summary>
	/// true: a panel switches when the player stops on it; false: when the player confirms in front
	/// of it.
	/// </summary>
	internal bool IsStepSwitch { get; private set; }

	/* 組の設定（ev_map_panel/SET_PANEL_GROUP のレコードの残り）
	 * H 基準のマス X、H Y、b 解けたらパネルを動かなくするか、b 踏んで切り替えるか、
	 * S 解けた時のイベントファイル、S イベント名
	 */
	public void
	Create( int _no, int _mapID, GEvent _evt )
	{
		id = _no;
		basePosX = (short)_evt.ReadEvent();
		basePosY = (short)_evt.ReadEvent();
		IsClearLock = _evt.GetReadEventBool();
		IsStepSwitch = _evt.GetReadEventBool();
		EventFile = _evt.ReadEventString();
		EventName = _evt.ReadEventString();
	}

	internal void
	AddPanel( PanelController _panel )
	{
		PanelList.Add( _panel );
	}

	internal PanelController
	GetPanel( int _no )
	{
		return PanelList.Find( p => p != null && p.CharaNumber == _no );
	}

	/* 解けていて、もう切り替えられないかどうか
	 */
	internal bool
	IsLock()
	{
		return IsClearLock && IsClear();
	}

	/* パネルを切り替えた後：解けたらイベントを再生する
	 */
	internal void
	CheckClear()
	{
		if( IsClear() ){
			NonPlayerController.PlayEvent( EventFile, EventName );
		}
	}

	private bool
	IsClear()
	{
		return PanelList.TrueForAll( p => p == null || p.IsAnswer() );
	}
}
