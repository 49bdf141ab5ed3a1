using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UserLibrary
{
	/* 会話ウインドウ（Canvas_Talk）
	 * テキストは UIManager.GetCanvasTalkText の 0 番が名前、1 番が本文。窓の画像は Canvas_Talk の Image。
	 * 本文は改行で行に分け、本文の行数（SetLineCount）ずつのページにして、1 ページずつ文字送りする。
	 * ページを出し切ったあと、次へ（タップ・キー）か自動送りで次のページへ、最後のページなら閉じる。
	 */
	public abstract class HpLib_Message<T> : SingletonMonoBehaviour<T> where T : SingletonMonoBehaviour<T>
	{
		// テキストの番号
		private const int TEXT_TITLE	= 0;
		private const int TEXT_MESSAGE	= 1;

		[SerializeField][Tooltip("会話のテキストの設定です。0 が名前、1 が本文です。")]
		protected TextSettingClass[] textSetting = new TextSettingClass[]{
			new TextSettingClass{ TextMaxLength = 10, LineCount = 1 },
			new TextSettingClass{ TextMaxLength = 20, LineCount = 3 },
		};

		private string title = string.Empty;
		private List<string> pages = new List<string>();
		private int pageIndex;
		private int drawLength;
		private bool isActive;
		private bool isTalkStart;

		/// <summary>
		/// A message is being shown (set until the last page is passed).
		/// </summary>
		public bool IsActive { get { return isActive; } }

		/// <summary>
		/// The page is still being typed out.
		/// </summary>
		public bool IsTalkingNow { get { return isActive && drawLength < pages[pageIndex].Length; } }

		protected new void Awake()
		{
			base.Awake();
			for (int i = 0; i < textSetting.Length; i++)
			{
				textSetting[i].TextKind = i;
			}
		}

		/// <summary>
		/// Starts a message: _title is the speaker's name, _mes the text ('\n' between lines).
		/// </summary>
		public void SetMessage(string _title, string _mes)
		{
			title = _title;
			pages.Clear();
			string[] lines = _mes.Split('\n');
			int lineCount = Mathf.Max(1, textSetting[TEXT_MESSAGE].LineCount);
			for (int i = 0; i < lines.Length; i += lineCount)
			{
				pages.Add(string.Join("\n", lines, i, Mathf.Min(lineCount, lines.Length - i)));
			}
			pageIndex = 0;
			drawLength = 0;
			isActive = true;
			isTalkStart = true;
		}

		/// <summary>
		/// True from the start of a page until the next MessageProc.
		/// </summary>
		public bool IsTalkStart()
		{
			return isTalkStart;
		}

		/// <summary>
		/// One frame of the message: types _speed more characters; _isNext shows the whole page, or
		/// once it is shown goes to the next page (as _isAutoNext does); past the last page the
		/// message ends.
		/// </summary>
		public void MessageProc(int _speed, bool _isNext, bool _isAutoNext)
		{
			if (!isActive) return;
			isTalkStart = false;

			int length = pages[pageIndex].Length;
			if (drawLength < length)
			{
				drawLength = _isNext ? length : Mathf.Min(length, drawLength + _speed);
				return;
			}
			if (!_isNext && !_isAutoNext) return;
			if (!CheckCustomScript(_isNext)) return;

			if (pageIndex + 1 < pages.Count)
			{
				pageIndex++;
				drawLength = 0;
				isTalkStart = true;
			}
			else
			{
				isActive = false;
			}
		}

		/// <summary>
		/// Hook run before the message goes on; false holds it on the current page.
		/// </summary>
		public virtual bool CheckCustomScript(bool _isGoNext)
		{
			return true;
		}

		/// <summary>
		/// Writes the name and the typed part of the page into the talk texts.
		/// </summary>
		public void DrawMessage()
		{
			if (!isActive) return;
			textSetting[TEXT_TITLE].TextClass.text = title;
			textSetting[TEXT_MESSAGE].TextClass.text = pages[pageIndex].Substring(0, drawLength);
		}

		/// <summary>
		/// Empties the message text; _isAll empties the name too.
		/// </summary>
		public void CleanText(bool _isAll)
		{
			textSetting[TEXT_MESSAGE].TextClass.text = string.Empty;
			if (_isAll)
			{
				textSetting[TEXT_TITLE].TextClass.text = string.Empty;
			}
		}

		#region ウインドウ
		private Image WindowImage
		{
			get { return SingletonMonoBehaviour<UIManager>.Instance.GetUI<Image>(UserUI.eUIKind.Canvas_Talk); }
		}

		public void OnMessageWindow()
		{
			SingletonMonoBehaviour<UIManager>.Instance.SetUIActive(UserUI.eUIKind.Canvas_Talk, true);
		}

		public void OffMessageWindow()
		{
			SingletonMonoBehaviour<UIManager>.Instance.SetUIActive(UserUI.eUIKind.Canvas_Talk, false);
		}

		/// <summary>
		/// Shows the window frame (the texts stay as they are).
		/// </summary>
		public void TextWindowShow()
		{
			WindowImage.enabled = true;
		}

		public void TextWindowHide()
		{
			WindowImage.enabled = false;
		}

		public void TextWindowSetAlpha(float _alpha)
		{
			Color color = WindowImage.color;
			color.a = _alpha;
			WindowImage.color = color;
		}
		#endregion

		#region 影
		public void OnMessageShadow()
		{
			foreach (TextSettingClass setting in textSetting)
			{
				GetShadow(setting).enabled = true;
			}
		}

		public void OffMessageShadow()
		{
			foreach (TextSettingClass setting in textSetting)
			{
				GetShadow(setting).enabled = false;
			}
		}

		/// <summary>
		/// Shadow offset (_x, _y), color (index into Util.colorList) and on/off for every talk text.
		/// </summary>
		public void SetMessageShadow(short _x, short _y, short _color, bool _isOn)
		{
			foreach (TextSettingClass setting in textSetting)
			{
				Shadow shadow = GetShadow(setting);
				shadow.effectDistance = new Vector2(_x, _y);
				shadow.effectColor = Util.colorList[_color];
				shadow.enabled = _isOn;
			}
		}

		private static Shadow GetShadow(TextSettingClass _setting)
		{
			Shadow shadow = _setting.TextClass.GetComponent<Shadow>();
			if (shadow == null)
			{
				shadow = _setting.TextClass.gameObject.AddComponent<Shadow>();
			}
			return shadow;
		}
		#endregion

		#region テキストの設定（_win はテキストの番号）
		public void SetPosition(byte _win, short _x, short _y)
		{
			textSetting[_win].SetPosition(_x, _y);
		}

		public void SetFontSize(byte _win, short _size)
		{
			textSetting[_win].SetFontSize(_size);
		}

		/// <summary>
		/// Characters per line (the width of the text).
		/// </summary>
		public void SetLineLength(byte _win, short _len)
		{
			textSetting[_win].SetTextMaxLength(_len);
		}

		/// <summary>
		/// Lines per page.
		/// </summary>
		public void SetLineCount(byte _win, short _count)
		{
			textSetting[_win].SetLineCount(_count);
		}

		public void SetLineSpace(byte _win, float _space)
		{
			textSetting[_win].SetLineSpace(_space);
		}

		public void SetAlignment(byte _win, TextAnchor _anchor)
		{
			textSetting[_win].SetAlignment(_anchor);
		}

		public void SetAlignGeometry(byte _win, bool _isOn)
		{
			textSetting[_win].SetAlignGeometry(_isOn);
		}

		public void SetWidthOverMode(byte _win, HorizontalWrapMode _mode)
		{
			textSetting[_win].SetWidthOverMode(_mode);
		}

		public void SetHeightOverMode(byte _win, VerticalWrapMode _mode)
		{
			textSetting[_win].SetHeightOverMode(_mode);
		}

		public void SetDefaultColor(byte _win, Color _color)
		{
			textSetting[_win].SetDefaultColor(_color);
		}
		#endregion
	}
}
