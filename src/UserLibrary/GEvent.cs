/*
 * Game-specific event commands for a script interpreter built on AdventureEvent: GameOriEvent
 * sorts a command number into the 5000, 6000 or 7000 block and calls PlayEventChara,
 * PlayEventGameData or PlayEventDataList, each of which switches on PrevEventNumber and reads its
 * operands from the event stream with ReadEvent. Waiting commands move readPosition[playingNumber]
 * back over what they read so that the same command is reached again. The cases share the scratch
 * arrays exdata, isex, exdataf and exmoji, so a value there lasts only until the next command
 * writes it. Talk mode switches field canvases, the input-block flag and character movement, and
 * the field canvas fades through one FieldUIFade coroutine at a time, steered by the reversal and
 * cancel flags. MainProc adds a step after the base one that polls the consume-confirmation UI,
 * and the GameData helpers set, check, add, subtract, multiply, divide or clear OriginalGameData
 * values chosen by a numeric selector.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UserLibrary
{
    /// <summary>
    /// ゲーム内リアル用イベント
    /// </summary>
    public class GEvent : AdventureEvent<GEvent>
    {
        /// <summary>
        /// UIを消すスピードの基本値
        /// </summary>
        private const float FIELD_UI_FADE_SPEED = 0.3f;

        /// <summary>
        /// メインCanvasのGroup
        /// </summary>
        private CanvasGroup ___fieldUIGroup;

        /// <summary>
        /// Canvasの透明度を変更するコルーチンのポインタ
        /// </summary>
        public Coroutine FieldUIFadeCoroutine;

        /// <summary>
        /// 徐々に出現か
        /// </summary>
        private bool IsFieldFadeIn;

        /// <summary>
        /// 方向を逆にするか
        /// </summary>
        private bool IsFieldFadeReverse;

        /// <summary>
        /// UIFadeを止めるか
        /// </summary>
        public bool IsFieldUIFadeCansel;

        /// <summary>
        /// プレイヤー操作可能か
        /// </summary>
        public bool IsPlayerStopEvent { get; set; }

        /// <summary>
        /// 消費確認UI
        /// </summary>
        private ConsumeCheckUI ___consumeUI;

        /// <summary>
        /// エフェクトのインデックス配列
        /// </summary>
        private int[] EventEffectIndex = new int[30];

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GEvent()
        {
        }

        /// <summary>
        /// メインループ
        /// </summary>
        public override bool MainProc()
        {
            //　終わってないならTrue
            if(!base.MainProc())
            {
                // When the base step returns false, this returns false at once, before the
                // consume-confirmation UI is polled at all.
                return false;
            }
            //* 消費確認中
            if(this.ConsumeUI.IsEvent)
            {
                //* アイテム使用確認中
                if(this.ConsumeUI.IsProc)
                {
                    // Holds here while ConsumeUI is in its item-use confirmation. When IsEvent is
                    // set but IsProc is not, control falls through to the final return true
                    // without calling Proc in this pass.
                    return false;
                }
                // ※そのフレームでは読み込まない
            }else
            {
                //　実行
                if(ConsumeUI.Proc(this))
                {
                    // Outside a consume event, ConsumeUI.Proc runs on every pass, and a true
                    // result makes this pass return false as well.
                    return false;
                }
            }

            // Reached only when the base step returned true and ConsumeUI either returned false
            // from Proc or had IsEvent set without IsProc.
            return true;
        }

        /// <summary>
        /// 回避用のAwake
        /// </summary>
        protected void Awake()
        {
            // The base Awake runs first, so its setup is done before this class sets its own
            // state.
            base.Awake();
            // Player input starts unblocked; OnTalkUI, the result commands and commands 5028 and
            // 5029 later raise or lower this flag.
            IsPlayerStopEvent = false;
        }

        /// <summary>
        /// ゲーム内イベント用
        /// </summary>
        public override bool GameOriEvent(int _nowEvent)
        {
            // Static化できない
            while (true)
            {
                // Collapses any number in 5000–5999 to 5000 so that a single case picks the
                // handler. Example: 5012 becomes 5000 here, and PlayEventChara then runs its own
                // 5012 case.
                if (5000 <= _nowEvent && _nowEvent < 6000)
                {
                    _nowEvent = 5000;
                }
                else if (6000 <= _nowEvent && _nowEvent < 7000)
                {
                    // The same collapse for the 6000 block, which is routed to PlayEventGameData.
                    _nowEvent = 6000;
                }
                else if (7000 <= _nowEvent && _nowEvent < 8000)
                {
                    // The same collapse for the 7000 block, which is routed to PlayEventDataList.
                    _nowEvent = 7000;
                }
                // Numbers below 5000 or from 8000 upward match no case, so nothing runs and the
                // method still returns true.
                switch (_nowEvent)
                {
                    //* Chara操作
                    case 5000:
                        // The handler switches on PrevEventNumber rather than _nowEvent, because
                        // _nowEvent now holds only the block base.
                        if (!PlayEventChara())
                        {
                            // A false return would run the same handler again, since _nowEvent
                            // already holds the collapsed value. Every handler in this class ends
                            // in return true, so in practice the loop exits after one pass.
                            continue;
                        }
                        break;
                    //* GameData操作
                    case 6000:
                        if (!PlayEventGameData())
                        {
                            continue;
                        }
                        break;
                    //* List作成
                    case 7000:
                        if (!PlayEventDataList())
                        {
                            continue;
                        }
                        break;

                }
                // Leaves the while loop once a handler has returned true or when no case matched.
                break;
            }
            // Handled commands and unmatched numbers alike report true.
            return true;
        }

        /// <summary>
        /// The override passes straight through to the base talk command and returns its result
        /// unchanged.
        /// </summary>
        public override bool ms_EV_TALK()
        {
            return base.ms_EV_TALK();
        }

        /// <summary>
        /// ゲーム用
        /// テキストの更新
        /// </summary>
        public override void EntryMessage(string _title, string _mes)
        {
            // Message text goes to the GMessage singleton, not to any window held by this class.
            SingletonMonoBehaviour<GMessage>.Instance.SetMessage(_title, _mes);
        }

        /// <summary>
        /// Fieldの透明度ロジック
        /// </summary>
        /// <param name="isFadeIn">出現か消失か</param>
        public void FieldUIFadeProc(bool _isFadeIn)
        {
            // Used only as an XOR operand below; _isFadeIn ^ true is the negation of _isFadeIn.
            bool m_isFadeInTemp = true;
            // While the cancel flag is set, every fade request is dropped, including those from
            // OnTalkUI and OffTalkUI. Command 6052 clears the flag before it fades in.
            if (IsFieldUIFadeCansel)
            {
                return;
            }
            // FieldUIFadeCoroutine is set here and cleared by FieldUIFade as its last step. A
            // non-null value therefore means a fade was started and has not yet finished, which
            // keeps at most one fade coroutine running from this method.
            if (null == FieldUIFadeCoroutine)
            {
                // Starts with the base speed; FieldUIFade scales it by how far alpha still has to
                // travel.
                FieldUIFadeCoroutine = StartCoroutine(FieldUIFade(_isFadeIn, FIELD_UI_FADE_SPEED));
            }else
            {
                // True when the running fade goes the opposite way from this request. Example:
                // during a fade-out IsFieldFadeIn is false, and a fade-in request gives true ^
                // true, which is false, so the fade is flagged to reverse. A request in the same
                // direction as the running fade is ignored.
                if(IsFieldFadeIn == (_isFadeIn ^ m_isFadeInTemp))
                {
                    // The running coroutine reads this flag each frame, clears it and restarts in
                    // the other direction from the current alpha, so no second coroutine is
                    // started.
                    IsFieldFadeReverse = true;
                }
            }
        }

        /// <summary>
        /// Talk状態のUIに切り替える
        /// </summary>
        public override void OnTalkUI(bool _isMesWin)
        {
            // Switches the field into talk mode. It fades the field canvas out, hides the pad,
            // item list and select canvases, optionally shows the talk window, then blocks input
            // and stops movement.
            UIManager m_ui = SingletonMonoBehaviour<UIManager>.Instance;

            // The fade-out goes through FieldUIFadeProc, so a fade-in already under way is
            // reversed rather than doubled, and nothing happens while IsFieldUIFadeCansel is set.
            FieldUIFadeProc(false);
            m_ui.SetUIActive(UserUI.eUIKind.Canvas_Pad, false);
            m_ui.SetUIActive(UserUI.eUIKind.Canvas_List_Item, false);
            m_ui.SetUIActive(UserUI.eUIKind.Canvas_Select, false);
            // The talk canvas is only ever turned on here; when _isMesWin is false, its current
            // active state is left as it was.
            if (_isMesWin)
            {
                m_ui.SetUIActive(UserUI.eUIKind.Canvas_Talk, true);
            }

            // Raised together with the movement stop below; OffTalkUI lowers it again.
            IsPlayerStopEvent = true;
            // Halts party movement first, then zeroes the main player's move direction, so no
            // direction left over from earlier input remains.
            CharacterManager.Instance.SetCharacterMoveStopParty();
            CharacterManager.Instance.SetMainPlayerMoveDirection(Vector2.zero);
        }

        /// <summary>
        /// Talk状態のUIから戻る
        /// </summary>
        public override void OffTalkUI()
        {
            // Reverses most of OnTalkUI: the field canvas fades back in, the pad shows, the select
            // and talk canvases hide, and input is unblocked.
            UIManager m_ui = SingletonMonoBehaviour<UIManager>.Instance;

            // The fade-in also restores interactable and blocksRaycasts, but only once FieldUIFade
            // reaches full alpha.
            FieldUIFadeProc(true);
            // Canvas_List_Item, which OnTalkUI hid, is not shown again here.
            m_ui.SetUIActive(UserUI.eUIKind.Canvas_Pad, true);
            m_ui.SetUIActive(UserUI.eUIKind.Canvas_Select, false);
            m_ui.SetUIActive(UserUI.eUIKind.Canvas_Talk, false);

            // Only the input flag is lowered; characters stopped by OnTalkUI are not restarted
            // here.
            IsPlayerStopEvent = false;
        }

		/// <summary>
		/// フォーカスが完全にでているか
		/// </summary>
		/// <returns>透明度が設定値以下か</returns>
		public bool IsFIeldUIFadeOutCheck()
		{
            // The field UI counts as gone once alpha is below 0.01, and any alpha above that
            // during a fade-out returns false. Reading FieldUIGroup may perform the canvas lookup
            // on first use.
            if (0.01f > FieldUIGroup.alpha)
            {
                return true;
            }
            return false;
		}

        /// <summary>
        /// canvasのGrupから
        /// 値参照を返す
        /// </summary>
        public CanvasGroup FieldUIGroup
        {
            // On first read, the Canvas_Field CanvasGroup is fetched from UIManager and cached in
            // ___fieldUIGroup for every later read.
            get
            {
                // If the lookup returns null, the field stays null and the lookup is tried again
                // on the next read.
                if (null == ___fieldUIGroup)
                {
                    ___fieldUIGroup = SingletonMonoBehaviour<UIManager>.Instance.GetUI<CanvasGroup>(UserUI.eUIKind.Canvas_Field);
                }
                return ___fieldUIGroup;
            }
        }

        /// <summary>
        /// Fieldの透明度コルーチン
        /// </summary>
        /// <param name="isFadeIn">出現か</param>
        /// <param name="time">変更にかかる速度</param>
        private IEnumerator FieldUIFade(bool _isFadeIn, float _time)
        {
            // Another XOR operand; _isFadeIn ^= true flips the direction when the fade reverses.
            bool m_isFadeInTemp = true;
            // Set only when a fade-in is stopped by IsFieldUIFadeCansel; after the loop it forces
            // the canvas fully hidden.
            bool m_isFadeInCansel = false;

            // Each pass runs one fade. A reversal restarts the loop with the opposite direction
            // and a fresh duration, while finishing or cancelling breaks out.
            while (true)
            {
                // Publishes the current direction so that FieldUIFadeProc can tell whether a new
                // request goes the opposite way.
                IsFieldFadeIn = _isFadeIn;
                float m_startAlpha = FieldUIGroup.alpha;
                // m_correct becomes the distance alpha still has to cover: 1 minus alpha for a
                // fade-in, or alpha itself for a fade-out.
                float m_correct = 0.0f;
                if (IsFieldFadeIn)
                {
                    m_correct = 1.0f - m_startAlpha;
                }else
                {
                    m_correct = m_startAlpha;
                }
                // Shortens the duration in proportion to that distance so the fade keeps the same
                // speed. Example: with a base of 0.3 s, fading in from alpha 0.4 gives distance
                // 0.6 and a duration of 0.18 s. A distance of 0 gives a duration of 0, the frame
                // loop never runs, and no division by zero occurs.
                _time *= m_correct;
                // Measured in Time.time, which is scaled game time, so the fade follows
                // Time.timeScale.
                float m_endTime = Time.time + _time;

                // 徐々に出現
                if (IsFieldFadeIn)
                {
                    // 時間が終わったら終了
                    while (m_endTime > Time.time)
                    {
                        // Reversal is checked before cancel; both leave the frame loop with alpha
                        // wherever it was.
                        if (IsFieldFadeReverse)break;
                        // Cancel stops the fade-in on this frame and marks it, so the code after
                        // the outer loop hides the canvas.
                        if (IsFieldUIFadeCansel) { m_isFadeInCansel = true; break; };
                        // Progress is 1 minus remaining time over duration, multiplied by the
                        // distance. Example: start 0.4, distance 0.6, duration 0.18 s; with 0.09 s
                        // left, progress is 0.5 and alpha becomes 0.4 + 0.3 = 0.7.
                        FieldUIGroup.alpha = m_startAlpha + ((1.0f - (m_endTime - Time.time) / _time) * m_correct);
                        // Yields one frame between alpha steps.
                        yield return null;
                    }
                    if (IsFieldFadeReverse)
                    {
                        // Clearing the flag lets FieldUIFadeProc flag another reversal later.
                        IsFieldFadeReverse = false;
                        _isFadeIn ^= m_isFadeInTemp;
                        // Reset because _time was scaled by the previous distance; the next pass
                        // scales the base speed by the new distance. Example: reversing at alpha
                        // 0.7 into a fade-out gives distance 0.7 and a duration of 0.21 s.
                        _time = FIELD_UI_FADE_SPEED;
                        // Restarts the outer loop, which reads the current alpha as the new start
                        // value.
                        continue;
                    }
                    // Catches a cancel from the frame loop, as well as one raised after the loop's
                    // last check when it ended by time, before full alpha is set.
                    if(IsFieldUIFadeCansel) { m_isFadeInCansel = true; break; }
                    // Snaps to exactly 1, since the last frame step usually stops short of it.
                    FieldUIGroup.alpha = 1.0f;
                    // Input is restored only when a fade-in completes, so a reversed or cancelled
                    // fade-in never turns it back on.
                    FieldUIGroup.interactable = true;
                    FieldUIGroup.blocksRaycasts = true;
                    // A completed fade-in ends the coroutine.
                    break;
                }else
                {
                    // 透過オブジェクトにする
                    FieldUIGroup.interactable = false;
                    // Input is switched off at the start of a fade-out, before any alpha change,
                    // so the fading UI takes no taps or raycasts. A fade-out reversed into a
                    // fade-in gets these back only when that fade-in completes.
                    FieldUIGroup.blocksRaycasts = false;
                    // This loop checks only for reversal; IsFieldUIFadeCansel does not stop a
                    // fade-out.
                    while (m_endTime > Time.time)
                    {
                        if (IsFieldFadeReverse)break;
                        // Mirrors the fade-in formula downward. Example: from alpha 1 with a
                        // duration of 0.3 s, when 0.1 s is left, progress is about 0.67 and alpha
                        // about 0.33.
                        FieldUIGroup.alpha = m_startAlpha - ((1.0f - (m_endTime - Time.time) / _time) * m_correct);
                        yield return null;
                    }
                    if (IsFieldFadeReverse)
                    {
                        IsFieldFadeReverse = false;
                        _isFadeIn ^= m_isFadeInTemp;
                        _time = FIELD_UI_FADE_SPEED;
                        continue;
                    }
                    // Snaps to exactly 0, which makes IsFIeldUIFadeOutCheck report true.
                    FieldUIGroup.alpha = 0f;
                    break;
                }
            }
            // Only a cancelled fade-in sets this flag; the canvas is then left hidden and
            // non-interactive rather than at the alpha where it stopped.
            if (m_isFadeInCansel)
            {
                FieldUIGroup.alpha = 0f;
                FieldUIGroup.interactable = false;
                FieldUIGroup.blocksRaycasts = false;
            }
            // Cleared last, after every break out of the loop, so FieldUIFadeProc can start a new
            // fade. A reversal never gets here because it continues inside the same coroutine.
            FieldUIFadeCoroutine = null;
        }

        /// <summary>
        /// Character操作
        /// </summary>
        /// <returns></returns>
        public bool PlayEventChara()
        {
            // Each case pulls its own operands from the stream with ReadEvent; a number in this
            // block that has no case reads nothing.
            int _nowEvent = PrevEventNumber;
            // Static化できない
            switch (_nowEvent)
            {
                //* Move
                case 5000:
                    // C# evaluates arguments left to right, so the halfwords are consumed in
                    // parameter order. Here -1 fills the last argument, where command 5001 reads a
                    // fifth halfword instead.
                    CharacterManager.Instance.SetCharacterMove(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        -1
                        );
                    break;

                //* Move for
                case 5001:
                    // Same call as 5000, but the fifth argument is read from the stream.
                    CharacterManager.Instance.SetCharacterMove(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD)
                        );
                    break;

                //* MovePos
                case 5002:
                    // Position-based counterpart of 5000, again with -1 in the last argument.
                    CharacterManager.Instance.SetCharacterMovePos(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        -1
                        );
                    break;

                //* MovePos for
                case 5003:
                    // Reads a fifth halfword, as 5001 does.
                    CharacterManager.Instance.SetCharacterMovePos(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD)
                        );
                    break;

                //* Position
                case 5004:
                    // When SetCharacterPosition returns false, the command is retried by the
                    // rewind below.
                    if (
                        !CharacterManager.Instance.SetCharacterPosition(
                            (short)ReadEvent(ReadType.HALFWORD),
                            (short)ReadEvent(ReadType.HALFWORD),
                            (short)ReadEvent(ReadType.HALFWORD),
                            (short)ReadEvent(ReadType.HALFWORD)
                            )
                        )
                    {
                        // Rewinds 10 bytes: the four halfword operands (8 bytes) plus 2 more, the
                        // same extra 2 that every retrying command in this class adds to its
                        // operand bytes. A count that does not match what was read would shift
                        // every later read.
                        readPosition[playingNumber] -= 10;
                    }
                    break;

                //* ChangeDir
                case 5005:
                    // Three halfwords, consumed in parameter order.
                    CharacterManager.Instance.ChangeDir(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD)
                        );
                    break;

                // * Change 主人公の方向を対象のキャラに向ける
                case 5006:
                    CharacterManager.Instance.ChangeDirWayMainPlayer(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD)
                        );
                    break;

                //* Active
                case 5007:
                    // A failed SetActive is retried by the rewind below.
                    if(
                        !CharacterManager.Instance.SetActive(
                            (short)ReadEvent(ReadType.HALFWORD),
                            (short)ReadEvent(ReadType.HALFWORD),
                            GetReadEventBool()
                            )
                        )
                    {
                        // Rewinds 7 bytes: two halfwords (4), the flag, and the extra 2. The count
                        // takes GetReadEventBool as one byte, the same size 5008 counts per entry.
                        readPosition[playingNumber] -= 7;
                    }
                    break;

                //* Actives for
                case 5008:
                    // The operand count comes first. exdata[2+2i] and exdata[3+2i] keep each
                    // entry's two halfwords, and isex[i] keeps its flag, so the undo below can
                    // replay earlier entries.
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    // exdata[1] tracks bytes consumed: 4 for the count halfword plus the extra 2,
                    // then 5 per entry for two halfwords and a one-byte flag.
                    exdata[1] = 4;
                    for (int i = 0; i < exdata[0]; i++)
                    {
                        exdata[2 + (i << 1)] = (short)ReadEvent(ReadType.HALFWORD);
                        exdata[3 + (i << 1)] = (short)ReadEvent(ReadType.HALFWORD);
                        isex[i] = GetReadEventBool();
                        // Example: with three entries and a failure on the second (i = 1),
                        // exdata[1] is 4 + 5 + 5 = 14 when the rewind happens.
                        exdata[1] += 5;
                        if(!CharacterManager.Instance.SetActive(
                            exdata[2 + (i << 1)],
                            exdata[3 + (i << 1)],
                            isex[i]
                            ))
                        {
                            // Rewinds only what has been read so far, the count and entries 0
                            // through i, since later entries were never read.
                            readPosition[playingNumber] -= exdata[1];
                            // Earlier entries of this command that turned a character on are
                            // switched off again, so the retry starts from the same state; entries
                            // that turned one off are not restored.
                            for (int _i = 0; _i < i; _i++)
                            {
                                if (isex[_i])
                                {
                                    CharacterManager.Instance.SetActive(
                                        exdata[2 + (_i << 1)],
                                        exdata[3 + (_i << 1)],
                                        false
                                        );
                                }
                            }
                            // Leaves only the for loop; the break after it ends the case.
                            break;
                        }
                    }
                    break;

                //* Active delay frame
                case 5009:
                    // Operands: two halfwords, a flag, then the delay in frames.
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    isex[0] = GetReadEventBool();
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    // The callback uses copies of the values taken now, so later commands that
                    // write the shared arrays do not change them.
                    var m_delayFrameMode = exdata[0];
                    var m_delayFrameNo = exdata[1];
                    var m_delayFrameActive = isex[0];
                    // The delay runs as a coroutine on this component, so SetActive is called
                    // after exdata[2] frames while the script carries on.
                    StartCoroutine(Util.DelayMethodFrame(exdata[2],
                        () =>
                        {
                            // The result of this SetActive is not checked, unlike in 5007, so a
                            // failure is not retried.
                            CharacterManager.Instance.SetActive(
                                m_delayFrameMode,
                                m_delayFrameNo,
                                m_delayFrameActive
                                );
                        }));
                    break;

                //* Active delay wait
                case 5010:
                    // Same layout as 5009, except the delay comes from GetReadEventFloatShort(1)
                    // and is handed to DelayMethodTime.
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    isex[0] = GetReadEventBool();
                    exdataf[0] = GetReadEventFloatShort(1);
                    // Copied into locals for the same reason as in 5009.
                    var m_delayTimeMode = exdata[0];
                    var m_delayTimeNo = exdata[1];
                    var m_delayTimeActive = isex[0];
                    StartCoroutine(Util.DelayMethodTime(exdataf[0],
                        () =>
                        {
                            CharacterManager.Instance.SetActive(
                                m_delayTimeMode,
                                m_delayTimeNo,
                                m_delayTimeActive
                                );
                        }, true));
                    break;

                //* MoveWait
                case 5011:
                    // Two halfwords select the character, and the third argument is a float from
                    // GetReadEventFloatShort(2).
                    CharacterManager.Instance.SetCharacterMoveSpeed(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        GetReadEventFloatShort(2)
                        );
                    break;

                //* MoveStopWait
                case 5012:
                    // Holds the script while the selected character is still moving.
                    if(
                        CharacterManager.Instance.IsCharacterMoving(
                            (short)ReadEvent(ReadType.HALFWORD),
                            (short)ReadEvent(ReadType.HALFWORD)
                            )
                        )
                    {
                        // Rewinds 6 bytes, two halfwords plus the extra 2, so the check repeats
                        // until IsCharacterMoving returns false.
                        readPosition[playingNumber] -= 6;
                    }
                    break;

                // パーティコール完了まで
                case 5013:
                    // The empty true branch lets the script move on once the call completes;
                    // otherwise the command retries.
                    if (CharacterManager.Instance.IsPartyCall(true))
                    {
                        
                    }else
                    {
                        // There are no operands, so only the extra 2 bytes are rewound.
                        readPosition[playingNumber] -= 2;
                    }
                    break;

                // パーティコール完了まで 主人公も対象
                case 5039:
                    // Same wait as 5013, but IsPartyCall gets false.
                    if(CharacterManager.Instance.IsPartyCall(false))
                    {

                    }else
                    {
                        readPosition[playingNumber] -= 2;
                    }
                    break;

                // Character停止解除
                case 5014:
                    // Two halfwords, with no retry.
                    CharacterManager.Instance.SetCharacterMoveStop(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD));
                    break;

                //* 何もしない
                case 5040:
                    // Reads no operands and changes nothing.
                    break;

                //* エンカウント
                case 5015:
                    // One halfword goes to OnEncount.
                    CharacterManager.Instance.OnEncount((short)ReadEvent(ReadType.HALFWORD));
                    break;

                //* CharacterのAnimationの変更
                case 5016:
                    // Three halfwords; 5017 reads the same three and then a string.
                    CharacterManager.Instance.ChangeCharacterAnimation(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD));
                    break;

                //* CharacterのAnimationの変更(文字列指定)
                case 5017:
                    CharacterManager.Instance.ChangeCharacterAnimation(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        ReadEventString());
                    break;

                //* Charaの大きさ変更
                case 5018:
                    // Two halfwords pick the character, and both scale values are read with
                    // GetReadEventFloatShort(2).
                    CharacterManager.Instance.SetCharacterScale(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        GetReadEventFloatShort(2),
                        GetReadEventFloatShort(2));
                    break;

                //* Charaの拡大率の初期化
                case 5019:
                    // Resets the scale to 1 on both axes without reading any float operand.
                    CharacterManager.Instance.SetCharacterScale(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        1.0f, 1.0f);
                    break;

                //* Charaの角度変更
                case 5020:
                    // The angle is read with GetReadEventFloatShort(1), while 5021 writes 0
                    // without reading one.
                    CharacterManager.Instance.SetCharacterRotate(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        GetReadEventFloatShort(1));
                    break;

                //* Charaの角度初期化(0.0f)
                case 5021:
                    CharacterManager.Instance.SetCharacterRotate(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        0.0f);
                    break;

                // Partyメンバーに追加
                case 5022:
                    CharacterManager.Instance.AddNpcParty(
                        (short)ReadEvent(ReadType.HALFWORD));
                    break;

                // Partyのメンバーから削除
                case 5023:
                    CharacterManager.Instance.DelNpcParty(
                        (short)ReadEvent(ReadType.HALFWORD));
                    break;

                // Partyのメンバーの順序変更
                case 5024:
                    // Three halfwords, in reading order.
                    CharacterManager.Instance.ChangePartyNumber(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD));
                    break;

                // 相対座標指定
                case 5025:
                    // 5025 hands its two floats to SetCharacterSpritePos, and 5026 uses the same
                    // layout with AddCharacterSpritePos.
                    CharacterManager.Instance.SetCharacterSpritePos(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        GetReadEventFloatShort(2),
                        GetReadEventFloatShort(2));
                    break;

                // 座標加算
                case 5026:
                    CharacterManager.Instance.AddCharacterSpritePos(
                        (short)ReadEvent(ReadType.HALFWORD),
                        (short)ReadEvent(ReadType.HALFWORD),
                        GetReadEventFloatShort(2),
                        GetReadEventFloatShort(2));
                    break;

                // プレイヤーの入力で移動をできないようにする
                case 5028:
                    // Sets the same flag OnTalkUI raises, without touching UI or character
                    // movement.
                    this.IsPlayerStopEvent = true;
                    break;

                // 動けるのでして
                case 5029:
                    this.IsPlayerStopEvent = false;
                    break;

                //* 入力初期化
                case 5030:
                    // The Field scene is looked up through SceneManager on every use; 5031 passes
                    // false instead.
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetPadZero(true);
                    break;

                //* 入力初期化の解除
                case 5031:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetPadZero(false);
                    break;

                case 5032:
                    // Only this variant reads an operand, a flag; 5033 passes false for both
                    // arguments and reads nothing.
                    CharacterManager.Instance.AllSubPlayerActive(true, GetReadEventBool());
                    break;

                case 5033:
                    CharacterManager.Instance.AllSubPlayerActive(false, false);
                    break;

                // Character当たり判定付与
                case 5034:
                    // Two halfwords, then the fixed collision value true; 5035 passes false.
                    CharacterManager.Instance.SetCharacterCollision((short)ReadEvent(ReadType.HALFWORD), (short)ReadEvent(ReadType.HALFWORD), true);
                    break;

                // Character当たり判定削除
                case 5035:
                    CharacterManager.Instance.SetCharacterCollision((short)ReadEvent(ReadType.HALFWORD), (short)ReadEvent(ReadType.HALFWORD), false);
                    break;

                // 対象との差を埋める
                case 5036:
                    // Four halfwords, consumed in parameter order.
                    CharacterManager.Instance.SetCharaPosToChara(
                (short)ReadEvent(ReadType.HALFWORD),
                (short)ReadEvent(ReadType.HALFWORD),
                (short)ReadEvent(ReadType.HALFWORD),
                (short)ReadEvent(ReadType.HALFWORD));
                    break;

                // パーティ全員の方向を固定する
                case 5037:
                    // One halfword goes with the hold; 5038 passes -1 and reads nothing.
                    CharacterManager.Instance.SetPartyDirHold(true, (short)ReadEvent(ReadType.HALFWORD));
                    break;

                // パーティ全員の方向の固定の解除
                case 5038:
                    CharacterManager.Instance.SetPartyDirHold(false, -1);
                    break;

            }
        // Every path ends here with true, so GameOriEvent never loops back.
        return true;
        }

        /// <summary>
        /// GameData値操作
        /// </summary>
        /// <returns></returns>
        public bool PlayEventGameData()
        {
            // Covers game data arithmetic, battle talk setup, shops, event effects, the result
            // screen and system toggles. A number in this block that has no case reads no
            // operands.
            int _nowEvent = PrevEventNumber;
            // Static化できない
            switch (_nowEvent)
            {
                //* GameDataの値設定
                case 6000:
                    // All six halfwords are read in every case, so the stream stays aligned
                    // whichever one ends up used.
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[3] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[4] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[5] = (short)ReadEvent(ReadType.HALFWORD);
                    // When the fourth operand is 3, the sixth halfword replaces the fifth as the
                    // value. Example: operands 0, 29, 0, 3, 100, 500 pass 500 to GameDataSet,
                    // while with type 1 they would pass 100.
                    if(3 == exdata[3])
                    {
                        exdata[4] = exdata[5];
                    }
                    GameDataSet(exdata[0], exdata[1], exdata[2], exdata[3], exdata[4]);
                    break;

                //* GameDataの値判定
                case 6001:
                    // The jump target is a single byte, read before the six halfwords.
                    exdata[7] = (byte)ReadEvent(ReadType.BYTE);
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[3] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[4] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[5] = (short)ReadEvent(ReadType.HALFWORD);
                    if (3 == exdata[3])
                    {
                        exdata[4] = exdata[5];
                    }
                    // The seventh halfword is the comparison value, passed to GameDataCheck as _c.
                    exdata[6] = (short)ReadEvent(ReadType.HALFWORD);
                    if (GameDataCheck(exdata[0], exdata[1], exdata[2], exdata[3], exdata[4], exdata[6]))
                    {
                        // The jump happens only when the check passes; otherwise no jump is made.
                        ms_EV_JUMP((int)exdata[7], 0);
                    }
                    break;

                //* GameDataの加算
                case 6002:
                    // Four halfwords: the first three select the data and the fourth is the
                    // amount.
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[3] = (short)ReadEvent(ReadType.HALFWORD);
                    GameDataAdd(exdata[0], exdata[1], exdata[2], exdata[3]);
                    break;

                //* GameDataの減算
                case 6003:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[3] = (short)ReadEvent(ReadType.HALFWORD);
                    GameDataSub(exdata[0], exdata[1], exdata[2], exdata[3]);
                    break;

                //* GameDataの乗算
                case 6004:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    // The factor is a float read with GetReadEventFloatShort(2); 6005 uses the
                    // same layout for division.
                    exdataf[0] = GetReadEventFloatShort(2);
                    GameDataMul(exdata[0], exdata[1], exdata[2], exdataf[0]);
                    break;

                //* GameDataの除算
                case 6005:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    exdataf[0] = GetReadEventFloatShort(2);
                    GameDataDiv(exdata[0], exdata[1], exdata[2], exdataf[0]);
                    break;

                //* GameDataの削除
                case 6006:
                    // Only three halfwords, since clearing needs no value.
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    GameDataDel(exdata[0], exdata[1], exdata[2]);
                    break;

                //* Battle時のドロップ演出初期化
                case 6007:
                    // No operands; this event object itself is handed to ListCreate.
                    SingletonMonoBehaviour<BattleEventerManager>.Instance.ListCreate(this);
                    break;

                // 吹き出し位置変更
                case 6010:
                    // The flag gates the operands: when it is false, the three halfwords are not
                    // read.
                    if (GetReadEventBool())
                    {
                        exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                        exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                        exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                        // Keeps 0 as 0 and 1 as 1 and leaves any other value as read, so the first
                        // operand reaches BattleEventDataSetSkill unchanged.
                        switch (exdata[0])
                        {
                            // 味方
                            case 0:
                                exdata[0] = 0;
                                break;
                            // 敵側
                            case 1:
                                exdata[0] = 1;
                                break;
                        }
                        SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle).BattleEventDataSetSkill(exdata[0], exdata[1], exdata[2]);
                    }
                    break;

                // Battleイベント時の吹き出し 味方側
                case 6023:
                    // When the flag is false, no entries follow and nothing more is read.
                    if (GetReadEventBool())
                    {
                        BattleScene m_battleScene = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle);
                        // Reads entries until a halfword of -1; each entry is a kind, a halfword
                        // and a string. Example: 2, 5, "text", -1 makes one call with (-1, 5,
                        // "text") and then stops.
                        while (true)
                        {
                            exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                            // The -1 terminator is tested before the mapping, so it never reaches
                            // the switch.
                            if (-1 == exdata[0])
                            {
                                break;
                            }
                            switch (exdata[0])
                            {
                                // 正面
                                case 0:
                                    exdata[0] = 0;
                                    break;
                                // ランダム
                                case 1:
                                    exdata[0] = 1;
                                    break;
                                // パーティ全員
                                case 2:
                                    // Kind 2 becomes -1 for the callee, while 0 and 1 pass through
                                    // and any other value stays as read.
                                    exdata[0] = -1;
                                    break;
                            }
                            exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                            exmoji[0] = ReadEventString();
                            m_battleScene.BattleEventDataSetATTalk(exdata[0], exdata[1], exmoji[0]);
                        }
                    }
                    break;

                // Battleイベント時の吹き出し 敵側
                case 6024:
                    if (GetReadEventBool())
                    {
                        // Same entry format as 6023, sent to BattleEventDataSetDFTalk instead.
                        BattleScene m_battleScene = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle);
                        while (true)
                        {
                            exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                            if (-1 == exdata[0])
                            {
                                break;
                            }
                            switch (exdata[0])
                            {
                                // 正面
                                case 0:
                                    exdata[0] = 0;
                                    break;
                                // ランダム
                                case 1:
                                    exdata[0] = 1;
                                    break;
                                // パーティ全員
                                case 2:
                                    exdata[0] = -1;
                                    break;
                            }
                            exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                            exmoji[0] = ReadEventString();
                            m_battleScene.BattleEventDataSetDFTalk(exdata[0], exdata[1], exmoji[0]);
                        }
                    }
                    break;

                // Battleの会話(攻撃)
                case 6011:
                    // Passes 0 and this event to SetTalkData; 6012 passes 1.
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle).SetTalkData(0, this);
                    break;

                // Battleの会話(被弾)
                case 6012:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle).SetTalkData(1, this);
                    break;

                // シーン遷移
                case 6013:
                    // Four halfwords go to SetMapChange in reading order.
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[3] = (short)ReadEvent(ReadType.HALFWORD);
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetMapChange(
                        exdata[0], exdata[1], exdata[2], exdata[3]);
                    break;

                // 主人公の加入
                case 6015:
                    // One halfword; 6016 uses the same layout with DelParty.
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    SingletonMonoBehaviour<OriginalGameData>.Instance.AddParty(exdata[0]);
                    break;

                // 主人公の脱退
                case 6016:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    SingletonMonoBehaviour<OriginalGameData>.Instance.DelParty(exdata[0]);
                    break;

                // 宿屋
                case 6017:
                    // 6017, 6018 and 6019 read nothing and do nothing.
                    break;

                // ヒーローポイントカウンセリング
                case 6018:
                    break;

                // オリジナルセーブ
                case 6019:
                    break;

                // 商品マスタIDセット
                case 6020:
                    // exdata[0] holds the count n and exdata[1..n] hold the ids. The whole array
                    // goes to SetShopKind, so slots after n keep whatever earlier commands wrote.
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    for (int i = 0; i < exdata[0]; i++)
                    {
                        exdata[1 + i] = (short)ReadEvent(ReadType.HALFWORD);
                    }
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetShopKind(exdata);
                    break;

                // 商品マスタIDセット
                case 6021:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    for (int i = 0; i < exdata[0]; i++)
                    {
                        exdata[1 + i] = (short)ReadEvent(ReadType.HALFWORD);
                    }
                    // Sets the list, then opens the shop with mode 0; 6022 opens mode 1 without
                    // touching the list.
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetShopKind(exdata);
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).OnShop(0);
                    break;

                // 売却
                case 6022:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).OnShop(1);
                    break;

                // チャップターの名前変更（カットイン時）
                case 6025:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).ChapterUpdate(true);
                    break;

                // チャップターの名前大戻りで読み込み
                case 6044:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).ChapterUpdate(false);
                    break;

                // 消費確認UI
                case 6026:
                    // Two halfwords plus the fixed value-kind 31; both callbacks stay null.
                    SetConsumeUI(true, (short)ReadEvent(ReadType.HALFWORD), (short)ReadEvent(ReadType.HALFWORD), 31);
                    break;

                // 消費確認UI
                case 6027:
                    // Steps the consume UI once, and its return value is not used here.
                    ConsumeUI.Proc(this);
                    break;

                // イベントエフェクト登録
                case 6014:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    isex[0] = GetReadEventBool();
                    isex[1] = GetReadEventBool();
                    // The effect is placed from two grid operands, at x*0.24+0.12 and
                    // -(y*0.24+0.12). Example: 2 and 3 give (0.60, -0.84). The two flags go to the
                    // third and last parameters, and the returned index lands in exdata[3].
                    exdata[3] = SingletonMonoBehaviour<EffectManager>.Instance.CreateEffectDataList(exdata[0], new Vector2((exdata[1] * 0.24f) + 0.12f, ((exdata[2] * 0.24f) + 0.12f) * -1), isex[0], 0, 0, 1, false, isex[1]);
                    // イベント時の必須処理
                    SingletonMonoBehaviour<EffectManager>.Instance.PlayWaitingAnimetionIndex(exdata[3], 1);
                    break;

                // イベントエフェクトインデックス管理
                case 6028:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    isex[0] = GetReadEventBool();
                    isex[1] = GetReadEventBool();
                    // The fifth halfword picks the EventEffectIndex slot, and exdata[3] is
                    // skipped. The slot must lie in 0–29, or the array write throws
                    // IndexOutOfRangeException.
                    exdata[4] = (short)ReadEvent(ReadType.HALFWORD);
                    // Unlike 6014, the effect is only created and its index stored; commands 6034,
                    // 6029, 6030, 6051, 6042 and 6043 later address it by slot.
                    EventEffectIndex[exdata[4]] = SingletonMonoBehaviour<EffectManager>.Instance.CreateEffectDataList(exdata[0], new Vector2((exdata[1] * 0.24f) + 0.12f, ((exdata[2] * 0.24f) + 0.12f) * -1), isex[0], 0, 0, 1, false, isex[1]);
                    break;

                // イベントエフェクトインデックス管理
                case 6035:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[1] = (short)ReadEvent(ReadType.HALFWORD);
                    exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                    isex[0] = GetReadEventBool();
                    isex[1] = GetReadEventBool();
                    exdata[4] = (short)ReadEvent(ReadType.HALFWORD);
                    // Same as 6028, but the effect is placed at the position of the character
                    // named by the second and third halfwords instead of by the grid formula.
                    EventEffectIndex[exdata[4]] = SingletonMonoBehaviour<EffectManager>.Instance.CreateEffectDataList(exdata[0],
                        CharacterManager.Instance.GetCharacterPosition(exdata[1], exdata[2]), isex[0], 0, 0, 1, false, isex[1]);
                    break;

                // イベントエフェクト終了に使うIndex変更
                case 6034:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    // Plays the effect whose index is stored in that slot.
                    SingletonMonoBehaviour<EffectManager>.Instance.PlayWaitingAnimetionIndex(EventEffectIndex[exdata[0]], 1);
                    break;

                //破棄スケジュール
                case 6029:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    // Schedules the slot's effect for destruction; the slot itself is not cleared
                    // and still holds the old index.
                    SingletonMonoBehaviour<EffectManager>.Instance.RequestDestoryIndex(EventEffectIndex[exdata[0]], 1);
                    break;

                // 待機
                case 6030:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    // Holds the script while the slot's effect reports IsEventWait.
                    if (SingletonMonoBehaviour<EffectManager>.Instance.GetViewList(EventEffectIndex[exdata[0]]).IsEventWait)
                    {
                        // Rewinds 4 bytes: one halfword plus the extra 2.
                        readPosition[playingNumber] -= 4;
                    }
                    break;

                // 管理No1のPositionをカメラ中央に
                case 6051:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    // Moves the slot's effect to the world point at the centre of the main
                    // camera's viewport.
                    SingletonMonoBehaviour<EffectManager>.Instance.SetPositionIndex(EventEffectIndex[exdata[0]], 1, Camera.main.ViewportToWorldPoint(new Vector2(0.5f, 0.5f)));
                    break;

                // リザルト
                case 6031:
                    {
                        // The two WORD reads are stored without a short cast; the count after them
                        // is a halfword.
                        exdata[0] = ReadEvent(ReadType.WORD);
                        exdata[1] = ReadEvent(ReadType.WORD);
                        exdata[2] = (short)ReadEvent(ReadType.HALFWORD);
                        // The arrays are sized by the count, so a count of 0 gives empty arrays
                        // and no pair reads.
                        int[] m_item = new int[exdata[2]];
                        int[] m_itemnum = new int[exdata[2]];
                        for (int i = 0; i < exdata[2]; i++)
                        {
                            m_item[i] = (short)ReadEvent(ReadType.HALFWORD);
                            m_itemnum[i] = (short)ReadEvent(ReadType.HALFWORD);
                        }
                        // Both strings are reset before GetResultItemEvent fills them through ref.
                        exmoji[0] = string.Empty;
                        exmoji[1] = string.Empty;
                        SingletonMonoBehaviour<OriginalGameData>.Instance.GetResultItemEvent(exdata[2], m_item, m_itemnum, ref exmoji[0], ref exmoji[1]);
                        // The result UI is set up with the two WORD values and the two filled
                        // strings.
                        SingletonMonoBehaviour<UIManager>.Instance.GetUI<ResultUIController>(UserUI.eUIKind.Canvas_Battle_Result).InitSetting(false, exdata[0], exdata[1], exmoji[0], exmoji[1], false);
                        // Player input stays blocked until 6032 finishes the result screen.
                        IsPlayerStopEvent = true;
                    }
                    break;

                // リザルト進める
                case 6032:
                    {
                        ResultUIController m_ui = SingletonMonoBehaviour<UIManager>.Instance.GetUI<ResultUIController>(UserUI.eUIKind.Canvas_Battle_Result);
                        // Each pass steps the experience display; until it returns true, the
                        // command rewinds 2 bytes and repeats.
                        if(!m_ui.ProcExpUI())
                        {
                            readPosition[playingNumber] -= 2;
                            break;
                        }
                        // Then the tap step is waited on the same way.
                        if(!m_ui.ProcTapWait())
                        {
                            readPosition[playingNumber] -= 2;
                            break;
                        }
                        // The result UI is closed and input released only after both steps have
                        // returned true.
                        m_ui.EndSetting();
                        SingletonMonoBehaviour<UIManager>.Instance.SetUIActive(UserUI.eUIKind.Canvas_Battle_Result, false);
                        IsPlayerStopEvent = false;
                    }
                    break;

                // タイトルに戻る
                case 6033:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SceneChangeTitle();
                    break;

                // アイテムの差し替え
                case 6036:
                    // Two halfwords go to ItemReplace in reading order.
                    SingletonMonoBehaviour<OriginalGameData>.Instance.ItemReplace((short)ReadEvent(ReadType.HALFWORD), (short)ReadEvent(ReadType.HALFWORD));
                    break;

                // オートセーブのスキップ処理をtrueに変更
                case 6037:
                    // 6037 turns the skip on through a method, while 6038 clears the property
                    // directly.
                    SingletonMonoBehaviour<OriginalGameData>.Instance.AutoSaveEventSkipOn();
                    break;

                // オートセーブのスキップ処理をfalseに変更
                case 6038:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.IsEventAutoSaveSkip = false;
                    break;

                // 休憩所でセーブ確定
                case 6039:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.ProcAutoSave(4, 1, 12, true);
                    break;

                // 章クリアップログ
                case 6040:
                    {
                        OriginalGameData m_gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;
                        // NewGamePlusなら無視する
                        if (m_gameData.NewGamePlus)
                        {
                            // Leaves the switch, so nothing is sent on a NewGamePlus run; the
                            // method still returns true.
                            break;
                        }
                        // アナリティクスに送信
                        // 第一引数　Pad操作かどうか
                        // 第二引数　オート操作がしてたかどうか
                        // 第三引数　Pad操作の大きさ
                        SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSendChapterClear(
                                                m_gameData.SysPadFixed,
                                                0f <= m_gameData.GetSysDirTime(),
                                                m_gameData.SysPadSize);
                    }
                    break;

                // ミニマップ更新
                case 6041:
                    {
                        FieldScene m_fieldScene = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
                        // Without a Field scene, this command does nothing.
                        if (m_fieldScene != null)
                        {
                            m_fieldScene.SetMiniMap();
                        }
                    }
                    break;

                // エフェクトをPlayerに追従できるように
                case 6042:
                    // The first halfword is the slot, and the second is passed to TrakingSetIndex
                    // as its last argument.
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    SingletonMonoBehaviour<EffectManager>.Instance.TrakingSetIndex(EventEffectIndex[exdata[0]], 1, (short)ReadEvent(ReadType.HALFWORD));
                    break;

                // トラッキングエフェクトを解除
                case 6043:
                    exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                    // Releases tracking for the effect stored in the slot.
                    SingletonMonoBehaviour<EffectManager>.Instance.TrakingReleaseIndex(EventEffectIndex[exdata[0]], 1);
                    break;

                // オーバーワールドの番号を書き換え
                case 6045:
                    // Stores the value as eTileSetKind without touching the field scene; 6046 is
                    // the command that changes the displayed tile set.
                    SingletonMonoBehaviour<OriginalGameData>.Instance.UserTileSet = (eTileSetKind)((short)ReadEvent(ReadType.HALFWORD));
                    break;

                // オーバーワールドの画像の書き換え
                case 6046:
                    {
                        // The operand is read before the scene check, so the stream advances even
                        // when no Field scene exists.
                        exdata[0] = (short)ReadEvent(ReadType.HALFWORD);
                        FieldScene m_fieldScene = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
                        if (m_fieldScene == null)
                        {
                            break;
                        }
                        m_fieldScene.TileSetChange((eTileSetKind)exdata[0]);
                    }
                    break;

                // FadeUIのタッチでき
                case 6047:
                    // Sets IsTouchEnable on the fade controller; no command here sets it back.
                    SingletonMonoBehaviour<UIManager>.Instance.GetUI<FadeController>(UserUI.eUIKind.Canvas_Fade).IsTouchEnable = true;
                    break;

                // 必ず広告表示
                case 6048:
                    //*　※最適化の関係上、とりあえず表示
                    if (!SingletonMonoBehaviour<OriginalGameData>.Instance.SysAdsDel)
                    {
                        // Skipped when SysAdsDel is set.
                        AdMobManager.DisplayInterstitial();
                    }
                    break;

                // 広告表示中は待機
                case 6049:
                    // Rewinds 2 bytes while an interstitial is on screen, so the script holds
                    // until it closes.
                    if (AdMobManager.IsNowInterstitialDisplay())
                    {
                        readPosition[playingNumber] -= 2;
                    }
                    break;

                // NPCとの接触イベント終了
                case 6050:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetMapMainEventEnd(true);
                    break;

                // イベント中の画面透過
                case 6052:
                    // The cancel flag has to be cleared first, because FieldUIFadeProc returns at
                    // once while it is set.
                    IsFieldUIFadeCansel = false;
                    FieldUIFadeProc(true);
                    break;

                // event callback
                case 6053:
                    // 6053 and 6054 disable and enable the event system and read no operands.
                    SingletonMonoBehaviour<UIManager>.Instance.EventSystemDisable();
                    break;

                // event callback
                case 6054:
                    SingletonMonoBehaviour<UIManager>.Instance.EventSystemEnable();
                    break;
            }
            // Every case, handled or not, ends with true.
            return true;
        }

        /// <summary>
        /// GameDataの値設定
        /// </summary>
        public void GameDataSet(int _aTa, int _a, int _aNum, int _bType, int _b)
        {
            // _a selects the value: 24 the selected item, 25 an item count, 29 gold, 9 party HP
            // and 31 HeroPoint; any other selector only logs.
            OriginalGameData m_gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;
            switch (_a)
            {
                // SelectItemの管理変数 *Field影響
                case 24:
                    m_gameData.UserSelectItem = _b;
                    // After the selected item changes, the Field scene's item button is refreshed.
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetItemButton();
                    break;

                // Itemの管理変数
                case 25:
                    m_gameData.SetItem(_aNum, _b);
                    break;

                // 所持金の管理変数
                case 29:
                    m_gameData.UserGold = _b;
                    break;

                // Hpの管理変数
                case 9:
                    // Only _bType 1 and 2 change HP; any other type leaves it as it is.
                    switch (_bType)
                    {
                        // 値設定
                        case 1:
                            m_gameData.SetPartyHp(_b);
                            break;
                        // 最大値割合変化
                        case 2:
                            // A percentage of max HP in integer arithmetic, multiplied first.
                            // Example: max 333 with _b 50 gives 16650 / 100 = 166.
                            m_gameData.SetPartyHp(m_gameData.GetPartyMaxHP() * _b / 100);
                            break;
                    }
                    break;

                // HeroPoint
                case 31:
                    m_gameData.HeroPoint = _b;
                    break;

                default:
                    // An unknown selector only logs and throws nothing.
                    Debug.Log("未設定のデータです。");
                    break;
            }
        }

        /// <summary>
        /// GameDataの値判定
        /// _cに判定値
        /// </summary>
        public bool GameDataCheck(int _aTa, int _a, int _aNum, int _bType, int _b, int _c)
        {
            // The five known selectors are handed to IsCheckGameData, and any other selector logs
            // and returns false.
            OriginalGameData m_gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;
            switch (_a)
            {
                // SelectItemの管理変数, Item, Hpの管理変数, 所持金の管理変数, HeroPoint
                case 24:
                case 25:
                case 9:
                case 29:
                case 31:
                    {
                        // fieldEventの時のみ
                        bool m_norm = true;
                        // For HP, the norm flag is false when a Field scene exists and true
                        // otherwise; the other four selectors always pass true.
                        if (9 == _a)
                        {
                            if (null != SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field))
                            {
                                m_norm = false;
                            }
                        }
                        return m_gameData.IsCheckGameData(
                            0,
                            _aTa,
                            _a,
                            _aNum,
                            _bType,
                            _b,
                            _c,
                            m_norm,
                            0,
                            false
                            );
                    }
                default:
                    Debug.Log("未設定のデータです。");
                    break;
            }
            // Reached only from the default case.
            return false;
        }

        /// <summary>
        /// GameDataの値加算
        /// </summary>
		public void GameDataAdd(int _aTa, int _a, int _aNum, int _value)
        {
            OriginalGameData m_gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;
//* イベントデータ加算
            switch (_a)
            {
                // Hpの管理変数
                case 9:
                    // Reads the current party HP, adds the value and writes the sum back through
                    // SetPartyHp.
                    m_gameData.SetPartyHp(m_gameData.GetPartyHP() + _value);
                    break;

                // Itemの管理変数
                case 25:
                    m_gameData.AddItem(_aNum, _value);
                    break;

                // 所持金の管理変数
                case 29:
                    m_gameData.UserGold += _value;
                    break;

                // Expの管理変数
                case 30:
                    // An _aNum of -1 means every filled party slot; any other value gives exp to
                    // that one member.
                    if (-1 != _aNum)
                    {
                        m_gameData.AddExp(_aNum, _value);
                    }else
                    {
                        // Walks the four dataParty slots and skips those holding -1. Example: {3,
                        // -1, 7, -1} with 50 calls AddExp(3, 50) and AddExp(7, 50).
                        for (int i = 0; i < 4; i++)
                        {
                            if (-1 == m_gameData.dataParty[i])continue;
                            m_gameData.AddExp(m_gameData.dataParty[i], _value);
                        }
                    }
                    break;

                // HeroPoint
                case 31:
                    m_gameData.HeroPoint += _value;
                    break;

                default:
                    Debug.Log("未設定のデータです。");
                    break;
            }
        }

        /// <summary>
        /// GameDataの値減算
        /// </summary>
		public void GameDataSub(int _aTa, int _a, int _aNum, int _value)
        {
            // Uses the same selectors as GameDataAdd, but exp (30) is accepted and left unchanged.
            OriginalGameData m_gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;

            switch (_a)
            {
                // 所持金の管理変数
                case 29:
                    m_gameData.UserGold -= _value;
                    break;
                 
                // Expの管理変数
                case 30:
                    // Expの減少はできないよ
                    break;

                // HeroPoint
                case 31:
                    m_gameData.HeroPoint -= _value;
                    break;

                // Itemの管理変数
                case 25:
                    // Items are reduced through AddItem with a negated amount, then the item
                    // button is refreshed; the addition path does not refresh it.
                    m_gameData.AddItem(_aNum, -_value);
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetItemButton();
                    break;

                // Hpの管理変数
                case 9:
                    // Reads the current party HP, subtracts and writes the result back through
                    // SetPartyHp.
                    m_gameData.SetPartyHp(m_gameData.GetPartyHP() - _value);
                    break;

                default:
                    Debug.Log("未設定のデータです。");
                    break;
            }
        }

        /// <summary>
        /// GameDataの値乗算
        /// </summary>
		public void GameDataMul(int _aTa, int _a, int _aNum, float _value)
        {
            OriginalGameData m_gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;

            switch (_a)
            {
                // 所持金の管理変数
                case 29:
                    // The int cast truncates the product toward zero. Example: 999 × 0.5 = 499.5
                    // becomes 499.
                    m_gameData.UserGold = (int)(m_gameData.UserGold * _value);
                    break;

                // Expの管理変数
                case 30:

                    // 倍率を上げてのEXPは禁止
                    break;

                // HeroPoint
                case 31:
                    m_gameData.HeroPoint = (int)(m_gameData.HeroPoint * _value);
                    break;

                // Itemの管理変数
                case 25:
                    // Reads the item count, scales it and writes it back with SetItem.
                    m_gameData.SetItem(_aNum, (int)(m_gameData.GetItem(_aNum) * _value));
                    break;

                // Hpの管理変数
                case 9:
                    m_gameData.SetPartyHp((int)(m_gameData.GetPartyHP() * _value));
                    break;

                default:
                    Debug.Log("未設定のデータです。");
                    break;
            }
        }

        /// <summary>
        /// GameDataの値除算
        /// </summary>
		public void GameDataDiv(int _aTa, int _a, int _aNum, float _value)
        {
            OriginalGameData m_gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;
            switch (_a)
            {
                // 所持金の管理変数
                case 29:
                    // The quotient is truncated the same way. Example: 1000 / 3 ≈ 333.33 becomes
                    // 333.
                    m_gameData.UserGold = (int)(m_gameData.UserGold / _value);
                    break;

                // Expの管理変数
                case 30:
                    // 倍率を下げてのEXPは禁止
                    break;

                // HeroPoint
                case 31:
                    m_gameData.HeroPoint = (int)(m_gameData.HeroPoint / _value);
                    break;

                // Itemの管理変数
                case 25:
                    m_gameData.SetItem(_aNum, (int)(m_gameData.GetItem(_aNum) / _value));
                    break;

                // Hpの管理変数
                case 9:
                    m_gameData.SetPartyHp((int)(m_gameData.GetPartyHP() / _value));
                    break;

                default:
                    Debug.Log("未設定のデータです。");
                    break;
            }
        }

        /// <summary>
        /// GameDataの値削除
        /// </summary>
		public void GameDataDel(int _aTa, int _a, int _aNum)
        {
            OriginalGameData m_gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;
            // Clears items, gold and HeroPoint to 0 and the selected item to -1; HP and exp have
            // no case here and only log.
            switch (_a)
            {
                // Itemの管理変数
                case 25:
                    m_gameData.SetItem(_aNum, 0);
                    break;

                // SelectItemの管理変数
                case 24:
                    m_gameData.UserSelectItem = -1;
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetItemButton();
                    break;

                // 所持金の管理変数
                case 29:
                    m_gameData.UserGold = 0;
                    break;

                // HeroPoint
                case 31:
                    m_gameData.HeroPoint = 0;
                    break;

                default:
                    Debug.Log("未設定のデータです。");
                    break;
            }
        }

        /// <summary>
        /// CSV読み込み
        /// </summary>
        /// <returns></returns>
        public bool PlayEventDataList()
        {
            // Commands in 7000–7999 start table loads; no case reads operands here, and some pass
            // this event to their loader.
            int _nowEvent = PrevEventNumber;
            // Static化できない
            switch (_nowEvent)
            {
                //* SkillList
                case 7000:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadSkillData();
                    break;

                //* SkillEffectList
                case 7001:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadSkillEfData();
                    break;

                //* ItemList
                case 7002:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadItemData();
                    break;

                //* SkillFlagList
                case 7003:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadSkillFlagData();
                    break;

                //* WeponList
                case 7004:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadWeaponData();
                    break;

                //* CharaList
                case 7005:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadCharaData();
                    break;

                //* StatusCorrect
                case 7006:
                    // 7006, 7012, 7022 and 7023 are accepted but do nothing, and 7024 has no case
                    // at all.
                    break;

                //* EnemyList
                case 7007:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadEnemyData();
                    break;

                //* EncountDataList
                case 7008:
                    // The encounter data and table builders receive this event object.
                    CharacterManager.Instance.CreateEncountData(this);
                    break;

                //* EncountTableList
                case 7009:
                    CharacterManager.Instance.CreateEncountTable(this);
                    break;

                //* LevelList
                case 7010:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadEXPData();
                    break;

                // ExTalk
                case 7011:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadSkillExTalkData();
                    break;

                // FlagData
                case 7012:
                    break;

                // CharaFieldData
                case 7013:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).LoadingCharaData(this);
                    break;

                // EventFieldData
                case 7014:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).LoadingEventData(this);
                    break;
                
                // チャップター名取得
                case 7015:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadChapterBigData();
                    break;

                // チャップター名取得
                case 7016:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadChapterSmallData();
                    break;

                // ステータス補正加算値
                case 7017:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadGrowData();
                    break;

                // 宝箱テーブル
                case 7018:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).LoadTreasureData(this);
                    break;

                // ワールドアイテムテーブル
                case 7019:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).LoadFieldItemData(this);
                    break;

                // 扉テーブル
                case 7020:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).LoadGateData(this);
                    break;

                //* 登場キャラの大チップ数上限
                case 7021:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadTalkCharaImageData();
                    break;

                // 未使用
                case 7022:
                    break;

                // 未使用
                case 7023:
                    break;

                // フィールド記録用
                case 7025:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).LoadPanelGroupData(this);
                    break;

                // フィールド記録用
                case 7026:
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).LoadPanelData(this);
                    break;

                // タイトル用データ
                case 7027:
                    SingletonMonoBehaviour<OriginalGameData>.Instance.LoadTipsData();
                    break;
            }
            // Every case ends with true.
            return true;
        }

        /// <summary>
        /// Forwards to ConsumeUI.Set; both callbacks default to null, as in command 6026.
        /// </summary>
        public void SetConsumeUI(bool _isEvent, int _actionKind, int _value, int _valueKind, Action _yes = null, Action _no = null)
        {
            ConsumeUI.Set(_isEvent, _actionKind, _value, _valueKind, _yes, _no);
        }

        /// <summary>
        /// Playerの消費確認UIの値参照を返す
        /// </summary>
        public ConsumeCheckUI ConsumeUI
        {
            // On first read, the ConsumeCheckUI is fetched from the Canvas_HeroPoint UI and
            // cached. MainProc reads it on every pass, and a null lookup is tried again on the
            // next read.
            get
            {
                if (null == ___consumeUI)
                {
                    ___consumeUI = SingletonMonoBehaviour<UIManager>.Instance.GetUI<ConsumeCheckUI>(UserUI.eUIKind.Canvas_HeroPoint);
                }
                return ___consumeUI;
            }
        }
    }
}
