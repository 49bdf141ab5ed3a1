using System.Collections.Generic;
using UnityEngine;
using UserLibrary;
using GameDataHeader;

/* 落ちているアイテムのクラス
 * 主人公が同じマスに止まると拾い、拾ったことを記録して消える。
 */
public class FieldItemController : NonPlayerController
{
	private int FieldItemNo;
	private int ItemID = -1;
	private int ItemCount;

	protected override void
	Awake()
	{
		base.Awake();
		CharaKind = eCharacterKind.Object;
		// The item lies on the floor, so the player walks onto it.
		IsColl = false;
	}

	/* アイテムの設定（ev_map_i のレコードの残り）
	 * H アイテム番号、H 個数、…、H -999 で終わり
	 */
	public void
	CreateFieldItem( int _no, GEvent _evt )
	{
		FieldItemNo = _no;
		CharaNumber = _no;
		List<int> values = ReadValues( _evt );
		if( values.Count > 0 ){ ItemID = values[0]; }
		if( values.Count > 1 ){ ItemCount = values[1]; }
	}

	internal override void
	OnStepOn()
	{
		OriginalGameData dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		dt.SetFieldItemOn( FieldItemNo );
		GiveItem( ItemID, ItemCount );
		dt.ProcAutoSave( GDH.AT_SAVE_FIELD_ITEM, 1, (int)eDataKind.All, true );
		Destroy( gameObject );
	}
}
