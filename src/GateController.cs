/*
 * Reads a gate record from a GEvent stream, and hides the gate at once if the saved data already
 * marks it open. On a front confirm it opens directly, refuses with a cancel sound when a needed
 * key item is not held, or hands Open to the consume UI as a callback when hero points are needed.
 * Open records the gate, may take away the key, removes the minimap icon and plays the follow-up
 * event.
 */
using System.Collections.Generic;
using UnityEngine;
using UserLibrary;
using GameDataHeader;

/* 扉クラス
 * 主人公が正面で決定すると開き（消えて通れるようになり）、開けたことを記録する。
 * 鍵のアイテムが要る扉は持っていないと開かず、★が要る扉は消費確認で「はい」を選んだ時に開く。
 */
public class GateController : NonPlayerController
{
	private int GateNo;
	/// <summary>
	/// Below 0 means no key is needed.
	/// </summary>
	private int KeyItemID = -1;
	private int HeroCost;
	private bool IsKeyLost;
	private string EventFile;
	private string EventName;

	protected override void
	Awake()
	{
		base.Awake();
		CharaKind = eCharacterKind.Object;
	}

	/* 扉の設定（ev_map_g のレコードの残り）
	 * H 鍵のアイテム番号（-1 で不要）、H ★の消費数（0 で不要）、…、H -999 で終わり、
	 * b 開けた時に鍵を無くすか、S 開けた後のイベントファイル、S イベント名
	 */
	public void
	CreateGate( int _no, GEvent _evt )
	{
		GateNo = _no;
		CharaNumber = _no;
		List<int> values = ReadValues( _evt );
		if( values.Count > 0 ){ KeyItemID = values[0]; }
		if( values.Count > 1 ){ HeroCost = values[1]; }
		// These three reads must follow ReadValues in this order, because they consume the rest of
		// the record.
		IsKeyLost = _evt.GetReadEventBool();
		EventFile = _evt.ReadEventString();
		EventName = _evt.ReadEventString();
		// Restores the opened look when the map is rebuilt.
		if( IsCheckOpenGate() ){
			SetOpened();
		}
	}

	public override bool
	IsCheckOpenGate()
	{
		return SingletonMonoBehaviour<OriginalGameData>.Instance.GetGate( GateNo );
	}

	internal override void
	OnFrontConfirm()
	{
		if( IsCheckOpenGate() ){
			return;
		}
		// Holding the key is enough here; it is removed only in Open, and only when IsKeyLost is
		// set.
		if( KeyItemID >= 0 && SingletonMonoBehaviour<OriginalGameData>.Instance.GetItem( KeyItemID ) <= 0 ){
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySe( eSeNameExtension.GetName( SeList.Instance.CanselSe ) );
			return;
		}
		if( HeroCost > 0 ){
			// Returns at once; Open runs later through the callback.
			SingletonMonoBehaviour<GEvent>.Instance.SetConsumeUI( false, ConsumeCheckUI.CONSUME_AC_KIND_GATE, HeroCost, GDH.A_HERO_POINT, Open );
			return;
		}
		Open();
	}

	private void
	Open()
	{
		OriginalGameData dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		FieldScene field = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>( UserScene.eSceneKind.Field );
		dt.SetGateOn( GateNo );
		if( KeyItemID >= 0 && IsKeyLost ){
			dt.AddItem( KeyItemID, -1 );
			// 鍵がクイックアイテムなら、アイテムボタンから消える
			field.SetItemButton();
		}
		SetOpened();
		// Needs the field scene found above; the icon is looked up by this gate's transform.
		field.MinimapCtrl.DestroyMinimapIcon( transform );
		PlayEvent( EventFile, EventName );
	}

	/* 開いた扉は見えず、ぶつからない
	 */
	private void
	SetOpened()
	{
		SetVisible( false );
		IsColl = false;
	}
}
