/*
 * Sets up the player character and limits its bump sound. Awake marks it as the Main kind, and
 * Start makes sure it has a move script, looks up the field scene and registers it with
 * CharacterManager. The bump sound plays at most once per tile: the first collision sets
 * IsCollSePlayed, and UpdateToNPCPlaySe clears it after a tile. MapCollSeOnceDisable sets the flag
 * ahead of time, so no sound plays.
 */
using UnityEngine;

/* 主人公クラス
 * パッドやキーの入力で CharacterManager に動かされる。
 * 壁に押し付けた時の角のすり抜けと、ぶつかった時の音を受け持つ。
 */
public class MainPlayerController : BaseCharacterController
{
	/// <summary>
	/// The field scene this player walks in; cleared while the player is held for another scene.
	/// </summary>
	public FieldScene Field;

	// ぶつかった音をこのマスで鳴らしたかどうか
	private bool IsCollSePlayed;

	protected override void
	Awake()
	{
		base.Awake();
		GetDirectionalAnimationClass();
		CharaKind = eCharacterKind.Main;
	}

	protected override void
	Start()
	{
		base.Start();
		if( MoveCtrl == null ){
			AttachBaseCharacterMove();
		}
		Field = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>( UserScene.eSceneKind.Field );
		CharacterManager.Instance.EntryMainPlayer( this );
	}

	/* 角のすり抜け方向が入力の向きと逆かどうか
	 * 逆向きへは曲がらない。入力が壁に真っ直ぐなら、どちらへも曲がれる。
	 */
	protected override bool
	IsInputVectorRevers( int _x, int _y )
	{
		Vector2 input = CharacterManager.Instance.MainInputVector;
		// Each axis is compared by sign. For example, with input (1,0) and a slide of (-1,0), -1*1
		// < 0, so the slide counts as reversed. With input (0,1) and a slide of (1,0), both
		// products are 0, so a slide either way is allowed.
		return _x * input.x < 0f || _y * input.y < 0f;
	}

	protected override void
	CollisionToNPCPlaySe( Vector3 _pos, Vector3 _dir )
	{
		// No sound plays while Field is null, and a second collision on the same tile is silent.
		if( IsCollSePlayed || Field == null ){
			return;
		}
		IsCollSePlayed = true;
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySe( eSeNameExtension.GetName( SeList.Instance.PlayerMapCollision ) );
	}

	/* １マス進んだので、次にぶつかった時はまた鳴らす
	 */
	protected override void
	UpdateToNPCPlaySe( Vector3 _pos, Vector3 _dir )
	{
		IsCollSePlayed = false;
	}

	/* マップの端では鳴らさない
	 */
	public override void
	MapCollSeOnceDisable()
	{
		IsCollSePlayed = true;
	}
}
