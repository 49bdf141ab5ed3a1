/*
 * Plays a map event once its data conditions and, optionally, a rectangle condition hold, then
 * waits until that event ends plus a cooldown. CheckPlay runs one step per call: it tracks the
 * event it started, honours any other running event, handles a delayed start, and re-arms only
 * after a condition fails. The rectangle test compares the eventer's own rectangle, or its
 * character's collision rectangle, with the player, the front tile, the party or one NPC. Once
 * PlayCount reaches DeleteCount, the component or its whole object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UserLibrary;

/* マップイベントを起こす物
 * EvData の条件（四角形の接触、フラグ、ゲームデータ）が揃うとイベントを再生する。
 * 一度起こると、条件が一度外れるまで次は起こらない。
 * NPC に付けた時は、その NPC の当たり判定を自身の四角形にできる。
 */
public class FiledEventer : MonoBehaviour
{
	public EventerData EvData;

	private BaseCharacterController Chara;
	private bool IsArmed = true;			// 条件が一度外れたか
	private float PlayTime = -1f;			// 再生する時刻（-1 で予定なし）
	private bool IsPlayed;					// 自分のイベントを再生したか（再生中か調べる）
	private float NextPlayTime;				// 次に起こってよい時刻
	private float RectHoldTime = -1f;		// 四角形の条件が揃い始めた時刻
	private int PlayCount;

	private void
	Awake()
	{
		// EvData is public, but Awake replaces it with a fresh instance, so its settings have to
		// be filled in after Awake.
		EvData = new EventerData();
		Chara = GetComponent<BaseCharacterController>();
	}

	private void
	Start()
	{
		CharacterManager.Instance.EntryEventer( this );
	}

	/* 四角形の条件を使い始める
	 */
	public void
	SetRectAtion()
	{
		// Clears any partial hold time and allows the next match to fire at once.
		RectHoldTime = -1f;
		IsArmed = true;
	}

	/* 毎フレームの判定と再生
	 * _isEventNow : 他のイベントを再生中かどうか
	 */
	internal void
	CheckPlay( bool _isEventNow )
	{
		// A used-up eventer that has not been destroyed yet does nothing.
		if( IsDeleted() ){
			return;
		}
		GEvent evt = SingletonMonoBehaviour<GEvent>.Instance;
		if( IsPlayed ){
			// While GEvent still plays this eventer's event, nothing else happens; once it has
			// ended, the cooldown PlayAfterWaitTime starts from that frame.
			if( evt.IsPlayingEventer( EvData.EventFileName, EvData.PlayEventName ) ){
				return;
			}
			IsPlayed = false;
			NextPlayTime = Time.time + EvData.PlayAfterWaitTime;
		}
		if( _isEventNow && !EvData.IsMutilEventPlay ){
			return;
		}
		// A start is already scheduled, so the conditions are not checked again before it fires.
		if( PlayTime >= 0f ){
			if( Time.time >= PlayTime ){
				Play();
			}
			return;
		}
		if( Time.time < NextPlayTime ){
			return;
		}
		// Any failing condition re-arms, so the eventer fires again only after its conditions have
		// stopped and then started holding again.
		if( !IsCheckDataCondition() || ( EvData.IsRect && !IsCheckRect() ) ){
			IsArmed = true;
			return;
		}
		if( !IsArmed ){
			return;
		}
		IsArmed = false;
		// With PlayWaitTime 1.5 at time 10, the event plays at 11.5; a value of 0 or less plays in
		// this same call.
		PlayTime = Time.time + EvData.PlayWaitTime;
		if( EvData.PlayWaitTime <= 0f ){
			Play();
		}
	}

	/* フラグとゲームデータの条件
	 */
	internal bool
	IsCheckDataCondition()
	{
		GEvent evt = SingletonMonoBehaviour<GEvent>.Instance;
		if( EvData.IsFlag && !EvData.IsCheckFlag( evt ) ){
			return false;
		}
		if( EvData.IsGameData && !EvData.IsCheckGameData( evt ) ){
			return false;
		}
		return true;
	}

	/* 主人公の正面で決定して起こるイベントが、正面のマスにあるか
	 * _isCheckCondition : フラグとゲームデータの条件も見るか
	 */
	internal bool
	IsCheckFrontEvent( Rect _front, bool _isCheckCondition )
	{
		// Only rectangle eventers triggered by FrontCheck can answer here.
		if( IsDeleted() || !EvData.IsRect || EvData.RectSetting.TargetTrigger != EventerData.eEventerRect.FrontCheck ){
			return false;
		}
		if( _isCheckCondition && !IsCheckDataCondition() ){
			return false;
		}
		return CharacterManager.IsOverlap( GetSelfRect(), _front );
	}

	private void
	Play()
	{
		PlayTime = -1f;
		IsPlayed = true;
		PlayCount++;
		SingletonMonoBehaviour<GEvent>.Instance.SetEventer( EvData.EventFileName, EvData.PlayEventName, EvData.SceneKind );
		if( EvData.IsSuccessPlayetStop ){
			CharacterManager.Instance.RequestPlayerStop();
		}
		// DeleteCount is checked after counting this play, so with DeleteCount 1 the eventer is
		// removed right after its first play.
		if( IsDeleted() ){
			// On a character only this component goes; a standalone eventer object goes whole.
			if( Chara != null ){
				Destroy( this );
			}
			else{
				Destroy( gameObject );
			}
		}
	}

	private bool
	IsDeleted()
	{
		// A DeleteCount of 0 or less means the eventer is never removed.
		return EvData.DeleteCount > 0 && PlayCount >= EvData.DeleteCount;
	}

	/* 四角形の条件（TimeWait なら OptionValue 秒続いた時）
	 */
	private bool
	IsCheckRect()
	{
		EventerData.RectSettingClass setting = EvData.RectSetting;
		if( !IsCheckRectNow( setting ) ){
			RectHoldTime = -1f;
			return false;
		}
		// The hold time is stamped on the first matching call and kept while the match continues.
		if( RectHoldTime < 0f ){
			RectHoldTime = Time.time;
		}
		if( setting.OptionKind == EventerData.eRectRequirementOption.TimeWait ){
			// With OptionValue 2 and a match starting at time 5, this becomes true from time 7.
			return Time.time - RectHoldTime >= setting.OptionValue;
		}
		return true;
	}

	private bool
	IsCheckRectNow( EventerData.RectSettingClass _setting )
	{
		CharacterManager cm = CharacterManager.Instance;
		Rect self = GetSelfRect();
		switch( _setting.TargetTrigger ){
		case EventerData.eEventerRect.Player:
			return IsCheckRequirement( self, cm.GetMainRect() );
		case EventerData.eEventerRect.FrontCheck:
			// Needs the confirm action as well as the front tile touching this rectangle.
			return cm.IsActionConfirm && IsCheckRequirement( self, cm.GetFrontRect() );
		case EventerData.eEventerRect.Party:
			// NotColl asks that nobody touches; the other requirements ask for anybody.
			List<Rect> party = cm.GetPartyRects();
			if( _setting.CollisionType == EventerData.eRectRequirement.NotColl ){
				// TrueForAll on an empty party gives true and Exists gives false, so with no party
				// members only NotColl matches.
				return party.TrueForAll( target => IsCheckRequirement( self, target ) );
			}
			return party.Exists( target => IsCheckRequirement( self, target ) );
		case EventerData.eEventerRect.Char:
		case EventerData.eEventerRect.NPC:
			BaseCharacterController npc = cm.GetCharCtrlClass( eCharaMode.NPC, _setting.TargetTriggerIndex );
			// A missing or inactive NPC counts as touching nothing, so only NotColl matches it.
			if( npc == null || !npc.gameObject.activeInHierarchy ){
				return _setting.CollisionType == EventerData.eRectRequirement.NotColl;
			}
			return IsCheckRequirement( self, CharacterManager.GetCharacterRect( npc, npc.transform.position ) );
		default:
			return true;
		}
	}

	private bool
	IsCheckRequirement( Rect _self, Rect _target )
	{
		switch( EvData.RectSetting.CollisionType ){
		case EventerData.eRectRequirement.NotColl:
			return !CharacterManager.IsOverlap( _self, _target );
		case EventerData.eRectRequirement.Contain:
			return CharacterManager.IsContain( _self, _target );
		default:
			// Any other requirement means a plain overlap.
			return CharacterManager.IsOverlap( _self, _target );
		}
	}

	/* 自身の四角形（キャラクターに付いていて SelfTrigger が Char なら、その当たり判定）
	 */
	private Rect
	GetSelfRect()
	{
		// SelfTrigger Char falls back to SelfRect when there is no character on this object.
		if( EvData.RectSetting.SelfTrigger == EventerData.eEventerRect.Char && Chara != null ){
			return CharacterManager.GetCharacterRect( Chara, Chara.transform.position );
		}
		return CharacterManager.GetRect( transform.position, EvData.RectSetting.SelfRect );
	}
}
