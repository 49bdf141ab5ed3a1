/*
 * Reads each panel's record, derives its current state from the saved panel flag, and registers
 * the panel in its PanelGroup. Depending on the group, stepping on the panel or confirming in
 * front of it calls Switch. Switch toggles this panel and its linked panels, plays a sound,
 * autosaves and asks the group to check for a solution. The flag records only whether the panel
 * differs from its initial state.
 */
using System.Collections.Generic;
using UnityEngine;
using UserLibrary;
using GameDataHeader;

/* パネルクラス
 * 切り替えると向き（下：オフ／上：オン）が変わり、つながったパネルも一緒に切り替わる。
 * 初めの状態から切り替わっているかどうかをパネルのフラグに記録する。
 */
public class PanelController : NonPlayerController
{
	private int FlagNo = -1;
	private bool IsInitOn;
	private bool IsAnswerOn;
	private bool IsOn;
	private List<int> LinkList = new List<int>();
	private PanelGroup Group;

	protected override void
	Awake()
	{
		base.Awake();
		CharaKind = eCharacterKind.Object;
	}

	/* パネルの設定（ev_map_panel/SET_PANEL_DATA のレコードの残り）
	 * H フラグ番号（-1 で記録しない）、H 絵の番号、H つながったパネル番号…（-1 で終わり）、
	 * b 初めはオンか、b 正解はオンか
	 */
	public void
	CreatePanel( int _no, int _x, int _y, GEvent _evt, PanelGroup _group )
	{
		CharaNumber = _no;
		Group = _group;
		FlagNo = (short)_evt.ReadEvent();
		AnimCtrl.AnimIndex = (short)_evt.ReadEvent();
		while( true ){
			int link = (short)_evt.ReadEvent();
			// The link list ends at -1. Linked panels are looked up by number at switch time, so a
			// panel that is created later is still found.
			if( link == -1 ){
				break;
			}
			LinkList.Add( link );
		}
		IsInitOn = _evt.GetReadEventBool();
		IsAnswerOn = _evt.GetReadEventBool();

		bool isSwitched = FlagNo >= 0 && SingletonMonoBehaviour<OriginalGameData>.Instance.GetPanel( FlagNo );
		// This acts as an XOR. For example, if the panel starts on and its flag is set, it is now
		// off.
		IsOn = IsInitOn != isSwitched;
		SetOpenSprite( IsOn );
		// A panel switched by stepping lies on the floor; one switched from the front stands like a
		// wall switch.
		IsColl = !Group.IsStepSwitch;
		Group.AddPanel( this );
	}

	internal bool
	IsAnswer()
	{
		return IsOn == IsAnswerOn;
	}

	internal override void
	OnStepOn()
	{
		if( Group.IsStepSwitch ){
			Switch();
		}
	}

	internal override void
	OnFrontConfirm()
	{
		if( !Group.IsStepSwitch ){
			Switch();
		}
	}

	private void
	Switch()
	{
		// A locked group ignores the switch, and none of the panels change.
		if( Group.IsLock() ){
			return;
		}
		Toggle();
		foreach( int link in LinkList ){
			PanelController panel = Group.GetPanel( link );
			if( panel != null ){
				// A link number with no panel in the group is skipped.
				panel.Toggle();
			}
		}
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySe( eSeNameExtension.GetName( SeList.Instance.ButtonDefault ) );
		SingletonMonoBehaviour<OriginalGameData>.Instance.ProcAutoSave( GDH.AT_SAVE_PANEL, 1, (int)eDataKind.All, true );
		Group.CheckClear();
	}

	private void
	Toggle()
	{
		IsOn = !IsOn;
		if( FlagNo >= 0 ){
			OriginalGameData dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
			// Returning to the initial state clears the flag, so the saved flag always means
			// "differs from initial".
			if( IsOn != IsInitOn ){
				dt.SetPanelOn( FlagNo );
			}
			else{
				dt.SetPanelOff( FlagNo );
			}
		}
		SetOpenSprite( IsOn );
	}
}
