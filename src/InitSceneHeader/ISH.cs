using UnityEngine;

namespace InitSceneHeader
{
	// 初期化シーンヘッダー
	public class ISH
	{
		// ターン
		public const int TURN_START = 0;			// 開始
		/// <summary>
		/// Set once LoadData has handed the work to LoadingManager; from then on Update does
		/// nothing here.
		/// </summary>
		public const int TURN_LOAD_NOW = 1;			// ロード中
	}
};
