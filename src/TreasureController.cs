/*
 * A map chest that reads its item, count and hero point cost in CreateTreasure and shows itself
 * open or closed from the saved opened flag. A front confirm on a closed chest opens it at once,
 * or first shows the consume dialog with Open as the callback. Open sets the flag, gives the item,
 * removes the minimap icon, autosaves and starts the follow-up event.
 */
using System.Collections.Generic;
using UnityEngine;
using UserLibrary;
using GameDataHeader;

/* 宝箱クラス
 * 主人公が正面で決定すると開き、中身のアイテムを渡して開けたことを記録する。
 * ★（ヒーローポイント）が要る宝箱は、消費確認で「はい」を選んだ時に開く。
 */
public class TreasureController : NonPlayerController
{
	private int TreasureNo;
	/// <summary>
	/// Stays -1 when the record carries no values.
	/// </summary>
	private int ItemID = -1;
	private int ItemCount;
	private int HeroCost;
	private string EventFile;
	private string EventName;

	protected override void
	Awake()
	{
		base.Awake();
		CharaKind = eCharacterKind.Object;
	}

	/* 宝箱の設定（ev_map_t のレコードの残り）
	 * H アイテム番号、H 個数、H ★の消費数（0 で不要）、…、H -999 で終わり、
	 * S 開けた後のイベントファイル、S イベント名
	 */
	public void
	CreateTreasure( int _no, GEvent _evt )
	{
		TreasureNo = _no;
		CharaNumber = _no;
		// Only the first three values are used; any that are missing leave the field defaults.
		List<int> values = ReadValues( _evt );
		if( values.Count > 0 ){ ItemID = values[0]; }
		if( values.Count > 1 ){ ItemCount = values[1]; }
		if( values.Count > 2 ){ HeroCost = values[2]; }
		EventFile = _evt.ReadEventString();
		EventName = _evt.ReadEventString();
		SetOpenSprite( IsCheckOpenTreasure() );
	}

	public override bool
	IsCheckOpenTreasure()
	{
		return SingletonMonoBehaviour<OriginalGameData>.Instance.GetTreasure( TreasureNo );
	}

	public override bool
	IsCheckTreasureHero()
	{
		return HeroCost > 0;
	}

	internal override void
	OnFrontConfirm()
	{
		if( IsCheckOpenTreasure() ){
			return;
		}
		if( HeroCost > 0 ){
			SingletonMonoBehaviour<GEvent>.Instance.SetConsumeUI( false, ConsumeCheckUI.CONSUME_AC_KIND_TREASURE, HeroCost, GDH.A_HERO_POINT, Open );
			return;
		}
		Open();
	}

	private void
	Open()
	{
		OriginalGameData dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		// The flag is set first, so any later confirm returns early in OnFrontConfirm.
		dt.SetTreasureOn( TreasureNo );
		SetOpenSprite( true );
		GiveItem( ItemID, ItemCount );
		SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>( UserScene.eSceneKind.Field ).MinimapCtrl.DestroyMinimapIcon( transform );
		dt.ProcAutoSave( GDH.AT_SAVE_TREASURE, 1, (int)eDataKind.All, true );
		PlayEvent( EventFile, EventName );
	}
}
