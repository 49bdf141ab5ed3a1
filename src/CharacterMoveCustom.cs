/*
 * Moves NowSpeed toward Speed while running and back toward zero otherwise, clamping each frame so
 * it never passes either bound.
 */
using UnityEngine;

/* 加速・減速付きの移動速度クラス
 * 移動中は Speed まで加速し、止まると 0 まで減速する。
 */
public class CharacterMoveCustom : BaseCharacterMove
{
	[SerializeField, Tooltip("加速度（ワールド座標／秒の２乗）です。")]
	private float acceleration = 6f;

	[SerializeField, Tooltip("減速度（ワールド座標／秒の２乗）です。")]
	private float deceleration = 12f;

	public override void
	RunMoveSpeed( bool _isRun )
	{
		if( _isRun ){
			NowSpeed = Mathf.Min( Speed, NowSpeed + acceleration * Time.deltaTime );
		}
		else{
			// At 12 units per second squared, a speed of 3 reaches 0 after 0.25 seconds.
			NowSpeed = Mathf.Max( 0f, NowSpeed - deceleration * Time.deltaTime );
		}
	}
}
