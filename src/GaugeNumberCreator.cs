/*
 * Shows an integer as a row of digit images, growing its pool of digit objects when needed and
 * hiding the extra ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/* HPゲージの数値
 * 数値を桁ごとの画像で左から並べる。桁は BattleScene.GaugeNumPrefab（Image を持つ）から作り、
 * 数字の画像は BattleScene.GetNumberSprite（通常の数字）を使う。桁の名前は "Digit0", "Digit1"...（上の桁から）。
 */
public class GaugeNumberCreator : MonoBehaviour
{
	private readonly List<Image> DigitList = new List<Image>();

	/* 数値の設定：足りない桁は作り、余った桁は隠す
	 */
	public void
	SetNumber( BattleScene _scene, int _n )
	{
		// Negative values show as 0; 125 becomes "125", three digits.
		string number = Mathf.Max( _n, 0 ).ToString();
		for( int i = DigitList.Count; i < number.Length; i++ ){
			GameObject digit = Instantiate( _scene.GaugeNumPrefab, transform );
			digit.name = "Digit" + i;
			RectTransform rect = (RectTransform)digit.transform;
			// Each digit sits one prefab width to the right of the previous one, starting at x 0.
			rect.anchoredPosition = new Vector2( rect.sizeDelta.x * i, 0f );
			DigitList.Add( digit.GetComponent<Image>() );
		}
		for( int i = 0; i < DigitList.Count; i++ ){
			bool isUse = ( i < number.Length );
			DigitList[ i ].gameObject.SetActive( isUse );
			if( isUse ){
				// Subtracting '0' turns the character into its digit, so '7' gives 7.
				DigitList[ i ].sprite = _scene.GetNumberSprite( number[ i ] - '0', 0 );
			}
		}
	}
}
