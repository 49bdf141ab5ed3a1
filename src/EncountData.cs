/*
 * Describes one rectangular encounter area in map cells, with its encounter frequency and a
 * weighted list of table IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using GameDataHeader;

/* エンカウントする場所
 * マップ上の四角い範囲（マス）と、そこで出る敵の組（エンカウントテーブルの番号）。
 */
public class EncountData : MonoBehaviour
{
	/// <summary>
	/// 範囲の左上のマスと幅・高さ（y は下向き）
	/// </summary>
	public int AreaX, AreaY, AreaW, AreaH;

	/// <summary>
	/// エンカウントの多さ（GDH.ENC_LOW / ENC_MIDDLE / ENC_HIGH）
	/// </summary>
	public int Level;

	/// <summary>
	/// 出る敵の組。同じ番号を複数入れるとその組が出やすくなる。
	/// </summary>
	public List<int> TableIDList = new List<int>();

	public bool
	IsCheckInside( int _x, int _y )
	{
		// The right and bottom edges are exclusive. With AreaX 2 and AreaW 3, x values 2 to 4 are
		// inside.
		return _x >= AreaX && _x < AreaX + AreaW && _y >= AreaY && _y < AreaY + AreaH;
	}

	/* 次のエンカウントまでの歩数
	 */
	public int
	GetStepCount()
	{
		switch( Level ){
		case GDH.ENC_LOW:
			// The integer Random.Range excludes its maximum, so adding 1 makes the upper bound
			// reachable.
			return Random.Range( GDH.ENC_LOW_MIN, GDH.ENC_LOW_MAX + 1 );
		case GDH.ENC_HIGH:
			return Random.Range( GDH.ENC_HIGH_MIN, GDH.ENC_HIGH_MAX + 1 );
		// Any level other than low or high, including an unknown value, uses the middle range.
		default:
			return Random.Range( GDH.ENC_MIDDLE_MIN, GDH.ENC_MIDDLE_MAX + 1 );
		}
	}

	/* 出る敵の組を１つ選ぶ（無ければ -1）
	 */
	public int
	PickTableID()
	{
		if( TableIDList.Count == 0 ){
			return -1;
		}
		// A number listed twice is twice as likely: with the list {4, 4, 7}, 4 is picked two times
		// in three.
		return TableIDList[Random.Range( 0, TableIDList.Count )];
	}
}
