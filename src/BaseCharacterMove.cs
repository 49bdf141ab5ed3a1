using UnityEngine;

/* キャラクターの移動速度クラス
 * BaseCharacterController が毎フレーム RunMoveSpeed で現在の速度（NowSpeed）を決め、
 * その速度でマス目の中心から中心へ移動する。
 */
public class BaseCharacterMove : MonoBehaviour
{
	[SerializeField, Tooltip("移動できるかどうかの判定です。")]
	private bool isMove = true;

	[SerializeField, Tooltip("移動速度（ワールド座標／秒）です。1マスは0.24です。")]
	private float speed = 1.2f;

	public bool IsMove {
		get { return this.isMove; }
		set { this.isMove = value; }
	}

	public float Speed {
		get { return this.speed; }
		set { this.speed = value; }
	}

	/// <summary>
	/// The speed used for this frame's movement.
	/// </summary>
	public float NowSpeed { get; set; }

	/* 現在の速度の更新
	 * _isRun : 移動中かどうか
	 */
	public virtual void
	RunMoveSpeed( bool _isRun )
	{
		NowSpeed = _isRun ? Speed : 0f;
	}
}
