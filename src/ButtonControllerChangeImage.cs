/*
 * Cycles a button's image through a sprite list, advancing one entry on each click.
 */
using UnityEngine;
using UnityEngine.UI;

//相違点
// 画像切り替え作業に特化
public class ButtonControllerChangeImage : ButtonController {
	[SerializeField]
	private Sprite[] changeSprite;
	public Sprite[] ChangeSprite{ get {return changeSprite; } set { changeSprite = value; } }

	[SerializeField]
	private int nowButtonIndex = 0;
	public int NowButtonIndex { get { return nowButtonIndex; } set { nowButtonIndex = value; } }

	protected override void DeriveClickButton(){
		NowButtonIndex++;
		// Wraps to the first sprite; with 3 sprites, index 2 goes to 0.
		if (NowButtonIndex >= ChangeSprite.Length) {
			NowButtonIndex = 0;
		}
		Util.GetSafeComponent<Image> (gameObject).sprite = ChangeSprite [NowButtonIndex];
	}
}
