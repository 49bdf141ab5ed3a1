/*
 * Places a map character that can wander, join the party, or serve as a base for map objects.
 * Awake registers it with CharacterManager. UpdateRandomWalk picks a random one-step move within
 * walkRange of HomePosition every walkInterval. Joining the party stops wandering, and the next
 * direction then comes from CharacterManager.GetFollowDirection. Derived classes override the
 * check methods and the OnFrontConfirm and OnStepOn hooks, and use the PlayEvent, GiveItem,
 * SetOpenSprite and ReadValues helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using UserLibrary;

/* NPC クラス
 * マップに置かれたキャラクター。歩く NPC は生まれた場所の周りを１マスずつ歩き回る。
 * パーティーに加わると（AddParty）仲間と同じく主人公の後ろを付いて歩く。
 * 宝箱・扉などのマップ上の物もこのクラスから派生する。
 */
public class NonPlayerController : BaseCharacterController
{
	/// <summary>
	/// マップ上の物の種類（ミニマップのアイコンのループで添字にもなるので 0 から並べる）
	/// </summary>
	public enum CharacterKind
	{
		Treasure = 0,
		Gate = 1,
	}

	[SerializeField, Tooltip("歩き回る時に次の１マスを歩き出すまでの間隔（秒）です。")]
	private float walkInterval = 2f;

	[SerializeField, Tooltip("歩き回る範囲（生まれた場所からのマス数）です。")]
	private int walkRange = 2;

	private static readonly Vector3[] WALK_DIR = { Vector3.up, Vector3.down, Vector3.right, Vector3.left };

	private bool IsRandomWalk;
	private Vector3 HomePosition;
	private float NextWalkTime;
	private bool IsParty;
	private int PartyNumber = -1;

	protected override void
	Awake()
	{
		base.Awake();
		GetDirectionalAnimationClass();
		CharaKind = eCharacterKind.Non;
		CharacterManager.Instance.EntryNonPlayer( this );
	}

	protected override void
	Start()
	{
		base.Start();
		// Only NPCs created with a walk setting have a move script at this point; the others stand
		// still unless a script moves them.
		IsRandomWalk = MoveCtrl != null && MoveCtrl.IsMove;
		HomePosition = transform.position;
		// A random first delay keeps NPCs spawned together from all stepping in the same frame.
		NextWalkTime = Time.time + Random.Range( 0f, walkInterval );
	}

	public virtual bool
	IsCheckOpenTreasure()
	{
		return false;
	}

	public virtual bool
	IsCheckTreasureHero()
	{
		return false;
	}

	public virtual bool
	IsCheckOpenGate()
	{
		return false;
	}

	/* 主人公が正面で決定した時の処理
	 */
	internal virtual void
	OnFrontConfirm()
	{
	}

	/* 主人公が同じマスに止まった時の処理
	 */
	internal virtual void
	OnStepOn()
	{
	}

	/* スクリプトで動かすための移動スクリプトを付ける
	 */
	internal void
	AttachMove()
	{
		if( MoveCtrl == null ){
			AttachBaseCharacterMove();
		}
	}

	/* 歩き回る
	 * 止まっている時に間隔ごとに４方向の１つを選び、範囲内で壁でなければ１マス進む。
	 */
	internal void
	UpdateRandomWalk()
	{
		// Does nothing for non-walkers, party members, an NPC still mid-step, or before the timer
		// is due.
		if( !IsRandomWalk || IsParty || IsNowMove || Time.time < NextWalkTime ){
			return;
		}
		// The timer advances before the range and wall checks, so a rejected step simply waits for
		// the next interval.
		NextWalkTime = Time.time + walkInterval;
		Vector3 dir = WALK_DIR[Random.Range( 0, WALK_DIR.Length )];
		Vector3 next = transform.position + dir * 0.24f;
		// A step is 0.24 along dir. With walkRange 2, range is 0.49, so two steps (0.48) pass and
		// a third (0.72) fails. The 0.01 margin absorbs float error.
		float range = walkRange * 0.24f + 0.01f;
		// Each axis is checked separately, so the walk area is a square around HomePosition.
		if( Mathf.Abs( next.x - HomePosition.x ) > range || Mathf.Abs( next.y - HomePosition.y ) > range ){
			return;
		}
		if( IsCollisionMap( next ) ){
			return;
		}
		UpdateDirection( dir );
		// No next direction, so the step ends on the next tile.
		NextMoveDirection = Vector3.zero;
	}

	/* パーティーに加わっている間は主人公の後ろを付いて歩く
	 */
	public override bool
	IsNowFrontTraking()
	{
		return IsParty;
	}

	public override void
	AddParty( int _number )
	{
		AttachMove();
		IsParty = true;
		PartyNumber = _number;
	}

	public override void
	DelParty()
	{
		IsParty = false;
		PartyNumber = -1;
		// After leaving the party, the NPC wanders around the spot where it left.
		HomePosition = transform.position;
	}

	public override void
	ChangePartyNumber( int _number )
	{
		// Members behind the one that left move up by one. For example, with numbers 1, 2 and 3,
		// when 1 leaves, 2 becomes 1 and 3 becomes 2; lower or equal numbers stay.
		if( IsParty && PartyNumber > _number ){
			PartyNumber--;
		}
	}

	public override int
	GetPartyNumber()
	{
		return PartyNumber;
	}

	protected override void
	UpdateNextDirectionSubPlayer( Vector3 _pos )
	{
		NextMoveDirection = CharacterManager.Instance.GetFollowDirection( this, _pos );
	}

	/* イベントの再生（ファイル名が空か "-1" なら何もしない）
	 */
	internal static void
	PlayEvent( string _file, string _name )
	{
		// A null, empty or "-1" file means the record has no event.
		if( string.IsNullOrEmpty( _file ) || _file.Equals( "-1" ) ){
			return;
		}
		SingletonMonoBehaviour<GEvent>.Instance.SetEventer( _file, _name, UserScene.eSceneKind.Field );
	}

	/* アイテムを渡し、主人公の上に「名前 + 個数」を出す（番号が負なら何もしない）
	 */
	protected void
	GiveItem( int _id, int _count )
	{
		if( _id < 0 ){
			return;
		}
		OriginalGameData dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		dt.AddItem( _id, _count );
		// Shows the item name with the count, such as "Name + 3", through the field scene's item
		// text.
		SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>( UserScene.eSceneKind.Field ).GetItemText.SetText( dt.itemStr[_id, 0] + " + " + _count );
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySe( eSeNameExtension.GetName( SeList.Instance.GetSe ) );
	}

	/* マップ上の物の向き（下：閉じている／上：開いている）
	 */
	protected void
	SetOpenSprite( bool _isOpen )
	{
		AnimCtrl.AnimDirection = _isOpen ? CreativeSpore.RpgMapEditor.eAnimDir.Up : CreativeSpore.RpgMapEditor.eAnimDir.Down;
	}

	/* マップ上の物のレコードで -999 までの値を読む（FieldScene が他のマップのレコードを読み飛ばすのと同じ形）
	 */
	protected static List<int>
	ReadValues( GEvent _evt )
	{
		List<int> values = new List<int>();
		while( true ){
			// The value is cast to short, so it reads as signed 16-bit and the -999 end marker can
			// match.
			int value = (short)_evt.ReadEvent();
			if( value == -999 ){
				break;
			}
			values.Add( value );
		}
		return values;
	}
}
