/*
 * Shows a text on the world-space canvas over the field's main player, plus offset, for showTime
 * seconds, then hides it. SetText sets the text and deadline and activates the object. LateUpdate,
 * running only while the object is active, follows the player until Time.time reaches HideTime.
 */
using UnityEngine;
using UnityEngine.UI;

/* ワールド空間のキャンバス（Canvas_WorldSpace）に置く文字
 * SetText で表示し、showTime 秒の間フィールドの主人公の位置（+ offset）に付いて行き、その後隠れる。
 */
public class WorldSpaceUI : MonoBehaviour
{
	[SerializeField][Tooltip("主人公の位置からのずれ（ワールド座標）です。")]
	private Vector3 offset = new Vector3( 0f, 0.3f, 0f );
	[SerializeField][Tooltip("表示している時間（秒）です。")]
	private float showTime = 1.0f;

	private float HideTime;

	public void
	SetText( string _t )
	{
		GetComponent<Text>().text = _t;
		// Calling again restarts the full showTime.
		HideTime = Time.time + showTime;
		gameObject.SetActive( true );
		Follow();
	}

	private void
	LateUpdate()
	{
		if( Time.time >= HideTime ){
			gameObject.SetActive( false );
			return;
		}
		Follow();
	}

	/* 主人公の位置へ動かす
	 */
	private void
	Follow()
	{
		Transform target = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>( UserScene.eSceneKind.Field ).MainPlayer;
		transform.position = target.position + offset;
	}
}
