/*
 * Holds one-shot battle events read from an event stream and starts the first one whose timing
 * matches through GEvent.SetEventer, tagged with the battle scene kind. Init must run before
 * ListCreate for each battle, because ListCreate only appends to the list.
 */
using System.Collections.Generic;
using UnityEngine;

/* 戦闘中の突発イベント管理
 * 戦闘のイベント（コード 6007）が ListCreate でタイミングごとのイベントを並べ、
 * BattleScene が各タイミングで CheckEventer を呼ぶと、そのタイミングのイベントを１つ始める。
 * 始めたイベントはリストから外すので、１回の戦闘で１度だけ起きる。
 *
 * 6007 の並び：件数（2 バイト）、続いて件数分の
 *   タイミング（2 バイト：0 味方のコマンド入力前、1 味方のターン終わり、2 敵の行動前）、ファイル名（文字列）、イベント名（文字列）
 */
public class BattleEventerManager : SingletonMonoBehaviour<BattleEventerManager>
{
	private class Eventer
	{
		public int Timing;
		public string FileName;
		public string EventName;
	}

	private List<Eventer> EventerList = new List<Eventer>();

	/* 戦闘開始時にリストを空にする
	 */
	public void Init()
	{
		this.EventerList.Clear();
	}

	/* イベントの読み出し位置からリストを作る
	 */
	public void ListCreate( UserLibrary.GEvent _evt )
	{
		int m_count = _evt.ReadEvent( 2 );
		for( int i = 0; i < m_count; i++ ){
			Eventer m_eventer = new Eventer();
			m_eventer.Timing = _evt.ReadEvent( 2 );
			m_eventer.FileName = _evt.ReadEventString();
			m_eventer.EventName = _evt.ReadEventString();
			this.EventerList.Add( m_eventer );
		}
	}

	/* そのタイミングのイベントがあれば始めて true
	 */
	public bool CheckEventer( int _timing )
	{
		// Find returns the earliest entry read for that timing, so several entries with one timing
		// start one per call, in read order.
		Eventer m_eventer = this.EventerList.Find( e => e.Timing == _timing );
		if( m_eventer == null ){
			return false;
		}
		// The entry leaves the list before SetEventer is called, so a second call at the same
		// timing moves on to the next entry.
		this.EventerList.Remove( m_eventer );
		SingletonMonoBehaviour<UserLibrary.GEvent>.Instance.SetEventer( m_eventer.FileName, m_eventer.EventName, UserScene.eSceneKind.Battle );
		return true;
	}
}
