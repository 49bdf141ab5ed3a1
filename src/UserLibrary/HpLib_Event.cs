using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UserLibraryEvent;

namespace UserLibrary
{
	/* Event script layout (Resources/<bin>/<name>.bytes, loaded by SetEventer)
	 *
	 *  Little-endian, no padding or alignment.
	 *    B  = 1 byte, unsigned              ReadEvent(1) / ReadType.BYTE
	 *    H  = 2 bytes, returned unsigned    ReadEvent(2) / ReadType.HALFWORD / ReadEvent()
	 *         (callers cast to short, so 0xFFFF is -1 and 0xFC19 is -999)
	 *    W  = 4 bytes, signed               ReadEvent(4) / ReadType.WORD
	 *    b  = 1 byte, 0 = false             GetReadEventBool()
	 *    Fn = H read as signed / 10^n       GetReadEventFloatShort(n)
	 *    S  = H byte count, then that many UTF-8 bytes, no terminator   ReadEventString()
	 *
	 *  A file is a label table followed by the code stream:
	 *    label table : H n, then n x W = where label 0..n-1 is, as a byte offset from the start of the
	 *                  code stream (-1 = no such label). n = 0 when the script has no labels.
	 *    code stream : commands, each a 2-byte code (H) followed by its operands.
	 *
	 *  Codes this class handles itself:
	 *    0  EV_END          end of the event; the slot is freed (running off the end does the same)
	 *    1  EV_TALK         S title, S message -> ms_EV_TALK -> EntryMessage; the slot stops for the frame
	 *    2  EV_LABEL        B label (a jump lands here; does nothing when run)
	 *    3  EV_JUMP         B label -> ms_EV_JUMP
	 *    4  EV_JUMP_SELECT  B n, n x B label: jump to the label of the chosen number (jumpNumber:
	 *                       the choice index of 800/801, 0 = yes / 1 = no of 6026/6027); none if out of range
	 *    5  EV_EF_ON        H flag on
	 *    6  EV_EF_OFF       H flag off
	 *    7  EV_WAIT         H frames to wait
	 *    8  EV_FADE_OUT     F2 seconds -> FadeOut: uncovers the screen (a script's battle leaves it
	 *                       covered for the script that goes on in the field)
	 *  Every other code (500-899 talk/select, 5000-7999 game codes) goes to GameEvent(code).
	 *
	 *  Play(slot) runs commands one after another until the event ends, a talk starts, or a command
	 *  leaves the read position at or before its own start (a wait or retry rewinds, a jump goes back):
	 *  that command runs again on the next frame. So a table script (70xx code, table, EV_END) loads
	 *  in one PlayAll.
	 *  Flags: ef holds 20 x 32 bits; flag n is bit (n & 31) of ef[n >> 5]. Flag 0 is always on.
	 */
	public abstract class HpLib_Event<T> : SingletonMonoBehaviour<T> where T : SingletonMonoBehaviour<T>
	{
		/// <summary>
		/// Byte counts for ReadEvent.
		/// </summary>
		public class ReadType
		{
			public const int BYTE		= 1;
			public const int HALFWORD	= 2;
			public const int WORD		= 4;
		}

		//--------------------基本コード-------------------------
		public const int EV_END				= 0;
		public const int EV_TALK			= 1;
		public const int EV_LABEL			= 2;
		public const int EV_JUMP			= 3;
		public const int EV_JUMP_SELECT		= 4;
		public const int EV_EF_ON			= 5;
		public const int EV_EF_OFF			= 6;
		public const int EV_WAIT			= 7;
		public const int EV_FADE_OUT		= 8;

		//--------------------会話系-------------------------
		public const int EV_TALK_RANGE_S			= AdventureEventHeader.EV_TALK_RANGE_S;
		public const int EV_TALK_RANGE_E			= AdventureEventHeader.EV_TALK_RANGE_E;
		public const int EV_TALK_POSITION			= AdventureEventHeader.EV_TALK_POSITION;
		public const int EV_TALK_FONT_SIZE			= AdventureEventHeader.EV_TALK_FONT_SIZE;
		public const int EV_TALK_LINE_LENGTH		= AdventureEventHeader.EV_TALK_LINE_LENGTH;
		public const int EV_TALK_LINE_COUNT			= AdventureEventHeader.EV_TALK_LINE_COUNT;
		public const int EV_TALK_LINE_SPACE			= AdventureEventHeader.EV_TALK_LINE_SPACE;
		public const int EV_TALK_ALIGNMENT			= AdventureEventHeader.EV_TALK_ALIGNMENT;
		public const int EV_TALK_ALIGN_GEOMETORY	= AdventureEventHeader.EV_TALK_ALIGN_GEOMETORY;
		public const int EV_TALK_WIDTH_OVER_MODE	= AdventureEventHeader.EV_TALK_WIDTH_OVER_MODE;
		public const int EV_TALK_HEIGHT_OVER_MODE	= AdventureEventHeader.EV_TALK_HEIGHT_OVER_MODE;
		public const int EV_TALK_DEFAULT_COLOR		= AdventureEventHeader.EV_TALK_DEFAULT_COLOR;
		public const int EV_TALK_SPEED_WAIT			= AdventureEventHeader.EV_TALK_SPEED_WAIT;
		public const int EV_TALK_SPEED				= AdventureEventHeader.EV_TALK_SPEED;
		public const int EV_TALK_AUTO_NEXT_TIME		= AdventureEventHeader.EV_TALK_AUTO_NEXT_TIME;
		public const int EV_TALK_SE					= AdventureEventHeader.EV_TALK_SE;
		public const int EV_ON_MES_WIN				= AdventureEventHeader.EV_ON_MES_WIN;
		public const int EV_OFF_MES_WIN				= AdventureEventHeader.EV_OFF_MES_WIN;
		public const int EV_CLEAR_MES_WIN			= AdventureEventHeader.EV_CLEAR_MES_WIN;
		public const int EV_TALK_SHADOW_ON			= AdventureEventHeader.EV_TALK_SHADOW_ON;
		public const int EV_TALK_SHADOW_OFF			= AdventureEventHeader.EV_TALK_SHADOW_OFF;
		public const int EV_TALK_SHADOW_SET			= AdventureEventHeader.EV_TALK_SHADOW_SET;
		public const int EV_TALK_UI_ON				= AdventureEventHeader.EV_TALK_UI_ON;
		public const int EV_TALK_UI_OFF				= AdventureEventHeader.EV_TALK_UI_OFF;
		public const int EV_MES_WIN_SHAKE			= AdventureEventHeader.EV_MES_WIN_SHAKE;
		public const int EV_MES_WIN_SHOW			= AdventureEventHeader.EV_MES_WIN_SHOW;
		public const int EV_MES_WIN_HIDE			= AdventureEventHeader.EV_MES_WIN_HIDE;
		public const int EV_MES_WIN_ALPHA			= AdventureEventHeader.EV_MES_WIN_ALPHA;

		//--------------------選択肢系-------------------------
		public const int EV_SELECT_RANGE_S			= AdventureEventHeader.EV_SELECT_RANGE_S;
		public const int EV_SELECT_RANGE_E			= AdventureEventHeader.EV_SELECT_RANGE_E;
		public const int EV_SEL_SET					= AdventureEventHeader.EV_SEL_SET;
		public const int EV_SEL_WAIT				= AdventureEventHeader.EV_SEL_WAIT;
		public const int EV_SEL_INIT_DEFAULT		= AdventureEventHeader.EV_SEL_INIT_DEFAULT;
		public const int EV_SEL_SET_DEFAULT			= AdventureEventHeader.EV_SEL_SET_DEFAULT;
		public const int EV_SEL_WAIT_TIME			= AdventureEventHeader.EV_SEL_WAIT_TIME;
		public const int EV_SEL_SET_FLAG			= AdventureEventHeader.EV_SEL_SET_FLAG;
		public const int EV_SEL_SET_SAME			= AdventureEventHeader.EV_SEL_SET_SAME;

		// シーンの種類ごとのイベント数（種類 n はイベント番号 n*6 ～ n*6+5）
		private const int EVENT_SCENE_NUMBER	= 6;
		// フラグのワード数（セーブの種類 1、80 バイト）
		private const int FLAG_WORD_NUMBER		= 20;
		// 作業領域の大きさ（選択肢・5008 の数を含む）
		private const int EX_DATA_LENGTH		= 64;
		private const int EX_DATAF_LENGTH		= 4;
		private const int EX_MOJI_LENGTH		= 16;
		private const int EX_IS_LENGTH			= 32;
		// システムメッセージの文字の大きさと、上・下に出すときの位置
		private const int SYS_MES_FONT_SIZE		= 32;
		private const float SYS_MES_POS_Y		= 200f;

		public int EventMaxNumber;
		public int UseEventNumberMin;
		public int UseEventNumberMax;

		public bool[] isEventActive;
		public int[] readPosition;
		public int playingNumber;
		/// <summary>
		/// The chosen number: the choice index from SelectController or SetJumpNumber; EV_JUMP_SELECT
		/// jumps by it.
		/// </summary>
		public int jumpNumber;
		/// <summary>
		/// The code being run (the last code Play read).
		/// </summary>
		public int PrevEventNumber { get; set; }

		// 作業領域
		public int[] exdata;
		public float[] exdataf;
		public string[] exmoji;
		public bool[] isex;
		// 動的パラメーター（[0] 今回、[1] 次、[2] 前回のイベント配置番号、[3] 今回・[4] 前回の PlayAll の結果）
		public int[] t;
		// イベントフラグ
		public int[] ef;

		//----------イベントごと----------
		private byte[][] eventData;
		private string[] eventPath;
		private int[] codeStart;
		private int[][] labelPosition;
		private int[] waitCount;

		//----------フェード・フラッシュ（Canvas_Fade）----------
		private Color fadeColor;
		private float fadeEndTime;
		private bool isFlash;
		private bool isFlashReturn;
		private Color flashFrom;
		private Color flashTo;
		private float flashStartTime;
		private float flashTime;
		private float flashPrevAlpha;

		//----------システムメッセージ----------
		private Text sysMesText;
		private bool isSysMes;
		private bool isTelop;
		private bool isSysMesWait;
		private float sysMesCloseTime;

		/// <summary>
		/// A system message is open that the player closes with a tap (or the A/B key).
		/// </summary>
		public bool IsSysMes { get { return isSysMes; } }

		/// <summary>
		/// A system message is open that closes by itself.
		/// </summary>
		public bool IsTelop { get { return isTelop; } }

		/// <summary>
		/// A fade (FadeIn/FadeOut) is still running.
		/// </summary>
		public bool IsInputDisable { get { return Time.time < fadeEndTime; } }

		protected new void Awake()
		{
			base.Awake();
			EventMaxNumber = Enum.GetNames(typeof(UserScene.eSceneKind)).Length * EVENT_SCENE_NUMBER;
			isEventActive = new bool[EventMaxNumber];
			readPosition = new int[EventMaxNumber];
			eventData = new byte[EventMaxNumber][];
			eventPath = new string[EventMaxNumber];
			codeStart = new int[EventMaxNumber];
			labelPosition = new int[EventMaxNumber][];
			waitCount = new int[EventMaxNumber];

			exdata = new int[EX_DATA_LENGTH];
			exdataf = new float[EX_DATAF_LENGTH];
			exmoji = new string[EX_MOJI_LENGTH];
			isex = new bool[EX_IS_LENGTH];
			t = new int[5];
			ef = new int[FLAG_WORD_NUMBER];

			fadeColor = Color.black;
		}

		private void Update()
		{
			FlashProc();
			SystemMessageProc();
		}

		#region イベントの登録・実行
		/// <summary>
		/// Loads Resources/_binName/_evName into a free slot of the scene kind's range.
		/// </summary>
		public void SetEventer(string _binName, string _evName, UserScene.eSceneKind _kind)
		{
			string path = _binName + "/" + _evName;
			TextAsset asset = Resources.Load<TextAsset>(path);
			if (asset == null || asset.bytes.Length < 2)
			{
				Debug.LogWarning("event " + path + " is nothing");
				return;
			}
			SetUseEventNumber(_kind);
			for (int i = UseEventNumberMin; i < UseEventNumberMax; i++)
			{
				if (isEventActive[i]) continue;

				byte[] data = asset.bytes;
				int labelCount = ToInt(data, 0, ReadType.HALFWORD);
				labelPosition[i] = new int[labelCount];
				for (int n = 0; n < labelCount; n++)
				{
					labelPosition[i][n] = ToInt(data, 2 + n * ReadType.WORD, ReadType.WORD);
				}
				eventData[i] = data;
				eventPath[i] = path;
				codeStart[i] = 2 + labelCount * ReadType.WORD;
				readPosition[i] = codeStart[i];
				waitCount[i] = -1;
				isEventActive[i] = true;
				return;
			}
			Debug.LogWarning("no free event slot for " + path);
		}

		public void DeleteEventer(int _index)
		{
			isEventActive[_index] = false;
			eventData[_index] = null;
			eventPath[_index] = null;
			labelPosition[_index] = null;
		}

		/// <summary>
		/// Deletes every event.
		/// </summary>
		public void DeleteAllEventer()
		{
			for (int i = 0; i < EventMaxNumber; i++)
			{
				DeleteEventer(i);
			}
		}

		/// <summary>
		/// Deletes the events of one scene kind.
		/// </summary>
		public void DeleteAllEventer(UserScene.eSceneKind _kind)
		{
			SetUseEventNumber(_kind);
			for (int i = UseEventNumberMin; i < UseEventNumberMax; i++)
			{
				DeleteEventer(i);
			}
		}

		public bool IsPlayingEventer(string _binName, string _evName)
		{
			string path = _binName + "/" + _evName;
			for (int i = 0; i < EventMaxNumber; i++)
			{
				if (isEventActive[i] && eventPath[i] == path) return true;
			}
			return false;
		}

		/// <summary>
		/// Sets UseEventNumberMin/Max to the slot range of a scene kind.
		/// </summary>
		public void SetUseEventNumber(UserScene.eSceneKind _e)
		{
			UseEventNumberMin = (int)_e * EVENT_SCENE_NUMBER;
			UseEventNumberMax = UseEventNumberMin + EVENT_SCENE_NUMBER;
		}

		public virtual int PlayAll()
		{
			return PlayAll(0);
		}

		/// <summary>
		/// Plays every active event whose bit is not set in _stopFlag; returns how many were played.
		/// </summary>
		public virtual int PlayAll(int _stopFlag)
		{
			int count = 0;
			for (int i = 0; i < EventMaxNumber; i++)
			{
				if (isEventActive[i] && (_stopFlag & (1 << i)) == 0)
				{
					Play(i);
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Runs the event's commands until it ends, a talk starts or a command moves the read
		/// position back to (or before) its own start.
		/// </summary>
		public void Play(int _index)
		{
			// 待たせるシステムメッセージが出ている間は進めない
			if (isSysMesWait && (isSysMes || isTelop)) return;

			while (isEventActive[_index])
			{
				playingNumber = _index;
				int start = readPosition[_index];
				if (start + ReadType.HALFWORD > eventData[_index].Length)
				{
					DeleteEventer(_index);
					break;
				}
				PrevEventNumber = ReadEvent(ReadType.HALFWORD);
				if (!PlayCode(PrevEventNumber)) break;
				// 読み位置を戻したコマンドは次のフレームにもう一度実行する
				if (readPosition[_index] <= start) break;
			}
		}

		/// <summary>
		/// Runs one command; false stops the event for this frame.
		/// </summary>
		private bool PlayCode(int _code)
		{
			switch (_code)
			{
			case EV_END:
				DeleteEventer(playingNumber);
				return false;

			case EV_TALK:
				ms_EV_TALK();
				return false;

			case EV_LABEL:
				ReadEvent(ReadType.BYTE);
				return true;

			case EV_JUMP:
				ms_EV_JUMP(ReadEvent(ReadType.BYTE), 0);
				return true;

			case EV_JUMP_SELECT:
				{
					int count = ReadEvent(ReadType.BYTE);
					int label = -1;
					for (int i = 0; i < count; i++)
					{
						int n = ReadEvent(ReadType.BYTE);
						if (i == jumpNumber) label = n;
					}
					if (label >= 0) ms_EV_JUMP(label, 0);
				}
				return true;

			case EV_EF_ON:
				ms_EV_EF_ON((short)ReadEvent(ReadType.HALFWORD));
				return true;

			case EV_EF_OFF:
				ms_EV_EF_OFF((short)ReadEvent(ReadType.HALFWORD));
				return true;

			case EV_WAIT:
				{
					int frame = (short)ReadEvent(ReadType.HALFWORD);
					if (waitCount[playingNumber] < 0) waitCount[playingNumber] = frame;
					if (waitCount[playingNumber] > 0)
					{
						waitCount[playingNumber]--;
						ReverseNowEvent(ReadType.HALFWORD * 2);
					}
					else
					{
						waitCount[playingNumber] = -1;
					}
				}
				return true;

			case EV_FADE_OUT:
				FadeOut(GetReadEventFloatShort(2));
				return true;
			}
			return GameEvent(_code);
		}

		/// <summary>
		/// Codes the base does not handle; false stops the event for this frame.
		/// </summary>
		public virtual bool GameEvent(int _nowEvent)
		{
			return true;
		}

		/// <summary>
		/// Per-frame step of the event side, called before PlayAll; false while a system message
		/// waits for its tap, so that tap is not used for anything else.
		/// </summary>
		public virtual bool MainProc()
		{
			return !isSysMes;
		}

		/// <summary>
		/// The talk code: reads the title and the message and hands them to EntryMessage.
		/// </summary>
		public virtual bool ms_EV_TALK()
		{
			string title = ReadEventString();
			string mes = ReadEventString();
			EntryMessage(title, mes);
			return true;
		}

		/// <summary>
		/// Shows a talk; the derived class puts it in its message window.
		/// </summary>
		public virtual void EntryMessage(string _title, string _mes)
		{
		}

		/// <summary>
		/// Moves the playing event to label _jump, plus _p bytes.
		/// </summary>
		public void ms_EV_JUMP(int _jump, int _p)
		{
			int[] labels = labelPosition[playingNumber];
			if (_jump < 0 || _jump >= labels.Length || labels[_jump] < 0)
			{
				Debug.LogWarning(eventPath[playingNumber] + ": label " + _jump + " is nothing");
				return;
			}
			readPosition[playingNumber] = codeStart[playingNumber] + labels[_jump] + _p;
		}

		public void SetJumpNumber(int _jump)
		{
			jumpNumber = _jump;
		}

		/// <summary>
		/// Moves the playing event's read position back _count bytes.
		/// </summary>
		public void ReverseNowEvent(int _count)
		{
			readPosition[playingNumber] -= _count;
		}
		#endregion

		#region 読み込み
		/// <summary>
		/// Reads 1, 2 or 4 bytes of the playing event (1 and 2 unsigned, 4 signed).
		/// </summary>
		public int ReadEvent(int _size = ReadType.HALFWORD)
		{
			if (_size != ReadType.BYTE && _size != ReadType.HALFWORD && _size != ReadType.WORD)
			{
				throw new ArgumentException("ReadEvent size " + _size);
			}
			return ToInt(eventData[playingNumber], Advance(_size), _size);
		}

		public string ReadEventString()
		{
			int length = ReadEvent(ReadType.HALFWORD);
			return Encoding.UTF8.GetString(eventData[playingNumber], Advance(length), length);
		}

		public bool GetReadEventBool()
		{
			return ReadEvent(ReadType.BYTE) != 0;
		}

		/// <summary>
		/// A signed halfword divided by 10 to the power _digit.
		/// </summary>
		public float GetReadEventFloatShort(int _digit)
		{
			return (float)((short)ReadEvent(ReadType.HALFWORD) / Math.Pow(10, _digit));
		}

		/// <summary>
		/// Moves the read position _size bytes on and returns where it was. Reading past the end
		/// ends the event.
		/// </summary>
		private int Advance(int _size)
		{
			int pos = readPosition[playingNumber];
			if (pos + _size > eventData[playingNumber].Length)
			{
				string path = eventPath[playingNumber];
				DeleteEventer(playingNumber);
				throw new IndexOutOfRangeException(path + ": read past the end at " + pos);
			}
			readPosition[playingNumber] = pos + _size;
			return pos;
		}

		private static int ToInt(byte[] _data, int _pos, int _size)
		{
			switch (_size)
			{
			case ReadType.BYTE:
				return _data[_pos];
			case ReadType.HALFWORD:
				return _data[_pos] | (_data[_pos + 1] << 8);
			default:
				return _data[_pos] | (_data[_pos + 1] << 8) | (_data[_pos + 2] << 16) | (_data[_pos + 3] << 24);
			}
		}
		#endregion

		#region フラグ
		public bool CheckFlag(int _flag)
		{
			// 0 番は常に立っている（条件なし）
			if (_flag == 0) return true;
			return (ef[_flag >> 5] & (1 << (_flag & 31))) != 0;
		}

		public void ms_EV_EF_ON(int _flag)
		{
			ef[_flag >> 5] |= 1 << (_flag & 31);
		}

		public void ms_EV_EF_OFF(int _flag)
		{
			ef[_flag >> 5] &= ~(1 << (_flag & 31));
		}
		#endregion

		#region フェード・フラッシュ
		// フェード：Canvas_Fade の Image に色、CanvasGroup のアルファで濃さ
		private Image FadeImage
		{
			get { return SingletonMonoBehaviour<UIManager>.Instance.GetUI<Image>(UserUI.eUIKind.Canvas_Fade); }
		}

		public void SetFadeColor(Color _color)
		{
			fadeColor = _color;
			FadeImage.color = fadeColor;
		}

		/// <summary>
		/// Covers the screen with the fade color over _time seconds (0 = at once).
		/// </summary>
		public void FadeIn(float _time)
		{
			StartFade(1f, _time);
		}

		/// <summary>
		/// Uncovers the screen over _time seconds (0 = at once).
		/// </summary>
		public void FadeOut(float _time)
		{
			StartFade(0f, _time);
		}

		private void StartFade(float _alpha, float _time)
		{
			FadeImage.color = fadeColor;
			SingletonMonoBehaviour<UIManager>.Instance.SetUIFade(UserUI.eUIKind.Canvas_Fade, _time, _alpha);
			fadeEndTime = Time.time + _time;
		}

		/// <summary>
		/// Flashes the screen from _from to _to over _time seconds. _isReturn puts the screen back
		/// as it was afterwards; otherwise _to stays as the fade color. Channels above 1 are taken as
		/// 0-255 values.
		/// </summary>
		public void FlashSet(Color _from, Color _to, float _time, bool _isReturn)
		{
			UIManager ui = SingletonMonoBehaviour<UIManager>.Instance;
			if (!isFlash)
			{
				flashPrevAlpha = ui.GetUIAlpha(UserUI.eUIKind.Canvas_Fade);
			}
			isFlash = true;
			isFlashReturn = _isReturn;
			flashFrom = ToColorRate(_from);
			flashTo = ToColorRate(_to);
			flashStartTime = Time.time;
			flashTime = _time;
			ui.SetUIAlpha(UserUI.eUIKind.Canvas_Fade, 1f);
			FlashProc();
		}

		/// <summary>
		/// Per-frame step of the flash (also run from Update, so scenes that do not call it flash too).
		/// </summary>
		public void FlashProc()
		{
			if (!isFlash) return;

			float rate = (flashTime > 0f) ? (Time.time - flashStartTime) / flashTime : 1f;
			if (rate < 1f)
			{
				FadeImage.color = flashFrom + (flashTo - flashFrom) * rate;
				return;
			}
			isFlash = false;
			if (isFlashReturn)
			{
				FadeImage.color = fadeColor;
				SingletonMonoBehaviour<UIManager>.Instance.SetUIAlpha(UserUI.eUIKind.Canvas_Fade, flashPrevAlpha);
			}
			else
			{
				SetFadeColor(flashTo);
			}
		}

		private static Color ToColorRate(Color _color)
		{
			if (_color.r <= 1f && _color.g <= 1f && _color.b <= 1f) return _color;
			return new Color(_color.r / 255f, _color.g / 255f, _color.b / 255f, _color.a);
		}
		#endregion

		#region システムメッセージ
		/// <summary>
		/// Shows a one-off message in the system message window.
		/// _isWait : events stop while it is open.
		/// _isAutoClose : true = the player's tap (or A/B) closes it; false = it closes by itself.
		/// _time : seconds before it can close.
		/// _posType : 0 middle, 1 upper, 2 lower. _size : font size (-1 = the default).
		/// </summary>
		public void SetSystemMessage(bool _isWait, string _mes, bool _isAutoClose, float _time = 0f, int _posType = 0, int _size = -1)
		{
			if (sysMesText == null)
			{
				GameObject window = new GameObject("SystemMessage");
				window.transform.SetParent(transform, false);
				sysMesText = window.AddComponent<Text>();
				sysMesText.alignment = TextAnchor.MiddleCenter;
			}
			sysMesText.text = _mes;
			sysMesText.fontSize = (_size > 0) ? _size : SYS_MES_FONT_SIZE;
			float y = 0f;
			if (_posType == 1) y = SYS_MES_POS_Y;
			if (_posType == 2) y = -SYS_MES_POS_Y;
			sysMesText.rectTransform.anchoredPosition = new Vector2(0f, y);
			sysMesText.gameObject.SetActive(true);

			isSysMes = _isAutoClose;
			isTelop = !_isAutoClose;
			isSysMesWait = _isWait;
			// 出したフレームには閉じない
			sysMesCloseTime = Time.time + _time;
		}

		private void SystemMessageProc()
		{
			if (!isSysMes && !isTelop) return;
			if (Time.time <= sysMesCloseTime) return;
			if (isSysMes)
			{
				bool isTap = SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Clicked)
					|| SingletonMonoBehaviour<HardKeyManager>.Instance.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down)
					|| SingletonMonoBehaviour<HardKeyManager>.Instance.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down);
				if (!isTap) return;
			}
			isSysMes = false;
			isTelop = false;
			isSysMesWait = false;
			sysMesText.gameObject.SetActive(false);
		}
		#endregion
	}
}
