using System.Collections.Generic;

/* 経路探索クラス
 * 歩行可能マップ（添字 x + y * 幅）の上で、上下左右４方向の最短経路を幅優先探索で求める。
 * 結果はゴールを先頭、スタートを末尾に並べる（FieldScene のガイドがこの順で読む）。
 */
public class AStar
{
	/// <summary>
	/// マップ座標（y は下向きに増える）
	/// </summary>
	public struct sPoint
	{
		public int x;
		public int y;
	}

	// 上下左右
	private static readonly int[] DIR_X = { 0, 0, 1, -1 };
	private static readonly int[] DIR_Y = { -1, 1, 0, 0 };

	/* 経路作成
	 * _walk : 歩けるマスなら true
	 * _result : ゴールからスタートまでの経路（両端を含む）。失敗時は空
	 * 戻り値 : 経路があるかどうか
	 */
	public bool
	Create( bool[] _walk, int _sx, int _sy, int _gx, int _gy, int _w, int _h, List<sPoint> _result )
	{
		_result.Clear();
		if( !IsInside( _sx, _sy, _w, _h ) || !IsInside( _gx, _gy, _w, _h ) ){
			return false;
		}
		// The start is where the player stands, so only the goal has to be walkable.
		if( !_walk[_gx + _gy * _w] ){
			return false;
		}

		// prev[i] is the cell the search came from, -1 while unvisited. The search runs from the
		// goal, so following prev from the start walks toward the goal.
		int[] prev = new int[_w * _h];
		for( int i = 0; i < prev.Length; i++ ){
			prev[i] = -1;
		}
		int start = _sx + _sy * _w;
		int goal = _gx + _gy * _w;
		Queue<int> open = new Queue<int>();
		open.Enqueue( goal );
		prev[goal] = goal;

		while( open.Count > 0 && prev[start] == -1 ){
			int now = open.Dequeue();
			int x = now % _w;
			int y = now / _w;
			for( int d = 0; d < 4; d++ ){
				int nx = x + DIR_X[d];
				int ny = y + DIR_Y[d];
				if( !IsInside( nx, ny, _w, _h ) ){
					continue;
				}
				int next = nx + ny * _w;
				if( prev[next] != -1 ){
					continue;
				}
				if( next != start && !_walk[next] ){
					continue;
				}
				prev[next] = now;
				open.Enqueue( next );
			}
		}
		if( prev[start] == -1 ){
			return false;
		}

		// Walking prev from the start gives start..goal; the reverse is goal..start.
		int cell = start;
		while( true ){
			_result.Add( new sPoint { x = cell % _w, y = cell / _w } );
			if( cell == goal ){
				break;
			}
			cell = prev[cell];
		}
		_result.Reverse();
		return true;
	}

	private static bool
	IsInside( int _x, int _y, int _w, int _h )
	{
		return _x >= 0 && _y >= 0 && _x < _w && _y < _h;
	}
}
