/*
 * Drives a confirmation dialog on the hero-point canvas. It asks whether to spend gold or ★ on an
 * action, or, in show-only mode, whether to watch a video ad to earn ★. Set stores the request,
 * shows the matching window and text, saves and switches the hard-key group, and starts an input
 * lockout timer. The caller then polls Proc, which returns false once no dialog is running. Proc
 * reads touch or hard-key input, handles the shop sub-dialog, runs the Yes/No callbacks, and ends
 * through EndProc, which hides the canvas, restores the key group and, for events, sets the jump
 * number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConsumeCheckUI : MonoBehaviour
{
    #region CONST
    //アクションの種類
    public const int CONSUME_AC_KIND_TREASURE = 0;  //宝箱
    public const int CONSUME_AC_KIND_GATE = 1;      //扉
    public const int CONSUME_AC_KIND_REC = 2;       //回復
    public const int CONSUME_AC_KIND_BT = 3;        //クリティカル
    public const int CONSUME_AC_KIND_REVIVAL = 4;   //復活
    public const int CONSUME_AC_KIND_EXP = 5;       //EXP獲得
    /// <summary>
    /// Only this kind sets IsShowOnly in Set. That swaps the default window for the ad window, and
    /// Proc then plays an ad on Yes instead of spending and ending.
    /// </summary>
    public const int CONSUME_AC_KIND_SHOW_ONLY = 6; //Showのみ
    //消費UI関連
    const string CONSUME_TEXT_RE_TYPE = "【種類】";       //置換文字
    /// <summary>
    /// Placeholder tokens are filled with string.Replace, which replaces every occurrence, so a
    /// token used twice in a template is filled in both places.
    /// </summary>
    const string CONSUME_TEXT_RE_VALUE = "【消費】";      //置換文字
    const string CONSUME_TEXT_RE_ACTION = "【実行】";     //置換文字
    const string CONSUME_TEXT_RE_NOW = "【所持】";        //置換文字
    const string CONSUME_TEXT = "【種類】 を 【消費】 消費して\n【実行】\n所持【種類】：【所持】"; //非Showのテキスト
    const string CONSUME_VAL_TEXT_GOLD = "GOLD";          //消費タイプのテキストGOLD
    const string CONSUME_VAL_TEXT_HRP = "<color=#FFFF00> ★</color>"; //消費タイプのテキストHRP
    const string CONSUME_AC_TEXT_TREASURE = "宝箱を開けますか？"; //アクションのテキストTREASURE
    const string CONSUME_AC_TEXT_GATE = "扉を開けますか？";       //アクションのテキストGATE
    const string CONSUME_AC_TEXT_REC = "HPを全回復しますか？";    //アクションのテキストREC
    const string CONSUME_AC_TEXT_BT = "次の攻撃をクリティカルにしますか？"; //アクションのテキストBT
    const string CONSUME_AC_TEXT_REVIVAL = "復活しますか？\n使用したアイテムなどは全て引き継がれます"; //アクションのテキストREVIVAL
    const string CONSUME_AC_TEXT_EXP = "もう１度 EXP と GOLD を入手しますか？"; //アクションのテキストEXP

    const string SHOW_ONLY_TEXT = "動画広告を見て<color=#FFFF00> ★ </color>をゲットしますか？\n（<color=#FFFF00>★ </color>の所持数が30未満のとき実行可能）\n所持<color=#FFFF00> ★</color>：【所持】";
    /// <summary>
    /// Child paths under the Canvas_HeroPoint UI, resolved by the cached accessors below; they must
    /// match that canvas's hierarchy.
    /// </summary>
    const string DEF_WINDOW_PATH = "Window";
    const string DEF_TEXT_PATH = "Window/Text";
    const string DEF_YES_PATH = "Window/Yes";
    const string DEF_NO_PATH = "Window/No";
    const string SHOW_ONLY_WINDOW_PATH = "ShowOnly";
    const string SHOW_ONLY_TEXT_PATH = "ShowOnly/Text";
    const string SHOW_ONLY_YES_PATH = "ShowOnly/Yes";
    const string SHOP_PATH = "Shop";
    const string CHARGE_PATH = "Shop/Charge";
    const string SHOP_DIALOG_PATH = "ShopDialog";
    #endregion

    /// <summary>
    /// Set adds this to Time.time to get WaitTime, and Proc ignores all input until then; e.g. with
    /// 3, a dialog opened at t=10 accepts choices from t=13.
    /// </summary>
    [SerializeField] float SelectWaitTime = 3;    //ボタンを押してから無視する時間
    /// <summary>
    /// Padding added to the text's preferred size when SetDefText resizes the default window.
    /// </summary>
    [SerializeField] float WindowCorrectWidth = 100;  //テキストのウィンドウ補正横
    [SerializeField] float WindowCorrectHeight = 50;  //テキストのウィンドウ補正高さ

    /// <summary>
    /// True from Set until EndProc; while it is false, Proc returns false and BuyDelAds does
    /// nothing.
    /// </summary>
    [NonSerialized] public bool IsProc;        //Proc中かどうかのフラグ
    /// <summary>
    /// When true, EndProc forwards the selection to the event as a jump number, and EventCheck
    /// touches the event on every waiting frame.
    /// </summary>
    [NonSerialized] public bool IsEvent;       //イベント中かどうかのフラグ
    /// <summary>
    /// While true, Proc handles only the shop dialog's Yes/No and skips the main selection.
    /// </summary>
    bool IsShopGoDialog;  //ГР購入Dialog表示中フラグ
    bool IsShowOnly;      //Showのみかどうか
    /// <summary>
    /// Cost compared with GetValueNow to enable Yes, and subtracted when a non-show dialog ends
    /// with Yes.
    /// </summary>
    int Value;            //消費する値
    /// <summary>
    /// 29 reads and spends UserGold, and 31 reads and spends HeroPoint and enables the shop. Any
    /// other value gives an empty name and a held amount of 0.
    /// </summary>
    int ValueKind;        //値の種類
    int ActionKind;       //アクションの種類
    float WaitTime;       //選択受付までの間隔
    /// <summary>
    /// Proc invokes YesAction on selection 0 and NoAction on any other non-negative selection; both
    /// are cleared when the dialog ends.
    /// </summary>
    Action YesAction;     //YESボタンに紐づけられたアクション
    Action NoAction;      //NOボタンに紐づけられたアクション

    //アクセスする関数
    #region NOptimization
    RectTransform ShopCtrl
    {
        get
        {
            // Looks the node up through UIManager once and caches it. The lookup repeats only when
            // the cached reference compares null, as it does after the Unity object is destroyed.
            if (this.___shopCtrl == null)
            {
                this.___shopCtrl = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_HeroPoint, SHOP_PATH);
            }
            return this.___shopCtrl;
        }
    }
    RectTransform ___shopCtrl;

    Button ChargeButton
    {
        get
        {
            if (this.___chargeButton == null)
            {
                this.___chargeButton = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Button>(UserUI.eUIKind.Canvas_HeroPoint, CHARGE_PATH);
            }
            return this.___chargeButton;
        }
    }
    Button ___chargeButton;

    RectTransform ShopDialog
    {
        get
        {
            if (this.___shopDialog == null)
            {
                this.___shopDialog = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_HeroPoint, SHOP_DIALOG_PATH);
            }
            return this.___shopDialog;
        }
    }
    RectTransform ___shopDialog;

    RectTransform DefWindow
    {
        get
        {
            if (this.___defWindow == null)
            {
                this.___defWindow = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_HeroPoint, DEF_WINDOW_PATH);
            }
            return this.___defWindow;
        }
    }
    RectTransform ___defWindow;

    Text DefText
    {
        get
        {
            if (this.___defText == null)
            {
                this.___defText = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_HeroPoint, DEF_TEXT_PATH);
            }
            return this.___defText;
        }
    }
    Text ___defText;

    Button DefYes
    {
        get
        {
            if (this.___defYes == null)
            {
                this.___defYes = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Button>(UserUI.eUIKind.Canvas_HeroPoint, DEF_YES_PATH);
            }
            return this.___defYes;
        }
    }
    Button ___defYes;

    RectTransform ShowOnlyWindow
    {
        get
        {
            if (this.___showOnlyWindow == null)
            {
                this.___showOnlyWindow = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_HeroPoint, SHOW_ONLY_WINDOW_PATH);
            }
            return this.___showOnlyWindow;
        }
    }
    RectTransform ___showOnlyWindow;

    Text ShowOnlyText
    {
        get
        {
            if (this.___showOnlyText == null)
            {
                this.___showOnlyText = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_HeroPoint, SHOW_ONLY_TEXT_PATH);
            }
            return this.___showOnlyText;
        }
    }
    Text ___showOnlyText;

    Button ShowOnlyYes
    {
        get
        {
            if (this.___showOnlyYes == null)
            {
                this.___showOnlyYes = SingletonMonoBehaviour<UIManager>.Instance.GetUIChild<Button>(UserUI.eUIKind.Canvas_HeroPoint, SHOW_ONLY_YES_PATH);
            }
            return this.___showOnlyYes;
        }
    }
    Button ___showOnlyYes;
    #endregion

    //-------------------------------------
    // 初期化
    //-------------------------------------
    void Awake()
    {
        // Resets state on load so Proc returns false until Set opens a dialog.
        this.Initialize();
    }

    public void Initialize()
    {
        this.IsProc = false;
        this.IsEvent = false;
        this.IsShopGoDialog = false;
        this.IsShowOnly = false;
        this.Value = 0;
        // -1 matches no case in GetValueNow, GetValueName or GetActionText, so they yield 0 or an
        // empty string.
        this.ValueKind = -1;
        this.ActionKind = -1;
        this.WaitTime = 0;
        this.YesAction = null;
        this.NoAction = null;
    }

    //-------------------------------------
    // メンバセット
    // _isEvent     イベントから呼ばれたかどうか
    // _actionKind  アクションの種類
    // _value       消費する値
    // _valueKind   値の種類
    // _yes         YESボタンに紐づけられたアクション
    // _no          NOボタンに紐づけられたアクション
    //-------------------------------------
    public void Set(bool _isEvent, int _actionKind, int _value, int _valueKind,
        Action _yes = null, Action _no = null)
    {
        // IsProc is raised so Proc starts handling from its next call. Every field is overwritten,
        // so calling Set while a dialog is open replaces that dialog.
        this.IsProc = true;
        this.IsEvent = _isEvent;
        this.IsShopGoDialog = false;
        this.IsShowOnly = (_actionKind == ConsumeCheckUI.CONSUME_AC_KIND_SHOW_ONLY) ? true : false;
        this.Value = _value;
        this.ValueKind = _valueKind;
        this.ActionKind = _actionKind;
        this.YesAction = _yes;
        this.NoAction = _no;

        UIManager uiMan = SingletonMonoBehaviour<UIManager>.Instance;
        OriginalGameData gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;

        // The canvas is activated before its children are toggled, and the shop dialog is always
        // closed on open.
        uiMan.SetUIActive(UserUI.eUIKind.Canvas_HeroPoint, true);   //表示
        this.ShopDialog.gameObject.SetActive(false);
        // The shop panel shows only for a ★ cost (kind 31) when the player is not premium. The
        // charge button is toggled only in that case; otherwise it keeps its previous active
        // state.
        bool defShopActive = (this.ValueKind == 31 &&
            !gameData.IsPremium()) ? true : false;
        this.ShopCtrl.gameObject.SetActive(defShopActive);    //★消費かつ非プレミアム時のみショップ表示
        this.DefWindow.gameObject.SetActive(!this.IsShowOnly);  //非Show時にウィンドウを表示
        this.ShowOnlyWindow.gameObject.SetActive(this.IsShowOnly);  //Show時にウィンドウを表示
        if (defShopActive)
        {
            this.ChargeButton.gameObject.SetActive(!this.IsShowOnly);   //Show以外でチャージボタン表示
        }
        // Text is filled after the windows are toggled, and SetDefText reads the text's preferred
        // size to size the window.
        this.SetText();   //テキスト流し込み
    
        //操作指定
        HardKeyManager hardKeyMan = SingletonMonoBehaviour<HardKeyManager>.Instance;
        if (hardKeyMan.IsCheckEnable())
        {
            // Saves the current key group so EndProc can restore it; both saving and switching
            // happen only while IsCheckEnable is true.
            hardKeyMan.SetGroupSave();
            if (this.IsShowOnly)
            {
                hardKeyMan.SetGroup(eHardKeyButtonKind.Comon_Consume_ShowOnly);
            }
            else
            {
                hardKeyMan.SetGroup(eHardKeyButtonKind.Comon_Consume_Top);
            }
        }

        //時間の指定
        this.WaitTime = Time.time + this.SelectWaitTime;
    }


    //-------------------------------------
    // テキスト流し込み
    //-------------------------------------
    void SetText()
    {
        // Also passed to ShowAds as the callback, so held counts and button states refresh after
        // an ad.
        if(!this.IsShowOnly) this.SetDefText();
        else this.SetShowOnlyText();
    }

    //-------------------------------------
    // Def窓を整形
    //-------------------------------------
    void SetDefText()
    {
        // Tokens are filled in order: type name, cost, action prompt, type name again, held
        // amount. E.g. kind 29, cost 100, held 250 yields GOLD twice, 100, the prompt and 250.
        string result = "您要消耗【消費】颗【種類】\n【実行】\n现有【種類】数：【所持】";
        result = result.Replace(ConsumeCheckUI.CONSUME_TEXT_RE_TYPE, this.GetValueName());
        result = result.Replace(ConsumeCheckUI.CONSUME_TEXT_RE_VALUE, this.Value.ToString());
        result = result.Replace(ConsumeCheckUI.CONSUME_TEXT_RE_ACTION, this.GetActionText());
        result = result.Replace(ConsumeCheckUI.CONSUME_TEXT_RE_TYPE, this.GetValueName());
        result = result.Replace(ConsumeCheckUI.CONSUME_TEXT_RE_NOW, this.GetValueNow().ToString());
        this.DefText.text = result;

        // Yes is enabled only when the cost does not exceed the held amount; e.g. cost 3 with 2 ★
        // disables it. An unknown kind holds 0, so any positive cost disables Yes.
        this.DefYes.interactable = (this.Value <= this.GetValueNow()) ? true : false;  //値問題なければYESボタン有効
        // The window follows the rendered text size plus the serialized padding.
        this.DefWindow.sizeDelta = new Vector2(this.DefText.preferredWidth + this.WindowCorrectWidth,
            this.DefText.preferredHeight + this.WindowCorrectHeight);   //ウィンドウサイズ調整
        // The charge button is interactable only while HeroPoint is below 30, set on every refresh
        // even when the shop panel is hidden.
        this.ChargeButton.interactable = (SingletonMonoBehaviour<OriginalGameData>.Instance.HeroPoint < 30) ? true : false;
    }

    //所持値取得
    int GetValueNow()
    {
        // Reads the live amount on each call, so text refreshed after an ad or a purchase shows
        // the new value.
        switch(this.ValueKind)
        {
            case 29: return SingletonMonoBehaviour<OriginalGameData>.Instance.UserGold;
            case 31: return SingletonMonoBehaviour<OriginalGameData>.Instance.HeroPoint;
        }
        return 0;
    }

    
    string GetValueName()
    {
        // Name placed in the 【種類】 token; the ★ variant carries rich-text color markup.
        switch(this.ValueKind)
        {
            case 29: return ConsumeCheckUI.CONSUME_VAL_TEXT_GOLD;
            case 31: return ConsumeCheckUI.CONSUME_VAL_TEXT_HRP;
        }
        return string.Empty;
    }

    string GetActionText()
    {
        // Kinds without a prompt, SHOW_ONLY and -1 among them, leave an empty line in the
        // template.
        switch (this.ActionKind)
        {
            case ConsumeCheckUI.CONSUME_AC_KIND_TREASURE: return "打开此宝箱吗？";
            case ConsumeCheckUI.CONSUME_AC_KIND_GATE: return "打开这扇门吗？";
            case ConsumeCheckUI.CONSUME_AC_KIND_REC: return "回满HP吗？";
            case ConsumeCheckUI.CONSUME_AC_KIND_BT: return "使下次攻击必暴吗？";
            case ConsumeCheckUI.CONSUME_AC_KIND_REVIVAL: return "原地复活吗？\n使用过的道具效果等将全部保留";
            case ConsumeCheckUI.CONSUME_AC_KIND_EXP: return "再获得1次EXP和GOLD吗？";
        }
        return string.Empty;
    }

    //-------------------------------------
    // Show窓を整形
    //-------------------------------------
    void SetShowOnlyText()
    {
        // Only the held-amount token is replaced. The count comes from the kind given to Set, so
        // it shows HeroPoint only when ValueKind is 31.
        string result = "要看广告获取<color=#FFFF00> ★ </color>吗？\n（<color=#FFFF00>★ </color>的上限为30）\n现有<color=#FFFF00> ★</color>数：【所持】";
        result = result.Replace(ConsumeCheckUI.CONSUME_TEXT_RE_NOW, this.GetValueNow().ToString());
        this.ShowOnlyText.text = result;

        // Yes, which plays an ad, is allowed only while HeroPoint is below 30.
        this.ShowOnlyYes.interactable = (SingletonMonoBehaviour<OriginalGameData>.Instance.HeroPoint < 30) ? true : false;
    }

    //-------------------------------------
    // 処理
    // _evt   GEventクラスへの参照
    //-------------------------------------
    public bool Proc(UserLibrary.GEvent _evt)
    {
        // Returning false tells the caller the dialog has ended; every other path returns true.
        if (!this.IsProc) return false; //非処理中
        //selectTime経過してない場合
        if (this.WaitTime > Time.time)
        {
            // During the lockout, input is ignored and the event is held.
            this.EventCheck(_evt);
            return true;
        }

        UIManager uiMan = SingletonMonoBehaviour<UIManager>.Instance;
        // Touch selection from UIManager: 0 means Yes, a positive value No, and a negative value
        // nothing chosen. Hard keys may override it below.
        int selection = uiMan.GetButtonEventSelect();   //選択されているかどうか
        bool isBackKey = false; //バックキーによる終了
        HardKeyManager hardKeyMan = SingletonMonoBehaviour<HardKeyManager>.Instance;
        //横操作可能で
        if (hardKeyMan.IsCheckEnable())
        {
            //横操作してたら操作先グループを更新
            if (hardKeyMan.GetInputAxis(eHardKeyKind.L_AxisR))
            {
                // Left-stick right and left move focus through the current key group.
                hardKeyMan.MoveGroup(1);
            }
            else if (hardKeyMan.GetInputAxis(eHardKeyKind.L_AxisL))
            {
                hardKeyMan.MoveGroup(-1);
            }
            //ボタンがあったら処理
            if (hardKeyMan.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                // A takes the focused button's index as the selection.
                selection = hardKeyMan.GetGroupButtonSelNumber();
            }
            //戻るキーがあったら処理
            else if (hardKeyMan.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                // B maps to No, the same as pressing the No button.
                selection = 1;  //NOボタン指定
            }
        }
        //操作不可能なら
        else
        {
            //戻るキーがあったら処理
            if (hardKeyMan.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                // Without hard-key navigation, B still cancels. isBackKey also closes the shop
                // dialog branch below, and a key delay is applied.
                selection = 1;  //NOボタン指定
                isBackKey = true;
                hardKeyMan.SetInputKeyDelay();   //キーディレー補正
            }
        }

        //ГР購入Dialog表示中
        if (this.IsShopGoDialog)
        {
            // retSelect receives the shop dialog's answer. It stays false when only a back key
            // closed the dialog, so that case returns to the main dialog.
            bool retSelect = false;     //ГР購入Dialog
            bool isDialogClosed = false;    //ГР購入Dialogが閉じられたかどうか

            //決定
            if (hardKeyMan.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                // Reports whether a Yes/No button was focused and writes the answer into
                // retSelect.
                isDialogClosed = hardKeyMan.GetGroupButtonYesNo(ref retSelect);
            }
            //戻るならNOボタン指定
            else if (hardKeyMan.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                isDialogClosed = true;
                retSelect = false;
            }

            //バックキーによる戻るか、ボタンを押して戻った場合ならば
            if (isBackKey || isDialogClosed || uiMan.IsButtonEventYesNo(ref retSelect))
            {
                //YESならば有償通貨交換（決定ボタンを押したことで処理終了してしまったので関係のないアイテム指定）
                if (retSelect)
                {
                    // Yes opens the billing shop with the price-table item. IsShopGoDialog stays
                    // set, so the shop dialog remains open.
                    SingletonMonoBehaviour<Billing>.Instance.ShopStartUp((int)Billing.eBuyingItemCode.PriceTable);
                }
                //NOボタンならば戻る
                else
                {
                    // No closes the shop dialog and puts hard-key focus back on the main dialog's
                    // group.
                    this.IsShopGoDialog = false;
                    this.ShopDialog.gameObject.SetActive(false);
                    hardKeyMan.SetGroup(eHardKeyButtonKind.Comon_Consume_Top);
                }
            }
            // While the shop dialog is open, the main selection is never processed in this frame.
            this.EventCheck(_evt);
            return true;
        }
        
        //ボタン処理、ГРならば
        if (this.ValueKind == 31)
        {
            // Unique buttons are checked only for a ★ cost. This runs before the selection check,
            // so these buttons work even when no Yes/No is chosen.
            switch (uiMan.GetButtonEventUnique())
            {
                //動画を再生し表示物をアップデート
                case UserUI.eButtonUniquType.HeroPointCharge:
                    // Plays an ad; ShowAds is handed SetText as its callback to refresh the
                    // display.
                    SingletonMonoBehaviour<UnityAds>.Instance.ShowAds(this.SetText);
                    break;
                case UserUI.eButtonUniquType.Billing_Shop:  //ГР購入Dialog起動
                    // From the next Proc call, input goes to the shop dialog branch above.
                    this.IsShopGoDialog = true;
                    this.ShopDialog.gameObject.SetActive(true);
                    hardKeyMan.SetGroup(eHardKeyButtonKind.Comon_Consume_ShopDialog);
                    break;
                case UserUI.eButtonUniquType.Billing_Check:  //課金
                    SingletonMonoBehaviour<Billing>.Instance.ShopStartUp((int)Billing.eBuyingItemCode.HeroPoint);
                    break;
            }
        }

        //ボタン選択されてなければここまで
        if (selection < 0)
        {
            // Nothing chosen yet, so the dialog stays open and the event is held.
            this.EventCheck(_evt);
            return true;
        }

        //YESなら追加アクション実行
        if (selection == 0)
        {
            // Callbacks run before EndProc and before the cost is taken, so a Yes callback still
            // sees the old amount.
            if (this.YesAction != null) this.YesAction();
        }
        //NOならば追加アクション実行
        else
        {
            if (this.NoAction != null) this.NoAction();
        }

        //Showでないならこの場で消費し、終了
        if (!this.IsShowOnly)
        {
            // EndProc runs before the deduction, and the cost is taken only on Yes and only for
            // kinds 29 and 31.
            this.EndProc(_evt, selection);
            //YESならば消費
            if (selection == 0)
            {
                switch (this.ValueKind)
                {
                    case 29:
                        SingletonMonoBehaviour<OriginalGameData>.Instance.UserGold -= this.Value;
                        break;
                    case 31:
                        SingletonMonoBehaviour<OriginalGameData>.Instance.HeroPoint -= this.Value;
                        break;
                }
            }
        }
        //Showならば動画再生し、表示物をアップデートして状態維持
        else
        {
            if (selection == 0)
            {
                // In show-only mode, Yes plays an ad and keeps the dialog and its callbacks alive
                // so the player can watch again; only No ends it.
                SingletonMonoBehaviour<UnityAds>.Instance.ShowAds(this.SetText);    //動画再生し、表示物をアップデート
                this.EventCheck(_evt);
                return true;
            }
            //NOならば処理終了
            else this.EndProc(_evt, selection);
        }

        //ローカル値解放
        this.YesAction = null;
        // Together with the line above, drops the callbacks once the dialog has ended; a later Set
        // supplies new ones.
        this.NoAction = null;

        return true;
    }

    //-------------------------------------
    // 処理終了
    // _evt  GEventクラス参照
    // _sel  選択
    //-------------------------------------
    void EndProc(UserLibrary.GEvent _evt, int _sel)
    {
        //Event処理ならイベントジャンプ
        if (this.IsEvent) _evt.SetJumpNumber(_sel);

        //終了処理
        this.IsProc = false;
        // The jump number set above is the selection, 0 for Yes. Hiding the canvas hides both
        // windows and the shop, and the key group saved by Set is restored only if checking is
        // enabled at this point.
        SingletonMonoBehaviour<UIManager>.Instance.SetUIActive(UserUI.eUIKind.Canvas_HeroPoint, false);
        HardKeyManager hardKeyMan = SingletonMonoBehaviour<HardKeyManager>.Instance;
        if (hardKeyMan.IsCheckEnable()) hardKeyMan.ResotreGroupSave();
    }

    //-------------------------------------
    // イベント中ならイベントを止める
    // _evt  GEventクラス参照
    //-------------------------------------
    void EventCheck(UserLibrary.GEvent _evt)
    {
        // Runs on every frame the dialog stays open, and only for event-driven dialogs, calling
        // ReverseNowEvent(2) each time.
        if (this.IsEvent) _evt.ReverseNowEvent(2);
    }

	// Show以外のウィンドウ消去
	public void BuyDelAds()
	{
		// Does nothing when no dialog is open.
		if(!this.IsProc){ return; }

		if(!this.IsShowOnly)
		{
			// For a cost dialog, only the shop panel is hidden and the dialog stays open.
			this.ShopCtrl.gameObject.SetActive(false);
		}else
		{
			// A show-only dialog is closed as No (selection 1) using the GEvent singleton instead
			// of a passed event. Its callbacks are dropped without running.
			this.EndProc(SingletonMonoBehaviour<UserLibrary.GEvent>.Instance, 1);

	        //ローカル値解放
	        this.YesAction = null;
	        this.NoAction = null;
		}
	}
}
