/*
 * Lists the items that have an unequipped count above 0, match item kind _kind, and that character
 * CharaID may equip. Each row shows the item name and its unequipped count.
 */
using UnityEngine;

/* 装備リスト
 * キャラクター CharaID が装備できる、種類 _kind（5:武器 6:防具）の空いているアイテムを１行ずつ並べる
 * （行の選択番号はアイテム番号）。行には名前 "Name" と空いている数 "Count" を表示する。
 */
public class ScrollWeaponList : ScrollController
{
	public int CharaID;

	public void
	CreateList( int _kind )
	{
		RemoveList();
		OriginalGameData dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		int len = dt.GetItemArrayLength();
		for( int i = 0; i < len; i++ ){
			// 装備中のものを除いた数が 0 なら出さない
			if( dt.GetItem( i, false ) <= 0 ){
				continue;
			}
			if( dt.itemData[ i, 1 ] != _kind ){
				continue;
			}
			// 装備できるキャラクターのビット
			if( ( dt.weaponData[ dt.itemData[ i, 8 ], 7 ] & ( 1 << CharaID ) ) == 0 ){
				continue;
			}
			ButtonAnimation node = AddNode( i, eHardKeyButtonKind.Menu_Weapn_List );
			AddText( node, "Name", dt.itemStr[ i, 0 ] );
			AddText( node, "Count", dt.GetItem( i, false ).ToString() );
		}
		EndCreateList();
	}
}
