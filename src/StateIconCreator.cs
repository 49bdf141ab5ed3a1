/*
 * Keeps one UI icon per state kind under this object, each holding a remaining turn count, and
 * lays them out left to right in the order they were added. OverrideState (AddState only forwards
 * to it) creates or reuses the icon, sets its turn and marks it skipped. CancelSkip clears those
 * marks, so the next UpdateState counts every icon one step toward zero and removes the ones that
 * reach it. Each add or remove re-runs SetPosition, and each turn change refreshes the sprites
 * through SetView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/* 戦闘の状態アイコン
 * 状態（種類 0～16）と能力の上昇・下降（種類 19～23、ターン数が負なら下降）を、付いた順に左から並べる。
 * アイコンは BattleScene.StateIconPrefab（Image と、数字用の Image を持つ子 "Number"）から作り、
 * 絵は OriginalTexture.StIconSprite（0～16 状態、17～21 上昇、22～26 下降）、
 * 残りターン数は BattleScene.StateIconNumSprite で表示する。アイコンの名前は "State<種類>"。
 * ターン数は OriginalGameData の状態と同じく数える：付けた（上書きした）ターンは数えず、
 * CancelSkip の後の UpdateState で 1 ずつ 0 に近づけ、0 になったら消す。
 */
public class StateIconCreator : MonoBehaviour
{
	// 能力の上昇・下降の最初の種類と、その絵の位置
	private const int BUFF_KIND = 19;
	private const int BUFF_UP_SPRITE = 17;
	private const int BUFF_DOWN_SPRITE = 22;

	/* 表示中のアイコン
	 */
	private class StateIcon
	{
		public int Kind;
		/// <summary>
		/// Signed count: for buff kinds the sign picks rise or fall, and the absolute value is the
		/// number of turns left.
		/// </summary>
		public int Turn;
		public bool IsSkip;	// 付けたターンなので次の UpdateState で数えない
		public Image Icon;
		public Image Number;
	}

	private readonly List<StateIcon> IconList = new List<StateIcon>();

	/* 残りターン数（アイコンがなければ 0）
	 */
	public int
	GetStateNowTurn( int _kind )
	{
		StateIcon icon = FindIcon( _kind );
		if( icon == null ){
			return 0;
		}
		return Mathf.Abs( icon.Turn );
	}

	public void
	AddState( BattleScene _s, int _kind, int _turn )
	{
		OverrideState( _s, _kind, _turn );
	}

	/* アイコンのターン数を置き換える（なければ作る）
	 */
	public void
	OverrideState( BattleScene _s, int _kind, int _turn )
	{
		StateIcon icon = FindIcon( _kind );
		if( icon == null ){
			GameObject obj = Instantiate( _s.StateIconPrefab, transform );
			obj.name = "State" + _kind;
			icon = new StateIcon { Kind = _kind, Icon = obj.GetComponent<Image>(), Number = obj.transform.Find( "Number" ).GetComponent<Image>() };
			IconList.Add( icon );
			SetPosition();
		}
		icon.Turn = _turn;
		icon.IsSkip = true;
		SetView( _s, icon );
	}

	public void
	RemoveState( BattleScene _s, int _kind )
	{
		StateIcon icon = FindIcon( _kind );
		if( icon == null ){
			return;
		}
		Remove( icon );
	}

	/* １ターン進める：付けたターンのもの以外を 0 に近づけ、0 になったら消す
	 */
	public void
	UpdateState( BattleScene _s )
	{
		// ToArray copy, because Remove deletes from IconList inside the loop.
		foreach( StateIcon icon in IconList.ToArray() ){
			if( icon.IsSkip ){
				continue;
			}
			// Steps toward zero from either side: 3 becomes 2, and -3 becomes -2.
			icon.Turn -= ( icon.Turn > 0 ) ? 1 : -1;
			if( icon.Turn == 0 ){
				Remove( icon );
			}
			else{
				SetView( _s, icon );
			}
		}
	}

	/* 付けたターンの印を消す（次の UpdateState で数える）
	 */
	public void
	CancelSkip()
	{
		foreach( StateIcon icon in IconList ){
			icon.IsSkip = false;
		}
	}

	private StateIcon
	FindIcon( int _kind )
	{
		return IconList.Find( icon => icon.Kind == _kind );
	}

	private void
	Remove( StateIcon _icon )
	{
		IconList.Remove( _icon );
		Destroy( _icon.Icon.gameObject );
		SetPosition();
	}

	/* 絵と残りターン数の表示
	 */
	private void
	SetView( BattleScene _s, StateIcon _icon )
	{
		int sprite = _icon.Kind;
		if( _icon.Kind >= BUFF_KIND ){
			// Buff kinds map to two sprite rows by sign; for example, kind 21 with turn -2 gives
			// 22 + 21 - 19 = 24, and with turn 2 gives 17 + 2 = 19.
			sprite = ( ( _icon.Turn >= 0 ) ? BUFF_UP_SPRITE : BUFF_DOWN_SPRITE ) + _icon.Kind - BUFF_KIND;
		}
		_icon.Icon.sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.StIconSprite[ sprite ];
		Sprite[] numbers = _s.StateIconNumSprite;
		// Clamped so a count past the last number sprite shows that last sprite; with 10 sprites,
		// a count of 12 shows index 9.
		_icon.Number.sprite = numbers[ Mathf.Min( Mathf.Abs( _icon.Turn ), numbers.Length - 1 ) ];
	}

	/* 付いた順に左から並べる
	 */
	private void
	SetPosition()
	{
		for( int i = 0; i < IconList.Count; i++ ){
			RectTransform rect = (RectTransform)IconList[ i ].Icon.transform;
			// x is the icon's own width times its index, so icons of equal width sit edge to edge
			// with the first at the left.
			rect.anchoredPosition = new Vector2( rect.sizeDelta.x * i, 0f );
		}
	}
}
