using UnityEngine;

/* 奥行きの並べ替え
 * 画面の下にいる物ほど手前に描かれるよう、絵の z を y 座標から決める。AddZ だけ奥へずらせる。
 */
public class IsoSpriteController : MonoBehaviour
{
	[SerializeField, Tooltip("z を動かす絵です。空なら子の Sprite、無ければ自身です。")]
	private Transform target;

	[SerializeField, Tooltip("y 座標１あたりの z の量です。")]
	private float depthRate = 0.01f;

	/// <summary>
	/// Extra depth; a positive value puts the sprite behind the others (FieldScene uses 0.6 for
	/// things under the characters).
	/// </summary>
	public float AddZ;

	private void
	Awake()
	{
		if( target == null ){
			target = transform.Find( "Sprite" );
		}
		if( target == null ){
			target = transform;
		}
	}

	private void
	LateUpdate()
	{
		Vector3 pos = target.localPosition;
		target.localPosition = new Vector3( pos.x, pos.y, transform.position.y * depthRate + AddZ );
	}
}
