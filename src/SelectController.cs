using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/* 選択肢（Canvas_Select）
 * 選択肢 i はキャンバスの下の "Button<i>" のボタン、文字はその下の "Text"。
 * ボタンを押すか、ハードキーの上下でカーソルを動かして A で選ぶと、その番号を SelectProc が返す。
 * 選択肢はイベントの選択肢コマンド（SelectSet）で開き、イベントの待ちコマンドが SelectProc で進める。
 */
public class SelectController : MonoBehaviour
{
	private const string BUTTON_PATH = "Button";
	private const string TEXT_PATH = "/Text";

	private List<Button> buttons = new List<Button>();
	private int selectCount;
	private int selectNumber;
	private int cursorNumber;
	private int prevNumber;
	private bool isProc;
	private bool isSame;
	private float waitEndTime;

	/// <summary>
	/// Opens a choice list: _count choices with the texts _texts; a choice whose _flags entry is
	/// false is not shown; the hard-key cursor starts on _pos (on the last choice made after SameOn).
	/// </summary>
	public void SelectSet(int _count, string[] _texts, bool[] _flags, int _pos)
	{
		UIManager ui = SingletonMonoBehaviour<UIManager>.Instance;
		ui.SetUIActive(UserUI.eUIKind.Canvas_Select, true);
		for (int i = 0; i < _count; i++)
		{
			if (i == buttons.Count) buttons.Add(null);
			// キャンバスが作り直されていたら取り直す
			if (buttons[i] == null)
			{
				int number = i;
				buttons[i] = ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Select, BUTTON_PATH + i);
				buttons[i].onClick.AddListener(() => OnClick(number));
			}
			ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Select, BUTTON_PATH + i + TEXT_PATH).text = _texts[i];
			buttons[i].interactable = true;
			buttons[i].gameObject.SetActive(_flags[i]);
		}
		for (int i = _count; i < buttons.Count; i++)
		{
			if (buttons[i] != null) buttons[i].gameObject.SetActive(false);
		}
		selectCount = _count;
		selectNumber = -1;
		cursorNumber = Mathf.Clamp(isSame ? prevNumber : _pos, 0, _count - 1);
		isSame = false;
		isProc = true;
	}

	/// <summary>
	/// Waits for the choice: true while none is made; once made, puts its number in _jump, closes
	/// the list and returns false.
	/// </summary>
	public bool SelectProc(ref int _jump)
	{
		if (!isProc) return false;
		if (selectNumber < 0)
		{
			KeyProc();
			if (selectNumber < 0) return true;
		}
		_jump = selectNumber;
		prevNumber = selectNumber;
		isProc = false;
		waitEndTime = 0f;
		SingletonMonoBehaviour<UIManager>.Instance.SetUIActive(UserUI.eUIKind.Canvas_Select, false);
		return false;
	}

	/// <summary>
	/// A choice list is open.
	/// </summary>
	public bool IsCheckProc()
	{
		return isProc;
	}

	/// <summary>
	/// The open list belongs to an event, whose wait code drives it (every list is opened by the
	/// event's select codes).
	/// </summary>
	public bool IsCheckEvent()
	{
		return isProc;
	}

	/// <summary>
	/// Makes a choice usable or not (greyed out; it cannot be chosen).
	/// </summary>
	public void SetButtonActive(int _index, bool _isActive)
	{
		buttons[_index].interactable = _isActive;
	}

	/// <summary>
	/// Choices are not taken for _time seconds from now.
	/// </summary>
	public void TimeWaitOn(float _time)
	{
		waitEndTime = Time.time + _time;
	}

	/// <summary>
	/// The next list starts its cursor on the choice made last time.
	/// </summary>
	public void SameOn()
	{
		isSame = true;
	}

	private void OnClick(int _number)
	{
		if (!isProc || Time.time < waitEndTime) return;
		selectNumber = _number;
	}

	/* ハードキー：上下でカーソル移動、A で決定
	 */
	private void KeyProc()
	{
		if (Time.time < waitEndTime) return;
		HardKeyManager hardKey = SingletonMonoBehaviour<HardKeyManager>.Instance;
		if (hardKey.GetInputKey(eHardKeyKind.Up, eHardKeyInput.Down))
		{
			cursorNumber = (cursorNumber + selectCount - 1) % selectCount;
		}
		else if (hardKey.GetInputKey(eHardKeyKind.Down, eHardKeyInput.Down))
		{
			cursorNumber = (cursorNumber + 1) % selectCount;
		}
		else if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
		{
			Button button = buttons[cursorNumber];
			if (button.interactable && button.gameObject.activeSelf)
			{
				selectNumber = cursorNumber;
			}
		}
	}
}
