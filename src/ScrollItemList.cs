using UnityEngine;

/* アイテムリスト
 * 所持しているアイテムを１行ずつ並べる（行の選択番号はアイテム番号）。
 * 行には名前 "Name" と所持数 "Count" を表示する。
 */
public class ScrollItemList : ScrollController
{
	// 戦闘中に使えるアイテムの種類（itemData[,1]）
	private const int BATTLE_ITEM_KIND = 0;

	/// <summary>
	/// In battle only the items of kind BATTLE_ITEM_KIND are listed.
	/// </summary>
	public bool IsBattle;

	/* リストに出すアイテムか：所持していて、装備品（種類 5・6）でなく、戦闘中なら戦闘で使える種類
	 */
	public bool
	IsCheckItemKind( int _id )
	{
		OriginalGameData dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		if( dt.GetItem( _id ) <= 0 ){
			return false;
		}
		int itemKind = dt.itemData[ _id, 1 ];
		if( itemKind == 5 || itemKind == 6 ){
			return false;
		}
		return !IsBattle || itemKind == BATTLE_ITEM_KIND;
	}

	/* リストの生成（_kind は使わない。呼び出し元は -1 を渡す）
	 */
	public void
	CreateList( int _kind )
	{
		RemoveList();
		OriginalGameData dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		int len = dt.GetItemArrayLength();
		for( int i = 0; i < len; i++ ){
			if( !IsCheckItemKind( i ) ){
				continue;
			}
			ButtonAnimation node = AddNode( i, eHardKeyButtonKind.Common_Item_List );
			AddText( node, "Name", dt.itemStr[ i, 0 ] );
			AddText( node, "Count", dt.GetItem( i ).ToString() );
		}
		EndCreateList();
	}
}
