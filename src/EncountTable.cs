/*
 * Parses encounter groups from a GEvent stream into a dictionary keyed by group number, and looks
 * groups up by that number. Create clears the table, reads past the leading count, then reads
 * records until an ID of -1. The fields are read in a fixed order, so the reads must match the
 * stream layout exactly. LoadImage preloads the battle images through OriginalTexture.
 */
using System.Collections.Generic;
using UnityEngine;
using UserLibrary;

/* エンカウントテーブル
 * 敵の組（出る敵、行動、背景、音、盗めるアイテム、戦闘イベント）の一覧。
 * 選ばれた組は OriginalGameData.SetTableData で戦闘へ渡る。
 */
public class EncountTable : MonoBehaviour
{
	/// <summary>
	/// 敵の組
	/// </summary>
	public class TableData
	{
		public int Pattrn;
		public int Element;
		public int Scale;
		public int DrawPattrn;
		public int BackGroundID;
		public int BgmID;
		public int SeID;
		public bool IsBoss;
		public string FileName;
		public string EvName;
		public int StealItemID_0, StealItemCount_0, StealItemRate_0;
		public int StealItemID_1, StealItemCount_1, StealItemRate_1;
		public List<int> EnemyID = new List<int>();
		// 敵の行動枠（5つ）：行動の種類、スキル番号（1 から）、スキルを持つ敵の番号
		public List<int> EnemyAction = new List<int>();
		public List<int> EnemySkillID = new List<int>();
		public List<int> EnemySkillUse = new List<int>();
	}

	// 敵の行動枠の数（OriginalGameData.SetTableData が読む数）
	private const int ACTION_COUNT = 5;

	private Dictionary<int, TableData> TableList = new Dictionary<int, TableData>();

	/* ENCOUNT_TABLE_DATA の読み込み
	 * H 件数、以降 H 番号（-1 で終わり）ごとに：
	 * H 行動パターン、H 属性、H 大きさ（%）、H 並べ方、H 背景、H BGM、H SE、b ボスか、
	 * S 戦闘イベントファイル、S イベント名、
	 * H 盗めるアイテム0、H 個数0、H 確率0（%）、H 盗めるアイテム1、H 個数1、H 確率1、
	 * H 敵の数 n、n × H 敵の番号、5 × (H 行動の種類、H スキル番号、H スキルを持つ敵の番号)
	 */
	public void
	Create( GEvent _evt )
	{
		TableList.Clear();
		// The leading count is read and discarded, and the loop relies on the -1 terminator to
		// stop.
		_evt.ReadEvent();
		while( true ){
			// Casting to short sign-extends 16-bit values, so a read of 65535 becomes the -1
			// terminator.
			int id = (short)_evt.ReadEvent();
			if( id == -1 ){
				break;
			}
			TableData data = new TableData();
			data.Pattrn = (short)_evt.ReadEvent();
			data.Element = (short)_evt.ReadEvent();
			data.Scale = (short)_evt.ReadEvent();
			data.DrawPattrn = (short)_evt.ReadEvent();
			data.BackGroundID = (short)_evt.ReadEvent();
			data.BgmID = (short)_evt.ReadEvent();
			data.SeID = (short)_evt.ReadEvent();
			data.IsBoss = _evt.GetReadEventBool();
			data.FileName = _evt.ReadEventString();
			data.EvName = _evt.ReadEventString();
			data.StealItemID_0 = (short)_evt.ReadEvent();
			data.StealItemCount_0 = (short)_evt.ReadEvent();
			data.StealItemRate_0 = (short)_evt.ReadEvent();
			data.StealItemID_1 = (short)_evt.ReadEvent();
			data.StealItemCount_1 = (short)_evt.ReadEvent();
			data.StealItemRate_1 = (short)_evt.ReadEvent();
			// The enemy count sets how many enemy IDs are read next. A count of 0 or less reads
			// none.
			int count = (short)_evt.ReadEvent();
			for( int i = 0; i < count; i++ ){
				data.EnemyID.Add( (short)_evt.ReadEvent() );
			}
			// Exactly five action slots follow each record whatever the enemy count, and each slot
			// is three values wide.
			for( int i = 0; i < ACTION_COUNT; i++ ){
				data.EnemyAction.Add( (short)_evt.ReadEvent() );
				data.EnemySkillID.Add( (short)_evt.ReadEvent() );
				data.EnemySkillUse.Add( (short)_evt.ReadEvent() );
			}
			// A repeated group number overwrites the earlier group.
			TableList[id] = data;
		}
	}

	/* 番号の組（無ければ null）
	 */
	public TableData
	GetTable( int _id )
	{
		TableData data;
		// An unknown number gives null, so callers must check the result.
		return TableList.TryGetValue( _id, out data ) ? data : null;
	}

	/* エンカウントのあるマップに入った時に、戦闘の絵（敵・背景・状態アイコン）を読み込んでおく
	 */
	public void
	LoadImage()
	{
		OriginalTexture.Instance.LoadResourceImageData( (int)OriginalTexture.eResourceImageState.Battle );
	}
}
