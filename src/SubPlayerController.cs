/*
 * A party follower that registers itself with CharacterManager on Awake and takes each step
 * direction from it. It can stay hidden until it moves away from the main character. PartyNumber
 * sets its place in the line and drops by one when a member ahead of it leaves.
 */
using UnityEngine;

/* 仲間クラス
 * 主人公が通ったマスを順に辿って後ろを付いて歩く（行き先は CharacterManager が決める）。
 * マップに入った直後は主人公と重なって隠れていて、離れた時に現れる。
 */
public class SubPlayerController : BaseCharacterController
{
	/// <summary>
	/// キャラクターデータの番号
	/// </summary>
	public int CharaDataListID { get; set; }

	/// <summary>
	/// 並び順（0 が主人公のすぐ後ろ）
	/// </summary>
	public int PartyNumber { get; set; }

	private bool IsHide;

	protected override void
	Awake()
	{
		base.Awake();
		GetDirectionalAnimationClass();
		CharaKind = eCharacterKind.Sub;
		CharacterManager.Instance.EntrySubPlayer( this );
	}

	protected override void
	Start()
	{
		base.Start();
		if( MoveCtrl == null ){
			AttachBaseCharacterMove();
		}
	}

	/* 主人公と重なっている間は隠す
	 */
	public void
	OnHide()
	{
		IsHide = true;
		SetVisible( false );
	}

	/* 隠れている時、主人公から離れたら現れる
	 */
	internal void
	UpdateHide( Vector3 _mainPos )
	{
		// Squared distance against 0.0001, so it shows again once it is more than 0.01 units from
		// the main character.
		if( IsHide && ( transform.position - _mainPos ).sqrMagnitude > 0.0001f ){
			IsHide = false;
			SetVisible( true );
		}
	}

	protected override void
	UpdateNextDirectionSubPlayer( Vector3 _pos )
	{
		NextMoveDirection = CharacterManager.Instance.GetFollowDirection( this, _pos );
	}

	public override int
	GetPartyNumber()
	{
		return PartyNumber;
	}

	/* _number より後ろの仲間を１つ前へ詰める
	 */
	public override void
	ChangePartyNumber( int _number )
	{
		// For example, when member 1 leaves, members 2 and 3 become 1 and 2, and members at or
		// before 1 keep their numbers.
		if( PartyNumber > _number ){
			PartyNumber--;
		}
	}

	public override void
	DelParty()
	{
		Destroy( gameObject );
	}
}
