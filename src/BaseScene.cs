/*
 * Provides a base for scene MonoBehaviours: it registers itself with SceneManager on Start and
 * removes itself on destroy. It also wraps the GEvent singleton so derived scenes can load and
 * delete event files, read event data and step the event ID slots kept in Evt.t. A derived scene's
 * Update uses UpdateBefore to run the event module and UpdateAfter to run queued callbacks once
 * and advance the ID slots. The item and skill list helpers follow an open, select, confirm and
 * close flow. They store the highlighted row in the exData slot the caller names, so InitEx must
 * allocate that slot first. A touch outside rectangles recorded when a list opens closes that
 * list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using UserLibrary;

public class BaseScene : MonoBehaviour {

	#region フィールド
    //---------------------------
    // 変数
    //---------------------------
    [SerializeField, Tooltip("他クラスからSceneを指定する際に使用されます。")]
    protected UserScene.eSceneKind sceneKind;

    /// <summary>
    /// Cached by the Evt property on first access, so code in this class reads the singleton
    /// through Evt rather than this field.
    /// </summary>
    GEvent gEvt;                // イベントクラス
    /// <summary>
    /// Multicast delegate that collects every handler added through UpdateAfterCallBack;
    /// UpdateAfter invokes it and then sets it to null.
    /// </summary>
    Action updateAfterCallBack; // ★MainUpdateの後に呼ばれるコールバック処理

    /// <summary>
    /// Set only when InitEx gets a positive count; a zero or negative count leaves the previous
    /// value while the array becomes null, so test the array itself for null.
    /// </summary>
    protected int exDataLength;
    /// <summary>
    /// Each slot is indexed by derived scenes; OnItemList and OnSkillList write the current list
    /// selection into the slot passed as _itemID or _skillID, with -1 meaning nothing is selected.
    /// </summary>
    protected int[] exData;             // Scene固有の拡張データ

    protected int exDatafLength;
    protected float[] exDataf;          // Scene固有の拡張データf

    protected int exStrLength;
    protected string[] exStr;           // Scene固有の拡張文字列

    protected int isExLength;
    protected bool[] isEx;              // Scene固有の拡張フラグ
    #endregion


    #region プロパティ
    //---------------------------
    // プロパティ
    //---------------------------

    public UserScene.eSceneKind SceneKind
    {
        get { return sceneKind; }
        set { sceneKind = value; }
    }

    // イベントクラスのプロパティ
    public GEvent Evt
    {
        get {
            // Lazily fetches the GEvent singleton the first time and reuses the cached reference
            // afterwards.
            if (gEvt == null ) gEvt = SingletonMonoBehaviour<GEvent>.Instance;
            return gEvt;
        }
    }

    // MainUpdate後のコールバック処理のセットプロパティ
    public Action UpdateAfterCallBack
    {
        get { return updateAfterCallBack; }
        // The setter adds with += instead of replacing, so repeated sets queue several handlers,
        // and setting null leaves the queue unchanged; only UpdateAfter empties it.
        set { updateAfterCallBack += value; }
    }

    // 場面転換終了後一回だけ呼ばれる処理か
    protected bool IsSceneChangeInit { get; set; } = false;
    #endregion

    #region メソッド
    //---------------------------
    // メソッド
    //---------------------------

    /// <summary>
    /// シーン終了時
    /// </summary>
    public void OnDestroy()
    {
        // The scene is removed from the manager's list by its SceneKind, so two live scenes with
        // the same kind would share one entry key.
        if (SingletonMonoBehaviour<SceneManager>.Instance != null)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.RemoveSceneList(SceneKind);
        }
    }

    /// <summary>
    /// Scene共通の初期化処理
    /// </summary>
    protected void Init()
    {
        // Arms OnSceneChangeAfter so its body runs exactly once after this call; calling Init
        // again re-arms it.
        IsSceneChangeInit = true;
    }

    /// <summary>
    /// 拡張データを定義する
    /// </summary>
    /// <param name="_dataLength"></param>
    /// <param name="_datafLength"></param>
    /// <param name="_strLength"></param>
    /// <param name="_isExLength"></param>
    protected void InitEx(int _dataLength, int _datafLength, int _strLength, int _isExLength)
    {
        // All four arrays are dropped before reallocation, so any kind not requested afterwards
        // stays null rather than keeping old data.
        exData = null;
        exDataf = null;
        exStr = null;
        isEx = null;

        if(_dataLength > 0)
        {
            // Example: InitEx(3, 0, 0, 1) gives exData of length 3 and isEx of length 1, while
            // exDataf and exStr stay null.
            exDataLength = _dataLength;
            exData = new int[_dataLength]; 
        }

        if (_datafLength > 0)
        {
            exDatafLength = _datafLength;
            exDataf = new float[_datafLength];
        }

        if (_strLength > 0)
        {
            exStrLength = _strLength;
            exStr = new string[_strLength];
        }

        if (_isExLength > 0)
        {
            isExLength = _isExLength;
            isEx = new bool[_isExLength];
        }
    }



    /// <summary>
    /// 継承先でまた同じ名前のStartがあるため、SceneManagerでそちらは呼ばれる。
    /// </summary>
    protected void Start()
    {
        // Registers this scene with SceneManager; OnDestroy undoes this by removing the entry.
        SingletonMonoBehaviour<SceneManager>.Instance.EntrySceneList( this );
    }


    /// <summary>
    /// Updateメソッドで呼び出しされるメソッド
    /// </summary>
    protected bool UpdateBefore()
    {
        // FlashProc runs before MainProc each frame, so screen-effect toggles apply before the
        // event module advances; the MainProc result is passed back to the caller unchanged.
        Evt.FlashProc();                    // 画面効果のON/OFF切り替え
        return Evt.MainProc();              // イベントメインモジュールを呼び出す
    }

    /// <summary>
    /// Updateメソッドで呼び出しされるメソッド
    /// コールバック
    /// </summary>
    protected void UpdateAfter()
    {
        // Every queued handler runs once, in the order it was added, and the queue is then
        // cleared, so a handler added during this frame's callbacks would be dropped by the clear.
        if(UpdateAfterCallBack != null)
        {
            UpdateAfterCallBack();
            updateAfterCallBack = null; // 終わったらnullにする
        }

        // Shifts the ID slots: with t[0]=10 and t[1]=11 this leaves t[2]=10 and t[0]=11, and t[1]
        // stays 11 until SetNextEventID changes it.
        Evt.t[2] = Evt.t[0];                    // 動的パラメーター２に今回のイベント番号を入れる
        Evt.t[0] = Evt.t[1];                    // 次のイベント番号を動的パラメーター０に
    }


    /// <summary>
    /// シーンの切り替え中か
    /// </summary>
    /// <returns></returns>
    protected bool IsSceneChange()
    {
        return SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange;
    }

    /// <summary>
    /// シーン終了時の初期化処理を呼ぶ
    /// </summary>
    protected void OnSceneChangeAfter()
    {
        // The flag set by Init makes this a one-shot; later calls return at once until Init runs
        // again.
        if (!IsSceneChangeInit) return;  // もう初期化していたら終了
        IsSceneChangeInit = false;

        // UIManagerが動いていなかったら場面転換終了時に動かす
        if (!SingletonMonoBehaviour<UIManager>.Instance.IsEventSystemEnable())
        {
            // The event system is enabled through a coroutine on this MonoBehaviour, so it stops
            // if this scene is destroyed before the coroutine finishes.
            StartCoroutine(SingletonMonoBehaviour<UIManager>.Instance.EventSystemLoadAfterEnable());
        }

        // Runs after the EventSystem check, so derived scenes see the coroutine already started
        // when their hook runs.
        OnSceneChangeAfterChild();

    }

    /// <summary>
    /// 継承側で作る、各Sceneごとの処理
    /// </summary>
    protected virtual void OnSceneChangeAfterChild()
    { 
    }

    /// <summary>
    /// イベントクラスでイベントファイルをセットする
    /// </summary>
    /// <param name="_binName">bin配下のファイル名</param>
    /// <param name="_evName"></param>
    protected void SetEventer(string _binName, String _evName)
    {
        // Event files are tagged with this scene's kind, which lets AllDeleteEventer remove only
        // the files this scene registered.
        Evt.SetEventer(_binName, _evName, SceneKind);
    }

    /// <summary>
    /// イベントを削除する
    /// </summary>
    /// <param name="_index"></param>
    protected void DeleteEventer(int _index)
    {
        Evt.DeleteEventer(_index);
    }

    /// <summary>
    /// このSceneのイベントをすべて削除する
    /// </summary>
    protected void AllDeleteEventer()
    {
        // Deletes only events registered under this scene's SceneKind through SetEventer.
        Evt.DeleteAllEventer(SceneKind);
    }


    /// <summary>
    /// 特殊パラメーターの生成加工フラグを調べる
    /// </summary>
    /// <param name="_flag"></param>
    /// <returns></returns>
    protected bool IsCheckFlagNumber( int _flag )
    {
        return Evt.CheckFlag( _flag );
    }

    /// <summary>
    /// 特殊パラメーターをONにする。
    /// </summary>
    protected void FlagNumberON( int _flag )
    {
        Evt.ms_EV_EF_ON( _flag );
    }
    protected void FlagNumberFF(int _flag)
    {
        Evt.ms_EV_EF_OFF(_flag);
    }

    /// <summary>
    /// イベント文字列の読み取り
    /// </summary>
    /// <returns></returns>
    protected string GetEventString()
    {
        return Evt.ReadEventString();
    }

    /// <summary>
    /// イベント数値取得（4byte）
    /// </summary>
    /// <returns></returns>
    protected int GetEventInt()
    {
        // Each read takes the given byte width from the event data, so the call order of
        // GetEventInt, GetEventShort and GetEventByte must match the layout of the event file.
        return Evt.ReadEvent( 4 );
    }

    /// <summary>
    /// イベント数値取得（2byte）
    /// </summary>
    /// <returns></returns>
    protected Int16 GetEventShort()
    {
        // The value read is cast down to 16 bits, so anything outside the Int16 range wraps.
        return (Int16)Evt.ReadEvent( 2 );
    }

    /// <summary>
    /// イベント数値取得（Byte）
    /// </summary>
    /// <returns></returns>
    protected byte GetEventByte()
    {
        // Cast to byte keeps only the low eight bits of the value read.
        return (byte)Evt.ReadEvent( 1 );
    }

    /// <summary>
    /// イベント配置番号をセットする
    /// </summary>
    /// <param name="_id"></param>
    protected void SetEventID(int _id)
    {
        // t[0] is the current placement ID that UpdateAfter copies into t[2] and then overwrites
        // with t[1].
        Evt.t[0] = _id;
    }
    protected void SetNextEventID(int _id)
    {
        // t[1] is copied into t[0] at the end of each UpdateAfter, so a next ID set here becomes
        // current after that call.
        Evt.t[1] = _id;
    }
    protected int GetEventID()
    {
        return Evt.t[0];
    }
    protected int GetNextEventID()
    {
        return Evt.t[1];
    }

    /// <summary>
    /// 優先度関係なくイベントを調べ、
    /// 必要であれば実行する。
    /// イベントはイベント配置番号で管理 (0〜65534)
    /// 65535 を有効な配置番号とは見なしていない。
    /// </summary>
    /// <returns></returns>
    protected bool IsPlayAllEvent()
    {
        // Forwards with _isCheck set to false.
        return IsPlayAllEvent(false);
    }
    protected bool IsPlayAllEvent( bool _isCheck )
    {
        // t[4] keeps the previous PlayAll result and t[3] the newest one, which IsEventPlaying
        // later tests for being above zero.
        Evt.t[4] = Evt.t[3];                    // 前回のイベント番号を取っておく
        Evt.t[3] = Evt.PlayAll(SceneKind);                // イベントを調べて、必要であれば実行してしまうメソッド

        return true;
    }

    // メッセージやセレクタ処理で現在イベント処理が止まっているかを返す
    protected bool IsStopEventPlayng()
    {
        // Returns true if any one of these blockers is active: a player stop, a system message, an
        // active selector, disabled input, the consume UI or a telop.
        if (Evt.IsPlayerStopEvent ||
            Evt.IsSysMes ||                     // MessageWindowコマンド
            Evt.SelCtrl.IsCheckProc()
            || Evt.IsInputDisable
            || Evt.ConsumeUI.IsProc
            || Evt.IsTelop
            )  return true;

        return false;
    }

    // イベントが全て生成加工されているかを返す
    protected bool IsEventPlaying()
    {
        // Reads t[3] from the GEvent singleton, so the result reflects the most recent
        // IsPlayAllEvent call rather than a fresh scan.
        if (SingletonMonoBehaviour<GEvent>.Instance.t[3] > 0) return true;

        return false;
    }

    /// <summary>
    /// IsEventPlayingとIsStopEventPlayngを包括したもの
    /// メッセージやセレクタ処理で加工中もtrueを返す。
    /// </summary>
    protected bool IsPlayAllEventNowPlaying()
    {
        // Runs PlayAll first so t[3] is current, then reports true if events were processed or
        // some UI is holding the event flow.
        IsPlayAllEvent(); // イベント処理データ読めるだけ読む
        return IsEventPlaying() || IsStopEventPlayng();
    }

    /// <summary>
    /// アイテムリストを表示する
    /// 状態:生成前
    /// </summary>
    /// <param name="_itemID">結果の格納番号</param>
    /// <param name="_isBattle">戦闘か否か</param>
    /// <returns>アイテムリストを表示できたか</returns>
    protected bool OnItemList(int _itemID, bool _isBattle)
    {
        // Returns false without touching the list canvas when no item passes IsCheckItemKind;
        // otherwise the list is opened and the hard-key group is switched.
        UIManager uIMgr = SingletonMonoBehaviour<UIManager>.Instance;
        OriginalGameData opd = SingletonMonoBehaviour<OriginalGameData>.Instance;

        // アイテムリストのパーツを探す
        var m_list = uIMgr.GetUIChild<ScrollItemList>(UserUI.eUIKind.Canvas_List_Item, "ScrollView/Content");
        m_list.IsBattle = _isBattle; // 戦闘中かを設定する

        // アイテムリストの生成, リストビュー生成
        int len = opd.GetItemArrayLength();
        bool isItemHave = false;
        // Stops at the first item index the list accepts, so the scan only proves that at least
        // one row will appear.
        for (int i = 0; i < len; i++)
        {
            // ×になるようなアイテムは最初からリストに表示しない。
            if(m_list.IsCheckItemKind(i)){
                isItemHave = true;
                break;
            }
        }
        if (!isItemHave)
        {
            // 所持が１つもなかったらOFF
            Evt.SetSystemMessage(false, "还没有获得道具", true, 0.3f, 0, -1);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(SingletonMonoBehaviour<SeList>.Instance.CanselSe.GetName(), 0f);
            return false;
        }
        
        uIMgr.SetUIActive(UserUI.eUIKind.Canvas_List_Item, true);
        // The list is built and the text box cleared with -1 before any row is highlighted, and
        // the use button starts hidden until a row is chosen twice in battle.
        m_list.CreateList(-1);
        SetItemListText(-1, false);
        SetItemListButtonActive(false);

        // The slot holds -1 until the next frame, when the start node is highlighted and its
        // number stored; if the list has no start node it stays -1 and no selection is applied.
        exData[_itemID] = -1;
        StartCoroutine(Util.DelayMethodFrame(1, () =>
        {
            exData[_itemID] = SetInitListStartSelect(m_list);
            if (exData[_itemID] != -1)
            {
                ItemListSelect(_itemID, exData[_itemID], -1);
            }
        }));

        // Records the back and front windows as the inside area, so a click outside both after the
        // short wait is read as closing the list by BackItemList.
        CreateListRect(2);
        SetListRect(0, uIMgr.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_List_Item, "BackWindow"));
        SetListRect(1, uIMgr.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_List_Item, "Window"));

        // 連打キャンセル処理のため、Enterキーを無効にする
        SingletonMonoBehaviour<HardKeyManager>.Instance.SetGroup(eHardKeyButtonKind.Common_Item_List);


        return true;
    }

    /// <summary>
    /// アイテムリスト削除
    /// </summary>
    protected void OffItemList()
    {
        UIManager uIMgr = SingletonMonoBehaviour<UIManager>.Instance;
        // Removes the rows before deactivating the canvas.
        uIMgr.GetUIChild<ScrollItemList>(UserUI.eUIKind.Canvas_List_Item, "ScrollView/Content").RemoveList();
        uIMgr.SetUIActive(UserUI.eUIKind.Canvas_List_Item, false);
    }

    /// <summary>
    /// アイテムリストで選択が変更された時
    /// </summary>
    /// <param name="_itemID">格納場所</param>
    /// <param name="_newID"></param>
    /// <param name="_oldID"></param>
    protected void ItemListSelect(int _itemID, int _newID, int _oldID)
    {
        // Stores the new row, refreshes the description for it, then moves the flash highlight
        // from _oldID to the new row.
        exData[_itemID] = _newID;
        SetItemListText(exData[_itemID], false);
        SetListSelectImageData(SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<ScrollItemList>(UserUI.eUIKind.Canvas_List_Item, "ScrollView/Content"), exData[_itemID], _oldID);
    }

    /// <summary>
    /// アイテムリストの表示を処理する
    /// </summary>
    /// <param name="_itemID">アイテムリストで選んだ番号の格納先データ</param>
    /// <param name="_isBattle">戦闘中か</param>
    /// <param name="_isItemSelect">アイテムを選択したいか</param>
    /// <return>アイテムリストで何かの項目が選択されたか</return>
    protected bool SelectItemList(int _itemID, bool _isBattle, bool _isItemSelect = false)
    {
        UIManager uIMgr = SingletonMonoBehaviour<UIManager>.Instance;

        // A touch button selection comes first; when hard keys are enabled and the item-list group
        // is current, the hard-key cursor replaces it.
        int select = uIMgr.GetButtonEventSelect();

        // ハードキーでの選択を取得
        HardKeyManager hkMgr = SingletonMonoBehaviour<HardKeyManager>.Instance;
        if (hkMgr.IsCheckEnable() && hkMgr.IsCheckNowKey(eHardKeyButtonKind.Common_Item_List))
        {
            select = hkMgr.GetGroupButtonSelNumber();

            // A cursor still on the stored row counts as no input unless A was pressed this frame,
            // in which case the stored row is chosen again as a confirm.
            if(exData[_itemID] == select)
            {
                select = -1;
            }

            // 「0.決定」で選択しているもの決定。
            if (hkMgr.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                select = exData[_itemID];
            }
        }

        // select below zero means no tap and no key input this frame.
        if (select < 0)
        {
            return false; // 選択されなかったら終了
        }

        // Example outside battle: stored row 5 and a tap on 7 move the highlight to 7 and return
        // false; a second tap on 7 with _isItemSelect true reaches the final else and returns
        // true.
        if (exData[_itemID] != select || !_isItemSelect)
        {
            // 値を変更する、どこかをタップした直後
            if (_isBattle)
            {
                // In battle, moving to another row hides the use button again and returns true, so
                // the caller learns that input was handled.
                SetItemListButtonActive(false);
            }
            ItemListSelect(_itemID, select, exData[_itemID]);
            if (!_isBattle)
            {
                return false; // 続けて
            }
        }
        else if (_isBattle)
        {
            // 同じ場所をもう一度押して[はい][いいえ]の選択へ
            SetItemListButtonActive(true);
            SetItemListText(select, true);
            // Saves the list group in slot 0 before switching to the yes/no group, so
            // YesNoItemList can restore it when the answer is no.
            hkMgr.SetGroupSave(0);
            hkMgr.SetGroup(eHardKeyButtonKind.Common_Item_Sel);
        }
        else
        {
            // Reached only outside battle with the same row chosen again and _isItemSelect true,
            // so this returns true.
            return _isItemSelect; // アイテム選択を実行
        }
        return true;
    }

    /// <summary>
    /// アイテムリストの Yes and No 処理
    /// </summary>
    /// <param name="_itemID"></param>
    /// <param name="_isYes"></param>
    /// <returns>After running, call "OffItemList".</returns>
    protected bool YesNoItemList(int _itemID, ref bool _isYes)
    {
        UIManager uIMgr = SingletonMonoBehaviour<UIManager>.Instance;
        
        HardKeyManager hkMgr = SingletonMonoBehaviour<HardKeyManager>.Instance;

        // res turns true only when a hard-key A or B press produced an answer; up and down only
        // move the yes/no cursor.
        bool res = false;
        if (hkMgr.IsCheckEnable() && hkMgr.IsCheckNowKey(eHardKeyButtonKind.Common_Item_Sel))
        {
            if (hkMgr.GetInputAxis(eHardKeyKind.L_AxisU))
            {
                hkMgr.MoveGroup(-1);
            }
            else if (hkMgr.GetInputAxis(eHardKeyKind.L_AxisD))
            {
                hkMgr.MoveGroup(1);
            }
            else if (hkMgr.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                // The group reports whether a yes/no button is under the cursor and writes the
                // choice into _isYes.
                res = hkMgr.GetGroupButtonYesNo(ref _isYes);
            }
            else if (hkMgr.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                // B counts as an answered "no", which returns the player to the list.
                res = true;
                _isYes = false;
            }
        }
        // When a hard key already answered, the touch yes/no check is skipped by short-circuit
        // evaluation.
        if(res || uIMgr.IsButtonEventYesNo(ref _isYes))
        {
            if (_isYes)
            {
                // A yes closes the whole list; a no hides the buttons, restores the description of
                // the stored row and restores the saved hard-key group.
                OffItemList();
            }
            else
            {
                SetItemListButtonActive(false);
                SetItemListText(exData[_itemID], false);
                hkMgr.ResotreGroupSave();
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// アイテムリストのBack処理
    /// </summary>
    /// <returns>falseの場合:その他のキーを押したとき true:Back処理</returns>
    protected bool BackItemList()
    {
        HardKeyManager hkMgr = SingletonMonoBehaviour<HardKeyManager>.Instance;

        bool isInputKey = false;
        // B in the item-list group closes the list; when hard keys are disabled, B still closes it
        // and sets an input delay.
        if (hkMgr.IsCheckNowKey(eHardKeyButtonKind.Common_Item_List))
        { 
            if (SingletonMonoBehaviour<HardKeyManager>.Instance.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                isInputKey = true;
            }
        }
        else if(!hkMgr.IsCheckEnable() && hkMgr.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            isInputKey = true;
            hkMgr.SetInputKeyDelay();
        }

        // The outside-touch check runs last and only when neither the Back button nor a B press
        // matched.
        if (SingletonMonoBehaviour<UIManager>.Instance.GetButtonEventUnique() == UserUI.eButtonUniquType.Back || isInputKey || IsCheckListRect())
        {
            OffItemList();
            return true;
        }

        return false;
    }

    /// <summary>
    /// アイテムウインドウの文字を設定する
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_isUse"></param>
    protected void SetItemListText(int _id, bool _isUse)
    {
        // -1 clears name, count and holding label and shows the prompt text in the description
        // box.
        if(_id == -1)
        {   // 不正値か、選択決定してからリストを再び表示する時
            SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Name").text = string.Empty;
            SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Text").text = "请选择道具";
            SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Count").text = string.Empty;
            SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Have").text = string.Empty;
        }
        else
        {
            if (!_isUse)
            {
                SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Name").text = GetCreateItemListNameText(_id); ;
                SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Text").text = GetCreateItemListSelectText(_id);

                OriginalGameData opd = SingletonMonoBehaviour<OriginalGameData>.Instance;
                // When the second flag for this item is true, a fixed label replaces the count and
                // the holding label is emptied; otherwise the current count from GetItem is shown.
                if (opd.isItem[_id, 1] == true)
                {
                    // 無限なら壊れない表示にする
                    SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Count").text = "不会坏";
                    SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Have").text = string.Empty;
                }
                else
                {
                    SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Count").text = opd.GetItem(_id).ToString();
                    SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Have").text = "持有数";
                }
            }
            else
            {
                // The use mode keeps only the confirmation text built by GetCreateItemListUseText.
                SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Name").text = string.Empty;
                SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Text").text = GetCreateItemListUseText(_id);
                SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Count").text = string.Empty;
                SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_List_Item, "Window/Have").text = string.Empty;
            }
        }
    }
    /// <summary>
    /// アイテム名の取得
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    protected string GetCreateItemListNameText(int _id)
    {
        // Wraps column 0 of itemStr for this item in corner brackets.
        return "【" + SingletonMonoBehaviour<OriginalGameData>.Instance.itemStr[_id, 0] + "】";
    }
    /// <summary>
    /// アイテムリスト説明文の取得
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    protected string GetCreateItemListSelectText(int _id)
    {
        return SingletonMonoBehaviour<OriginalGameData>.Instance.itemStr[_id, 1];
    }
    /// <summary>
    /// アイテムの使用文の取得
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    protected string GetCreateItemListUseText(int _id)
    {
        // Prefixes the bracketed name so the confirmation names the item.
        return GetCreateItemListNameText(_id) + " 要使用该道具吗？";
    }

    /// <summary>
    /// アイテムListにある使用ボタンの表示・非表示
    /// </summary>
    /// <param name="_isActive">表示・非表示</param>
    protected void SetItemListButtonActive(bool _isActive)
    {
        // Toggles the child named Button of the item list canvas.
        SingletonMonoBehaviour<UIManager>.Instance.SetUIChildActive(UserUI.eUIKind.Canvas_List_Item, "Button", _isActive);
    }

    /// <summary>
    /// 技リストを表示する
    /// 状態:生成前
    /// </summary>
    /// <param name="_skillID">結果の格納場所</param>
    /// <param name="_charID">キャラクター番号</param>
    /// <param name="_isBattle">戦闘か否か</param>
    /// <return>技リストを表示できたか</return>
    protected bool OnSkillList(int _skillID, bool _isBattle, int _charID, int _charImageNum, bool _isSilence = false)
    {
        UIManager uIMgr = SingletonMonoBehaviour<UIManager>.Instance;
        OriginalGameData opd = SingletonMonoBehaviour<OriginalGameData>.Instance;

        // Skill data for this character image is refreshed before the scan, so the learned check
        // uses current values.
        opd.SetPlayerSkillData(_charImageNum); // 技更新

        // 覚えている技が一つもなかったら技リストを表示しない
        int length = 10;
        bool isAnySkillLearned = false;
        for (int i = 0; i < length; i++)
        {
            if(opd.btSK_PL[_charImageNum, i, 0] >= 0)
            {
                isAnySkillLearned = true;
                break;
            }
        }
        if (!isAnySkillLearned)
        {
            // 所持が１つもなかったらOFF
            Evt.SetSystemMessage(false, "还没有学会技能", true, 0.3f, 0, -1);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(SingletonMonoBehaviour<SeList>.Instance.CanselSe.GetName(), 0f);
            return false;
        }

        // Canvasをアクティブにしてtextの値を取得し、キャラクター画像のサイズを３倍に変更する
        uIMgr.SetUIActive(UserUI.eUIKind.Canvas_Battle_Skill, true);
        // Text is cleared before the portrait is set; _charImageNum picks the sprite and skill
        // rows, while _charID picks the title name from charStr.
        SetSkillListText(-1, -1);
        var image = uIMgr.GetUIChild<Image>(UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/Player");
        image.sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.PartySprite[_charImageNum];
        image.SetNativeSize();
        // Example: a 32×48 sprite becomes a 96×144 image after SetNativeSize and the threefold
        // sizeDelta.
        image.rectTransform.sizeDelta = new Vector2(image.sprite.rect.width * 3, image.sprite.rect.height * 3);

        // 技リストのパーツを探す
        var m_list = uIMgr.GetUIChild<ScrollSkillList>(UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/List/ScrollView/Content");
        m_list.IsBattle = _isBattle; // 戦闘中かを設定する
        m_list.IsSilence = _isSilence; // 封印中かを設定する

        // 技リストの生成, リストビュー生成
        m_list.CreateList(_charImageNum);
        uIMgr.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/Title").text = opd.charStr[_charID, 0] + "的技能";

        // ★1回目と2回目以降で初期化時に選ばれている値が違ったのでフレームを待つ
        exData[_skillID] = -1;
        StartCoroutine(Util.DelayMethodFrame(1, () => {
            if (_isBattle)
            {
                // In battle each row flashes both its own Image and the child named Ready,
                // matching what SkillListSelect highlights later.
                exData[_skillID] = SetInitListStartSelect(m_list, (ButtonAnimation _button) => { return new Image[]{ 
                    _button.gameObject.GetComponent<Image>(), 
                    _button.transform.Find("Ready").gameObject.GetComponent<Image>() }; });
            }
            else
            {
                exData[_skillID] = SetInitListStartSelect(m_list);
            }

            // Called even when no start node exists; with -1 it skips the highlight and only
            // clears the text.
            SkillListSelect(_skillID, exData[_skillID], -1, _isBattle, _charID);
        }));
        // Outside-touch rectangles are recorded only in battle, and SelectSkillList tests them
        // only in battle too.
        if (_isBattle)
        {
            CreateListRect(2);
            SetListRect(0, uIMgr.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image"));
            SetListRect(1, uIMgr.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Battle_Skill, "Menu"));
        }

        // 連打キャンセル処理のため、Enterキーを無効にする
        SingletonMonoBehaviour<HardKeyManager>.Instance.SetGroup(eHardKeyButtonKind.Common_Skill_List);

        return true;
    }

    /// <summary>
    /// 技リストを削除する
    /// </summary>
    protected void OffSkillList()
    {
        UIManager uIMgr = SingletonMonoBehaviour<UIManager>.Instance;
        // Clears the text before removing rows and deactivating the canvas, then resets button
        // state through InitButton.
        SetSkillListText(-1, -1);       // 技説明文をクリア
        uIMgr.GetUIChild<ScrollSkillList>(UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/List/ScrollView/Content").RemoveList();   // 技リストを削除する
        uIMgr.SetUIActive(UserUI.eUIKind.Canvas_Battle_Skill, false);   // Canvasを非アクティブにする
        uIMgr.InitButton();
    }

    /// <summary>
    /// 技リストで選択されている技が変更された時
    /// </summary>
    /// <param name="_skillID">保存場所</param>
    /// <param name="_newID"></param>
    /// <param name="_oldID"></param>
    /// <param name="_charID"></param>
    protected void SkillListSelect(int _skillID, int _newID, int _oldID, bool _isBattle, int _charID)
    {
        // Highlight changes only for a real row; SetSkillListText still runs with -1 to clear the
        // text.
        exData[_skillID] = _newID;
        if (exData[_skillID] != -1)
        {
            if (_isBattle)
            {
                SetListSelectImageData(SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<ScrollSkillList>(UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/List/ScrollView/Content"), exData[_skillID], _oldID, (ButtonAnimation _button) => { return new Image[]{
                    _button.gameObject.GetComponent<Image>(),
                    _button.transform.Find("Ready").gameObject.GetComponent<Image>()}; });
            }
            else
            {
                SetListSelectImageData(SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<ScrollSkillList>(UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/List/ScrollView/Content"), exData[_skillID], _oldID);
            }
        }
        SetSkillListText(_charID, exData[_skillID]);
    }

    /// <summary>
    /// 技リストの表示を処理する
    /// 状態3:表示中
    /// </summary>
    /// <param name="_charID">キャラクター番号</param>
    /// <param name="_skillID">技リストで選んだ番号</param>
    /// <return>戻り値は以下の3つ
    /// 技を使用(Skill_Use)
    /// キャンセル(None)
    /// 戻る(Back) </return>
    protected UserUI.eButtonUniquType SelectSkillList(int _skillID, bool _isBattle, int _charID, bool _isSilence, int _battleNum = -1)
    {
        UIManager uIMgr = SingletonMonoBehaviour<UIManager>.Instance;
        // Back (button or B) is checked before any selection, so it wins over a tap in the same
        // frame.
        UserUI.eButtonUniquType buttonUnique = uIMgr.GetButtonEventUnique();

        OriginalGameData opd = SingletonMonoBehaviour<OriginalGameData>.Instance;

        // ハードキーでの選択を取得
        HardKeyManager hkMgr = SingletonMonoBehaviour<HardKeyManager>.Instance;

        // 押されたボタンに応じて処理を場合わけ
        if (buttonUnique == UserUI.eButtonUniquType.Back || hkMgr.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            hkMgr.SetInputKeyDelay();
            OffSkillList();
            return UserUI.eButtonUniquType.Back;
        }

        int select = uIMgr.GetButtonEventSelect();
        // Unlike SelectItemList, this override does not check which hard-key group is current,
        // only that hard keys are enabled.
        if (hkMgr.IsCheckEnable())
        {
            select = hkMgr.GetGroupButtonSelNumber();

            if (exData[_skillID] == select)
            {
                select = -1;
            }

            // 「0.決定」で選択しているもの決定。
            if (hkMgr.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                select = exData[_skillID];
            }
        }

        // 何も処理しない
        if (select < 0)
        {
            // In battle, a frame with no selection and a click outside both recorded rectangles
            // closes the list as Back.
            if(_isBattle && IsCheckListRect())
            {
                OffSkillList();
                return UserUI.eButtonUniquType.Back;
            }
            return UserUI.eButtonUniquType.None;
        }

        // A different row only moves the highlight; the same row again is a use request.
        if (exData[_skillID] != select)
        {
            SkillListSelect(_skillID, select, exData[_skillID], _isBattle , _charID);
        }
        else if (_isBattle && !_isSilence && opd.btSK_PL[_battleNum, opd.GetBattleSkillDataID(eCharacterType.Player, _battleNum, exData[_skillID]), 2] == 1)
        {
            // 戦闘中且つ封印中でない 且つ 使用可能な技か
            OffSkillList();
            return UserUI.eButtonUniquType.Skill_Use;
        }

        return UserUI.eButtonUniquType.None;
    }

    /// <summary>
    /// 技説明文の表示設定
    /// </summary>
    /// <param name="_charID"></param>
    /// <param name="_id"></param>
    protected void SetSkillListText(int _charID, int _id)
    {
        UIManager uIMgr = SingletonMonoBehaviour<UIManager>.Instance;
        OriginalGameData opd = SingletonMonoBehaviour<OriginalGameData>.Instance;

        // -1 empties all four menu fields; otherwise name, effect, flag label and limit text are
        // filled for the skill.
        if (_id == -1)
        {
            // 不正値か、選択して決定してからリストを再び表示する時
            uIMgr.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Name").text = string.Empty;
            uIMgr.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Effect").text = string.Empty;
            uIMgr.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Flag").text = string.Empty;
            uIMgr.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Limit").text = string.Empty;
        }
        else
        {
            uIMgr.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Name").text = GetCreateSkillName(_id); ;
            uIMgr.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Effect").text = GetCreateSkillEf(_id);
            uIMgr.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Flag").text = GetCreateSkillFlg(_id);
            uIMgr.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Limit").text = GetCreateSkillLimit(_charID, _id);
        }
    }
    /// <summary>
    /// 選択位置のデータを元に、描画を変更する
    /// </summary>
    /// <param name="_ctrl"></param>
    /// <param name="_newID"></param>
    /// <param name="_oldID"></param>
    /// <param name="_multiEntryAction">selectEntryを複数やる時にセットする</param>
    protected void SetListSelectImageData(ScrollController _ctrl, int _newID = -1, int _oldID = -1, Func<ButtonAnimation, Image[]> _multiEntryAction = null)
    {
        // 選択されているIDを更新
        _ctrl.NowSelectID = _newID;

        // Each ID is reset to -1 once handled, and the loop breaks at the next node after both are
        // handled. Example: old 2 and new 5 turn off row 2, turn on row 5, then stop.
        foreach (Transform node in _ctrl.NodeList)
        {
            if (_oldID == -1 && _newID == -1)
            {
                break;
            }

            var button = node.GetComponent<ButtonAnimation>();
            // Removal runs before entry on the same node, so passing equal old and new IDs
            // restarts the highlight on that row.
            if (_oldID != -1 && button.SelectNumber == _oldID)
            {
                // 元あった場所の色情報を元に戻す
                button.RemoveFlashManager(false);
                _oldID = -1;
            }

            if (_newID != -1 && button.SelectNumber == _newID)
            {
                if (_multiEntryAction == null)
                {
                    button.EntryFlashManager();
                }
                else
                {
                    button.EntryFlashManager(_multiEntryAction(button));
                }
                _newID = -1;
            }
        }
    }
    /// <summary>
    /// リストを生成した後の最初の選択位置を設定する
    /// </summary>
    /// <param name="_ctrl"></param>
    /// <param name="_multiEntryAction">selectEntryを複数やる時にセットする</param>
    protected int SetInitListStartSelect(ScrollController _ctrl, Func<ButtonAnimation, Image[]> _multiEntryAction = null)
    {
        // Returns -1 when the controller has no start node; otherwise the node is highlighted, set
        // as the UIManager's list selection object and its number returned.
        GameObject go = _ctrl.GetStartNodeObject();
        int selectNumber = -1;
        if (go != null) 
        {
            var button = go.GetComponent<ButtonAnimation>();
            if (_multiEntryAction == null)
            {
                button.EntryFlashManager();
            }
            else
            {
                button.EntryFlashManager(_multiEntryAction(button));
            }
            SingletonMonoBehaviour<UIManager>.Instance.ButtonSelectListObject = go;
            selectNumber = button.SelectNumber;
        } 

        return selectNumber;
    }
    /// <summary>
    /// 技名の取得
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    protected string GetCreateSkillName(int _id)
    {
        return "【" + SingletonMonoBehaviour<OriginalGameData>.Instance.skillStr[_id, 0] + "】";
    }
    /// <summary>
    /// 技の効果文の取得
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    protected string GetCreateSkillEf(int _id)
    {
        return SingletonMonoBehaviour<OriginalGameData>.Instance.skillStr[_id, 1];
    }
    /// <summary>
    /// 技の特殊表示の取得
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    protected string GetCreateSkillFlg(int _id)
    {
        OriginalGameData opd = SingletonMonoBehaviour<OriginalGameData>.Instance;
        // Column 8 of the skill data indexes skillFlagStr, whose column 0 is the shown label.
        int skflg = opd.skillData[_id, 8];
        return opd.skillFlagStr[skflg, 0];
    }
    /// <summary>
    /// 技生成が加工をもっている時
    /// 残り回数などを検出
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    protected string GetCreateSkillFlgCount(int _id)
    {
        OriginalGameData opd = SingletonMonoBehaviour<OriginalGameData>.Instance;
        int count = 0, limit = 0;
        opd.GetSkilFlagCount(opd.skillData[_id, 8], ref count, ref limit);

        // -1 for both values yields an empty string; otherwise count 2 and limit 5 give "2/5".
        if (count == -1 && limit == -1)
        {
            return string.Empty;
        }
        else
        {
            return count + "/" + limit;
        }
    }
    /// <summary>
    /// 技生成が加工をもっている時
    /// 回数制限加工などの種類
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    protected string GetCreateSkillLimit(int _charID, int _id)
    {
        OriginalGameData opd = SingletonMonoBehaviour<OriginalGameData>.Instance;
        int skflg = opd.skillData[_id, 8];
        string txt = string.Empty;
        // Column 7 of the flag row picks the template and column 8 fills its placeholder. Example:
        // kind 2 with value 3 puts 3 in the second template.
        switch (opd.skillFlagData[skflg, 7])
        {
            // Kind 0 returns its label directly without any replacement.
            case 0: // 呪文が習得上限を持っていない場合
                return "无";
            case 1: // 特殊効果が使用回数制限付きの場合
                txt = "使用次数：[値]次";
                break;
            case 2: // 特殊効果がインターバルをもっている場合
                txt = "冷却时间：[値]回合";
                break;
            case 3: // 特殊効果が持続時間をもっている場合
                txt = "持续时间：[値]回合";
                break;
        }
        // A kind other than 0 to 3 leaves txt empty, and Replace on an empty string returns an
        // empty string.
        return txt.Replace("[値]", opd.skillFlagData[skflg, 8].ToString());
    }
    #endregion

    #region 領域外タッチ判定

    /// <summary>
    /// listRectの配列
    /// </summary>
    private Rect[] ___listRect;

    /// <summary>
    /// 描画完了の待ち時間
    /// </summary>
    private float ListRectWait;

    private void CreateListRect(int _length)
    {
        ___listRect = null;
        // Replaces any previous rectangles, so each list open starts with a fresh set sized by
        // _length.
        ___listRect = new Rect[_length];
    }

    private void SetListRect(int _index, RectTransform _rect)
    {
        // x and y are zeroed before the size is set, and the center assignment then moves the
        // rectangle while keeping that size.
        ___listRect[_index].x = 0; // 横は最左が原点
        ___listRect[_index].y = 0;

        // Converts canvas size to screen pixels. Example: sizeDelta 400×300 with a rate of (2, 2)
        // gives an 800×600 rectangle.
        ___listRect[_index].width = _rect.sizeDelta.x * Util.GetRealScreenRate().x; // キャンバスの大きさを画面の大きさを倍率として乗算。
        ___listRect[_index].height = _rect.sizeDelta.y * Util.GetRealScreenRate().y;
        // Shifts from the pivot to the center: pivot (0.5, 0.5) puts the center at position, and
        // pivot (0, 0) with width 800 and height 600 moves it by (400, 300).
        ___listRect[_index].center = new Vector2(_rect.position.x + (___listRect[_index].width * 0.5f - ___listRect[_index].width * _rect.pivot.x),  // canvasの座標はpivotの位置が基準
                                    _rect.position.y + (___listRect[_index].height * 0.5f - ___listRect[_index].height * _rect.pivot.y));
        // Starts a 0.15 second window in which IsCheckListRect ignores clicks, so the click that
        // opened the list does not close it.
        ListRectWait = Time.time + 0.15f;
    }

    /// <summary>
    /// listRect領域外タッチを検出する。
    /// </summary>
    /// <returns></returns>
    private bool IsCheckListRect()
    {
        // During the wait after SetListRect, clicks are not read as outside touches.
        if (ListRectWait > Time.time)
        {
            // 描画待ち終了前
            return false;
        }

        TouchManager tMgr = SingletonMonoBehaviour<TouchManager>.Instance;
        if(!tMgr.GetTouch(TouchManager.eTouchState.Clicked))
        {
            // タッチしていない
            return false;
        }

        // Requires CreateListRect to have run; true only when a click happened and lies inside
        // none of the recorded rectangles.
        int length = ___listRect.Length;
        for (int i = 0; i < length; i++)
        {
            if(tMgr.GetTouch(TouchManager.eTouchState.Clicked, ___listRect[i]))
            {
                // リストの領域内をタッチしているなら終了
                return false;
            }
        }

        return true;
    }

    #endregion
}
