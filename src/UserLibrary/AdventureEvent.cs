/*
 * Abstract event interpreter for adventure scenes, built on HpLib_Event. GameEvent folds talk and
 * selection codes into their ranges and hands them to PlayEventTalk or PlayEventSelect, passing
 * any other code to the subclass's GameOriEvent. MainProc, after the base step, either drives an
 * open selection or reads input and calls MessageProc, which paces text, auto-advance and sounds
 * for the GMessage singleton. ms_EV_TALK records which event slot started the message, and PlayAll
 * holds that slot back while the message is active.
 */
using UnityEngine;
using System;
using UserLibrary;

namespace UserLibrary
{
	public abstract class AdventureEvent<T> : HpLib_Event<T>
		where T : SingletonMonoBehaviour<T> {

		//SelectScripts
		[TooltipAttribute("会話を1回進めるのに、\n何フレーム待機させるかを設定してください。")]
		[SerializeField]
		[Range(0,180)]
		protected int talkWaitFrame;

		//! 会話を進める文字数を設定してください
		[Range(1,100)]
		[SerializeField]
		[TooltipAttribute("会話を１度に進める文字数を設定してください。")]
		protected int talkSpeed = 1;

		/// <summary>
		/// Seconds to wait between text steps when no input arrives; 0 turns the wait off.
		/// </summary>
		[SerializeField]
		protected float talkWaitTime = 0f;
		public int TalkWaitFrame{get{return this.talkWaitFrame;} set{ this.talkWaitFrame = value;}}
		public float TalkWaitTime {get{ return this.talkWaitTime;} set{ this.talkWaitTime = value;}}
		public int TalkSpeed{get{ return this.talkSpeed;} set{this.talkSpeed = value;}}

		//!自動で次の行に移動する時間
		[Range(0,120)]
		[TooltipAttribute("次の文章へ自動で移動する時間を設定してください。")]
		[SerializeField]
		protected float autoNextTime;
		/// <summary>
		/// MessageProc compares this with a count of its own calls, not with seconds; 0 disables
		/// auto-advance.
		/// </summary>
		public float AutoNextTime{get{ return this.autoNextTime;} set{this.autoNextTime = value;}}


		//SE
		[SerializeField]
		[TooltipAttribute("会話の最初にSEを鳴らすかどうかです。\n再生するSEは SeList で設定します。")]
		protected bool isPlayTalkStartSe;
		[SerializeField]
		[TooltipAttribute("会話中にSEを鳴らすかどうかです。\n再生するSEは SeList で設定します。")]
		protected bool isPlayTalkNowSe;

		/// <summary>
		/// Minimum seconds between two talking sounds.
		/// </summary>
		[SerializeField]
		float TalkNowSeWait = 0.5f;
		float TalkNowSeWaitTime;

		public bool IsPlayTalkStartSe{get{ return this.isPlayTalkStartSe;} set{ this.isPlayTalkStartSe = value;}}
		public bool IsPlayTalkNowSe{get{ return this.isPlayTalkNowSe;} set{ this.isPlayTalkNowSe = value;}}

		int TalkWaitFrameCount{get;set;}
		float TalkWaitTimeCount{get;set;}

		int AutoNextCount{get;set;}
		bool IsAutoNext{get;set;}

		/// <summary>
		/// Event slot that started the current message, set by ms_EV_TALK.
		/// </summary>
		public int MessagePlayEventer{get;set;}

		//! Select関連
		[HeaderAttribute("----- Select -----")]
		[SerializeField]
		public SelectController SelCtrl;

		public abstract bool GameOriEvent(int _nowEvent);

		protected void Awake()
		{
			base.Awake();
			// Counters are reset after the base Awake has run.
			Init();
		}

		protected void Init()
		{
			this.TalkWaitFrameCount = 0;
			this.TalkWaitTimeCount = 0f;
			this.AutoNextCount = 0;

			this.IsAutoNext = false;

			this.MessagePlayEventer = 0;

			this.TalkNowSeWaitTime = 0f;
		}

		//移型対応
		public override int PlayAll ()
		{
			return PlayAll (UserScene.eSceneKind.Init);
		}

		public int PlayAll(UserScene.eSceneKind _e)
		{
			return PlayAll (0, _e);
		}

		public override int PlayAll(int _stopFlag)
		{
			int i;
			int retValue = 0;
			bool isActiveMessage = SingletonMonoBehaviour<GMessage>.Instance.IsActive;

			// A slot is skipped only when the message is active and the slot is the one in
			// MessagePlayEventer. Example: MessagePlayEventer 3 gives mask 8, so slot 3 waits and
			// every other active slot plays. Slot numbers need to stay below 32, because C# uses
			// only the low five bits of an int shift count.
			for (i = 0; i < EventMaxNumber; i++)
			{
				_stopFlag = 0;
				if (isActiveMessage) {
					_stopFlag |= ( 1 << MessagePlayEventer );
				}

				if (this.isEventActive[i] && (_stopFlag & ( 1 << i )) == 0)
				{
					Play(i);
					retValue++;
				}
			}

			return (retValue);
		}

		//移型用
		public int PlayAll(int _stopFlag , UserScene.eSceneKind _e)
		{
			int i;
			int retValue = 0;
			bool isActiveMessage = SingletonMonoBehaviour<GMessage>.Instance.IsActive;
			SetUseEventNumber (_e);

			// The loop covers UseEventNumberMin up to but excluding UseEventNumberMax, which
			// SetUseEventNumber sets for the scene kind; the masking is the same as in the
			// overload above.
			for (i = UseEventNumberMin; i < UseEventNumberMax; i++)
			{
				_stopFlag = 0;
				if (isActiveMessage) {
					_stopFlag |= ( 1 << MessagePlayEventer );
				}

				if (this.isEventActive[i] && (_stopFlag & ( 1 << i )) == 0)
				{
					Play(i);
					retValue++;
				}
			}
			return (retValue);
		}

		public override bool MainProc ()
		{
			if (!base.MainProc ()) {
				return false;
			}

			// While a selection is open the message is not advanced: SelectProc may write
			// jumpNumber, and false is returned.
			if (SelCtrl.IsCheckProc ()) {
				if (!SelCtrl.IsCheckEvent ()) {
					SelCtrl.SelectProc (ref this.jumpNumber);
				}

				return false;
			}


			// A click, A or B pressed this frame, or the debug auto-skip each count as a request
			// to advance the message.
			bool isMessageNext = SingletonMonoBehaviour<TouchManager>.Instance.GetTouch( TouchManager.eTouchState.Clicked );

			if (!isMessageNext) {
				if (SingletonMonoBehaviour<HardKeyManager>.Instance.GetInputKey (eHardKeyKind.A, eHardKeyInput.Down) ||
					SingletonMonoBehaviour<HardKeyManager>.Instance.GetInputKey (eHardKeyKind.B, eHardKeyInput.Down)) {
					isMessageNext = true;
				}
			}

			if (SingletonMonoBehaviour<DebugController>.Instance.IsDebugMessageAutoSkip) {
				isMessageNext = true;
			}

			MessageProc (isMessageNext);

			return true;
		}

		public override bool GameEvent (int _nowEvent)
		{
			//---------------------範囲系イベント----------------------------------
			while (true) {
				//--------------------会話系-------------------------
				if (EV_TALK_RANGE_S <= _nowEvent && _nowEvent < EV_TALK_RANGE_E) {
					// The code is collapsed to its range start, and PlayEventTalk and
					// PlayEventSelect switch on PrevEventNumber for the specific code. Example:
					// 505 becomes 500, which routes to PlayEventTalk.
					_nowEvent = EV_TALK_RANGE_S;
				}
				//--------------------会話系-------------------------

				//--------------------選択肢系-------------------------
				else if (EV_SELECT_RANGE_S <= _nowEvent && _nowEvent < EV_SELECT_RANGE_E) {
					_nowEvent = EV_SELECT_RANGE_S;
				}
				//--------------------選択肢系-------------------------
				//-------------------イベント紐付け------------------------------
				switch (_nowEvent) {

				case EV_TALK_RANGE_S:
					if ( !PlayEventTalk ()) {
						continue;
					}
					break;

				case EV_SELECT_RANGE_S:
					if ( !PlayEventSelect ()) {
						continue;
					}
					break;
				default:
					// Codes outside both ranges go to the subclass, and its false result is
					// returned as is.
					if (!GameOriEvent (_nowEvent)) {
						return false;
					}
					break;
				}
				break;
			}

			return true;
		}

		public override bool ms_EV_TALK ()
		{
			// Recorded before the base call so PlayAll knows which slot to hold back while this
			// message shows.
			MessagePlayEventer = this.playingNumber;
			return base.ms_EV_TALK ();
		}

		public void MessageProc(bool _isMessageNext)
		{
			GMessage message = SingletonMonoBehaviour<GMessage> .Instance;

			if (! message.IsActive)
				return;

			int advCount = 0;

			//--------------------文字送りウエイト-----------------------
			if (this.TalkWaitTime > 0 && !_isMessageNext) {
				if (TalkWaitTimeCount < this.TalkWaitTime) {

					this.TalkWaitTimeCount += Time.deltaTime;
					return;
				} else {
					// Whole intervals beyond the wait become extra characters. Example:
					// TalkWaitTime 0.1 and a counter of 0.35 give (0.25 / 0.1) truncated to 2, so
					// TalkSpeed + 2 characters advance on this call.
					advCount = (int)((TalkWaitTimeCount - this.TalkWaitTime) / this.TalkWaitTime);
					this.TalkWaitTimeCount = 0f;
				}
			}
			//-------
			bool isTalkStart = message.IsTalkStart ();
			if (isTalkStart) {
				// A new talk restarts the auto-advance count.
				AutoNextCount = 0;
				IsAutoNext = false;
			}


			//-------自動送りタイマー-------------
			if (this.AutoNextTime > 0) {
				// With AutoNextTime 60, IsAutoNext is true on every 60th call and false on the
				// others.
				AutoNextCount++;
				if (AutoNextCount >= AutoNextTime) {
					AutoNextCount = 0;
					IsAutoNext = true;
				} else {
					IsAutoNext = false;
				}
			} else {
				IsAutoNext = false;
			}
			//-------

			//-------メッセージ送り-----------
			message.MessageProc (TalkSpeed + advCount, _isMessageNext , IsAutoNext);
			message.DrawMessage ();
			//-------

			//-------メッセージSE-------------
			bool isPlayTalkStartSe = false;
			if (IsPlayTalkStartSe) {
				if (isTalkStart) {
					SingletonMonoBehaviour< AudioManager>.Instance.PlaySe( eSeNameExtension.GetName ( SingletonMonoBehaviour<SeList>.Instance.TalkStart ) , 0f );
					isPlayTalkStartSe = true;
				}
			}
			// The talking sound is not played on the frame the start sound plays, and after that
			// at most once per TalkNowSeWait seconds.
			if (IsPlayTalkNowSe && !isPlayTalkStartSe && message.IsTalkingNow ) {

				if (Time.time < TalkNowSeWaitTime) { return;}

				SingletonMonoBehaviour< AudioManager>.Instance.PlaySe( eSeNameExtension.GetName ( SingletonMonoBehaviour<SeList>.Instance.TalkNow ), 0f );
				TalkNowSeWaitTime = Time.time + TalkNowSeWait;

			}
			//-------
		}

		public bool PlayEventTalk()
		{
			switch (this.PrevEventNumber)
			{
			case EV_TALK_POSITION://posx, posy
				// C# evaluates arguments left to right, so the ReadEvent calls run in the order
				// written.
				SingletonMonoBehaviour<GMessage>.Instance.SetPosition((byte)ReadEvent(1), (short)ReadEvent(2), (short)ReadEvent(2));
				break;
			case EV_TALK_FONT_SIZE://fsize
				SingletonMonoBehaviour<GMessage>.Instance.SetFontSize((byte)ReadEvent(1), (short)ReadEvent(2));
				break;
			case EV_TALK_LINE_LENGTH://len
				SingletonMonoBehaviour<GMessage>.Instance.SetLineLength((byte)ReadEvent(1),(short) ReadEvent(2));
				break;
			case EV_TALK_LINE_COUNT://count
				SingletonMonoBehaviour<GMessage>.Instance.SetLineCount((byte)ReadEvent(1), (short)ReadEvent(2));
				break;
			case EV_TALK_LINE_SPACE://line
				SingletonMonoBehaviour<GMessage>.Instance.SetLineSpace((byte)ReadEvent(1), GetReadEventFloatShort(3));
				break;

			case EV_TALK_ALIGNMENT://alignment
				this.exdata[0] = (byte)ReadEvent(1);
				TextAnchor anchor = TextAnchor.UpperLeft;
				// 0 or any unlisted value keeps UpperLeft; 1 to 8 run through the grid row by row.
				switch ((short)ReadEvent(2))
				{
				case 1:anchor = TextAnchor.UpperCenter;break;
				case 2:anchor = TextAnchor.UpperRight;break;
				case 3:anchor = TextAnchor.MiddleLeft;break;
				case 4:anchor = TextAnchor.MiddleCenter;break;
				case 5:anchor = TextAnchor.MiddleRight;break;
				case 6:anchor = TextAnchor.LowerLeft;break;
				case 7:anchor = TextAnchor.LowerCenter;break;
				case 8:anchor = TextAnchor.LowerRight;break;
				}
				SingletonMonoBehaviour<GMessage>.Instance.SetAlignment((byte)this.exdata[0], anchor);
				break;

			case EV_TALK_ALIGN_GEOMETORY://geo
				// The first byte is passed on as the target; the flag is true only when the second
				// byte is 1.
				SingletonMonoBehaviour<GMessage>.Instance.SetAlignGeometry((byte)ReadEvent(1), ((byte)ReadEvent(1) == 1 ? true : false));
				break;

			case EV_TALK_WIDTH_OVER_MODE://mode_w
				// A second value of 1 selects Wrap (Truncate for height in the next case);
				// anything else selects Overflow.
				SingletonMonoBehaviour<GMessage>.Instance.SetWidthOverMode((byte)ReadEvent(1), ((byte)ReadEvent(1) == 1 ? HorizontalWrapMode.Wrap : HorizontalWrapMode.Overflow));
				break;
			case EV_TALK_HEIGHT_OVER_MODE://mode_h
				SingletonMonoBehaviour<GMessage>.Instance.SetHeightOverMode((byte)ReadEvent(1), ((byte)ReadEvent(1) == 1 ? VerticalWrapMode.Truncate : VerticalWrapMode.Overflow));
				break;

			case EV_TALK_DEFAULT_COLOR://color
				// The value is used as an index into Util.colorList.
				SingletonMonoBehaviour<GMessage>.Instance.SetDefaultColor((byte)ReadEvent(1), Util.colorList[(short)ReadEvent(2)]);
				break;
			case EV_TALK_SPEED_WAIT:
				this.TalkWaitFrame = (short)ReadEvent (2);
				break;
			case EV_TALK_SPEED:
				TalkSpeed = (short)ReadEvent (2);
				break;
			case EV_TALK_AUTO_NEXT_TIME:
				this.AutoNextTime = (short)ReadEvent (2);
				break;

			case EV_TALK_SE:
				this.exdata [0] = (byte)ReadEvent (1);
				this.exdata [1] = (short)ReadEvent (2);

				// An id that isn't defined in eSeName is ignored. Slot 0 sets and enables the
				// start sound; any other slot sets the talking sound.
				if (!Util.IsEnumDefined<AUDIO.eSeName> (this.exdata [1])) {
					break;
				}

				if (this.exdata [0] == 0) {
					this.IsPlayTalkStartSe = true;
					SingletonMonoBehaviour<SeList>.Instance.TalkStart = (AUDIO.eSeName)(this.exdata [1]);
				} else {
					this.IsPlayTalkNowSe = true;
					SingletonMonoBehaviour<SeList>.Instance.TalkNow = (AUDIO.eSeName)(this.exdata [1]);
				}
				break;

			case EV_ON_MES_WIN://onメッセージウインドウ
				SingletonMonoBehaviour< GMessage>.Instance.OnMessageWindow ();
				break;
			case EV_OFF_MES_WIN://offメッセージウインドウ
				SingletonMonoBehaviour<GMessage>.Instance.OffMessageWindow ();
				break;
			case EV_CLEAR_MES_WIN:
				SingletonMonoBehaviour<GMessage>.Instance.CleanText (true);
				break;

			case EV_TALK_SHADOW_ON:
				SingletonMonoBehaviour<GMessage>.Instance.OnMessageShadow ();
				break;
			case EV_TALK_SHADOW_OFF:
				SingletonMonoBehaviour<GMessage>.Instance.OffMessageShadow ();
				break;
			case EV_TALK_SHADOW_SET:
				SingletonMonoBehaviour<GMessage>.Instance.SetMessageShadow (
					(short)ReadEvent (2),
					(short)ReadEvent (2),
					(short)ReadEvent (2),
					GetReadEventBool());
				break;

			case EV_TALK_UI_ON:
				this.OnTalkUI (((byte)ReadEvent (1) == 1 ? true : false));
				// The text is cleared after the UI is shown.
				SingletonMonoBehaviour< GMessage>.Instance.CleanText (true);
				break;
			case EV_TALK_UI_OFF:
				this.OffTalkUI ();
				break;

			case EV_MES_WIN_SHAKE:
				SingletonMonoBehaviour<UIManager>.Instance.SetUIShake<UnityEngine.UI.Image>( UserUI.eUIKind.Canvas_Talk , (short)ReadEvent(2) , GetReadEventFloatShort (1));
				break;

			case EV_MES_WIN_SHOW:
				SingletonMonoBehaviour<GMessage>.Instance.TextWindowShow ();
				break;
			case EV_MES_WIN_HIDE:
				SingletonMonoBehaviour<GMessage>.Instance.TextWindowHide ();
				break;
			case EV_MES_WIN_ALPHA:
				// Given as a percentage: 50 becomes alpha 0.5.
				SingletonMonoBehaviour<GMessage>.Instance.TextWindowSetAlpha ((short)ReadEvent (2) / 100f);
				break;
			}

			return (true);
		}

		/// <summary>
		/// Empty hook for subclasses; EV_TALK_UI_ON passes whether its byte was 1.
		/// </summary>
		public virtual void OnTalkUI(bool _isMesWin)
		{

		}

		public virtual void OffTalkUI()
		{

		}

		public bool PlayEventSelect()
		{
			while (true) {
				switch (this.PrevEventNumber) {

				case EV_SEL_SET://num, p
					// Reads the count, a second value, then count strings; exmoji and isex need at
					// least count slots. Every choice is marked true in isex.
					this.exdata [0] = (short)ReadEvent (2);
					this.exdata [1] = (short)ReadEvent (2);
					for (int i = 0; i < this.exdata[0]; i++) {
						this.exmoji [i] = ReadEventString ();
						this.isex [i] = true;
					}
					SelCtrl.SelectSet (this.exdata[0] , this.exmoji , this.isex , this.exdata[1]);
					break;

				case EV_SEL_WAIT://jump
					// SelectProc writes the chosen jump through the ref; a true result moves this
					// slot's read position back by 2.
					if (SelCtrl.SelectProc (ref this.jumpNumber)) {
						this.readPosition [this.playingNumber] -= 2;
					}
					break;

				case EV_SEL_INIT_DEFAULT:
					break;

				case EV_SEL_SET_DEFAULT:
					break;

				case EV_SEL_WAIT_TIME://time
					SelCtrl.TimeWaitOn (GetReadEventFloatShort (1));
					break;

				case EV_SEL_SET_FLAG://num, pos
					exdata [0] = (short)ReadEvent (2);
					exdata [1] = (short)ReadEvent (2);

					// For each choice the script gives a string, a flag deciding whether the
					// button is enabled, and a flag stored in isex. Buttons whose enable flag is
					// off are deactivated after SelectSet builds them.
					bool[] isEnableEvent = new bool[exdata [0]];

					for (int i = 0; i < exdata[0]; i++) {
						exmoji [i] = ReadEventString ();
						isEnableEvent [i] = CheckFlag ((short)ReadEvent (2));
						isex[i] = CheckFlag ((short)ReadEvent (2));

					}

					SelCtrl.SelectSet (exdata [0], exmoji,isex, exdata [1]);


					for (int i = 0; i < exdata[0]; i++) {
						if ( !isEnableEvent[i]) {
							SelCtrl.SetButtonActive (i, isEnableEvent[i]);
						}

					}
					break;

				case EV_SEL_SET_SAME:
					// Turns on SameOn, then rewrites the code to EV_SEL_SET and loops, so the
					// EV_SEL_SET reading path runs next.
					SelCtrl.SameOn ();
					PrevEventNumber = EV_SEL_SET;
					continue;
				}
				break;	
			}
			return (true);
		}

	}
}
