using UnityEngine;

/* ショップのリスト
 * _kind 0（購入）：店の種類 ShopKind（1 始まりの種類のビット）で売っているアイテム。
 *   アイテムの店の種類は itemData[,3]（0 は売っていない）。
 * _kind 1（売却）：装備中のものを除いて所持しているアイテム。
 * 行の選択番号はアイテム番号。行には名前 "Name" と値段 "Price" を表示する。
 */
public class ScrollShopList : ScrollController
{
	// 店の種類の列（itemData）
	private const int SHOP_KIND_DATA = 3;

	public int ShopKind;

	/// <summary>
	/// How far the list is scrolled down, as a value of 0 or less (0 = the top row at the top).
	/// </summary>
	public float AnchoredPosition
	{
		get { return -((RectTransform)transform).anchoredPosition.y; }
		set
		{
			RectTransform rect = (RectTransform)transform;
			rect.anchoredPosition = new Vector2( rect.anchoredPosition.x, -value );
		}
	}

	/// <summary>
	/// The height of one row.
	/// </summary>
	public float NodeScale { get { return nodeScale; } }

	public void
	CreateList( int _kind )
	{
		RemoveList();
		OriginalGameData dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		bool isBuy = ( _kind == 0 );
		int len = dt.GetItemArrayLength();
		for( int i = 0; i < len; i++ ){
			int price;
			if( isBuy ){
				int shop = dt.itemData[ i, SHOP_KIND_DATA ];
				if( shop <= 0 || ( ShopKind & ( 1 << ( shop - 1 ) ) ) == 0 ){
					continue;
				}
				price = dt.itemData[ i, (int)MenuScene.eItemAddData.SHOP_BUY ];
			}
			else{
				if( dt.GetItem( i, false ) <= 0 ){
					continue;
				}
				price = dt.itemData[ i, (int)MenuScene.eItemAddData.SHOP_SELL ];
			}
			ButtonAnimation node = AddNode( i, eHardKeyButtonKind.Shop_List );
			AddText( node, "Name", dt.itemStr[ i, 0 ] );
			AddText( node, "Price", price + " G" );
		}
		EndCreateList();
	}
}
