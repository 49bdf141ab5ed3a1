using System.Collections.Generic;
using UnityEngine;

/* 戦闘の敵の動き
 * 空を飛ぶ敵（移動系統 EN_MOVE_FLY）は上下にゆっくり揺れ、影はその場に残る。床を歩く敵は動かない。
 */
public class EnemyMoveController : MonoBehaviour
{
	[SerializeField, Tooltip("揺れの幅（キャンバス座標）です。")]
	private float flyHeight = 10f;

	[SerializeField, Tooltip("揺れの１往復の時間（秒）です。")]
	private float flyTime = 2f;

	private class MoveData
	{
		public RectTransform Enemy;
		public Vector2 BasePosition;
		public float Phase;
	}

	private List<MoveData> MoveList = new List<MoveData>();

	/* 敵の追加
	 * _move : 移動系統（GDH.EN_MOVE_*）
	 */
	public void
	AddList( RectTransform _enemy, RectTransform _shadow, int _move )
	{
		if( _move != GameDataHeader.GDH.EN_MOVE_FLY ){
			return;
		}
		// Each enemy starts at its own point of the swing, so a group does not bob in step.
		MoveList.Add( new MoveData { Enemy = _enemy, BasePosition = _enemy.anchoredPosition, Phase = MoveList.Count * 0.3f } );
	}

	private void
	Update()
	{
		MoveList.RemoveAll( m => m.Enemy == null );
		foreach( MoveData m in MoveList ){
			float rate = Mathf.Sin( ( Time.time / flyTime + m.Phase ) * Mathf.PI * 2f );
			m.Enemy.anchoredPosition = m.BasePosition + new Vector2( 0f, rate * flyHeight );
		}
	}
}
