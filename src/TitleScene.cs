/*
 * Drives the title screen as a per-frame state machine: Update checks the init flag, a post-load
 * fade wait and a loading flag, then passes exData[I_TURN_STATE] to one TurnXxx handler, which
 * reads hard-key and UI button input and may change the state. Shared state lives in the
 * base-class arrays exData, exDataf and isEx, indexed by the constants below. LoadAfterInitSetting
 * must run before Update does anything, because it sets IS_INIT_SET. A start button passes through
 * an EULA check, an optional two-step save deletion, name input and a storage permission check
 * before LoadData hands ChangeFieldScene to the loading manager, which switches to the field
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Title 管理クラス
/// </summary>
public class TitleScene : BaseScene
{
    // EX宣言
    const int EX_INT_LEN    = 2;
    /// <summary>
    /// Sizes passed to InitEx in Awake; Init clears exactly this many entries of each array, so
    /// every index constant below must stay under its matching length.
    /// </summary>
    const int EX_FLOAT_LEN  = 2;
    const int EX_STR_LEN    = 0;
    const int EX_IS_LEN     = 6;
    
    // exData
    const int I_TURN_STATE   = 0;
    /// <summary>
    /// Holds the start button chosen on the Top menu as an int, so SaveInputButtonProc can act on
    /// it later, after the EULA dialog if one was shown.
    /// </summary>
    const int I_INPUT_BUTTON = 1;
    
    // exDataf
    const int F_LOAD_AFTER_FADE_WAIT   = 0;
    /// <summary>
    /// Both slots hold absolute deadlines in Time.realtimeSinceStartup seconds, not durations, so
    /// they keep running while Time.timeScale is 0: F_LOAD_AFTER_FADE_WAIT is when Update calls
    /// FadeOut, and F_TOUCH_SCREEN_FADE_TIME is the end of the current touch-prompt pulse.
    /// </summary>
    const int F_TOUCH_SCREEN_FADE_TIME = 1;
    
    // EXフラグ宣言
    const int IS_INIT_SET             = 0;
    /// <summary>
    /// IS_LOAD_START is set only in LoadData and is not cleared afterwards in this class, so the
    /// state machine stays stopped for the rest of the scene; IS_NEW_GAME_CHECK_AGAIN marks that
    /// the first of the two delete confirmations was accepted.
    /// </summary>
    const int IS_LOAD_AFTER_FADE_WAIT = 1;
    const int IS_LOAD_START           = 2;
    const int IS_TOUCH_SCREEN         = 3;
    const int IS_NEW_GAME_CHECK_AGAIN = 4;

    [Header("----- Load After -----")]
    [SerializeField] float LoadAfterFadeWait = 0.5f;
    [SerializeField] float LoadAfterFadeOutTime = 0.35f;
    
    [Header("----- Touch Screen -----")]
    [SerializeField] float          TouchScreenFadeTime = 1.0f;
    /// <summary>
    /// TouchScreenFadeTime is the length of one pulse of the touch prompt and must be above zero,
    /// since TurnTop divides by it; TouchScreenCurve maps pulse progress from 0 to 1 onto the
    /// prompt's CanvasGroup alpha.
    /// </summary>
    [SerializeField] AnimationCurve TouchScreenCurve    = new AnimationCurve();
    [Header("----- Input Field -----")]
    [SerializeField] InputField     NameField;
    /// <summary>
    /// Backing fields for the lazily filled properties at the end of the class; read them through
    /// those properties, which fill them on first use.
    /// </summary>
    OriginalGameData ___dt;
    UIManager        ___ui;
    HardKeyManager   ___hardKey;
    CanvasGroup      ___touchScreenGroup;
    Button           ___nameConfirm;
    Text             ___newGameCheckText;
    NewsLib ___newsCtrl;
    
    // 初期化
    void Awake()
    {
        // Base setup runs first, then InitEx sizes the shared arrays, and only after that can Init
        // write into them.
        base.Init();
        
        InitEx(EX_INT_LEN, EX_FLOAT_LEN, EX_STR_LEN, EX_IS_LEN);
        Init();
    }
    
    // 初期化
    void Init()
    {
        // EX初期化
        for(int i = 0; i < EX_INT_LEN; i++) exData[i] = 0;
        for(int i = 0; i < EX_FLOAT_LEN; i++) exDataf[i] = 0f;
        for(int i = 0; i < EX_IS_LEN; i++) isEx[i] = false;
        // Starting at Top means the first dispatch after LoadAfterInitSetting shows the touch
        // prompt.
        exData[I_TURN_STATE] = (int)eTurnState.Top;
    }
    
    // シーン開始直後に行う処理
    public void LoadAfterInitSetting(bool _isInit = true)
    {
        // BGM, the delayed fade and the news start only when _isInit is true; the EULA cancel path
        // calls this with false to reset the screen without them.
        if(_isInit) SingletonMonoBehaviour<AudioManager>.Instance.PlayBgm(SingletonMonoBehaviour<BgmList>.Instance.TitleBgm.GetName(), -1, -1);
        
        // EX初期化
        isEx[IS_INIT_SET] = true;
        isEx[IS_TOUCH_SCREEN] = true;
        // Starts the first prompt pulse now; TurnTop keeps rolling this deadline forward.
        exDataf[F_TOUCH_SCREEN_FADE_TIME] = Time.realtimeSinceStartup + TouchScreenFadeTime;
        
        if(dt.IsInitPlayUser())
        {
            ui.GetUIChild<Button>(UserUI.eUIKind.CanvasTitle, "ButtonSpace/Continue").gameObject.SetActive(false);
            RectTransform _newGameButton = ui.GetUIChild<RectTransform>(UserUI.eUIKind.CanvasTitle, "ButtonSpace/NewGame");
            _newGameButton.anchoredPosition = new Vector2(_newGameButton.anchoredPosition.x, 0);
        }
        if(!dt.NewGamePlus)
        {
            // These layout changes run on every call, the EULA-cancel reset included.
            ui.GetUIChild<Button>(UserUI.eUIKind.CanvasTitle, "ButtonSpace/NewGamePlus").gameObject.SetActive(false);
        }
        
        // フェードイン読み込み後適用
        if(_isInit)
        {
            isEx[IS_LOAD_AFTER_FADE_WAIT] = true;
            // The fade is set to black with zero duration now; Update waits for this deadline,
            // calls FadeOut once, and does nothing else before that.
            exDataf[F_LOAD_AFTER_FADE_WAIT] = Time.realtimeSinceStartup + LoadAfterFadeWait;
            Evt.SetFadeColor(Color.black);
            Evt.FadeIn(0f);
        }
        
        // The menu buttons stay hidden behind the touch prompt until TurnTop sees a click or a
        // key.
        ui.SetUIChildActive(UserUI.eUIKind.CanvasTitle, "ButtonSpace", false);
        ui.SetUIChildActive(UserUI.eUIKind.CanvasTitle, "TouchScreen", true);
        exData[I_TURN_STATE] = (int)eTurnState.Top;
        if(_isInit) NewsOn();
    }
    
    // スタート
    new void Start()
    {
        // The new modifier hides the base Start, so base.Start() is called explicitly to keep its
        // setup running before EulaInit.
        base.Start();
        EulaInit();
    }

    // 更新
    void Update()
    {
        // 初期設定が終わってなければ何もしない
        if(!isEx[IS_INIT_SET]) return;
        
        // フェードイン後ロード開始するまで
        if(isEx[IS_LOAD_AFTER_FADE_WAIT])
        {
            // Returns every frame until the deadline; in the frame it passes, FadeOut is called
            // once and Update goes on with the rest of its work in that same frame.
            if(exDataf[F_LOAD_AFTER_FADE_WAIT] > Time.realtimeSinceStartup) return;
            
            isEx[IS_LOAD_AFTER_FADE_WAIT] = false;
            
            Evt.FadeOut(LoadAfterFadeOutTime);
        }
        
        // Once LoadData has started loading, the title no longer reads input.
        if(isEx[IS_LOAD_START]) return;
        
        // シーン変更後の処理
        OnSceneChangeAfter();
        
        // While the hard-key manager reports it is waiting on a group set, input is skipped for
        // this frame.
        if(hardKey.IsGroupSetWaiting()) return;
        
        // フラグによって処理を分ける
        while(true)
        {
            // A handler returns true to end this frame's dispatch; false would run the switch
            // again at once with the possibly changed state. Every handler shown returns true, so
            // a state change takes effect on the next frame. A state with no case reaches the
            // break below and does nothing.
            switch(exData[I_TURN_STATE])
            {
                // Topの処理
                case (int)eTurnState.Top :
                if(TurnTop()) break;
                continue;
                
                // あたらしくはじめるか確認
                case (int)eTurnState.NewGameCheck :
                if(TurnNewGameCheck()) break;
                continue;
                
                // NameInput
                case (int)eTurnState.NameInput :
                if(TurnNameInput()) break;
                continue;
                
                // NameCheck
                case (int)eTurnState.NameCheck :
                if(TurnNameCheck()) break;
                continue;
                
                // EulaCheck
                case (int)eTurnState.EulaCheck :
                if(TurnEulaCheck()) break;
                continue;
                
                // New Game Plus
                case (int)eTurnState.NewGamePlus :
                if(TurnNewGamePlus()) break;
                continue;
                
                // ゲーム終了確認
                case (int)eTurnState.ExitCheck :
                if(TurnExitCheck()) break;
                continue;
                
                // Facebookへ移動
                case (int)eTurnState.Facebook :
                if(TurnFacebook()) break;
                continue;
                
                // 権限チェック
                case (int)eTurnState.PermissionCheck :
                if(TurnPermissionCheck()) break;
                continue;
            }
            break;
        }
    }
    
    //--------------------------------------------------
    // Top
    //--------------------------------------------------
    
    // ボタン入力後の処理
    void CheckInputButtonAfter(int _buttonKind)
    {
        // The choice is stored before any EULA dialog opens, so EulaProc can resume it through
        // SaveInputButtonProc.
        exData[I_INPUT_BUTTON] = _buttonKind;
        
        // eulaチェックを行う
        if(!IsEulaCheckAgree())
        {
            // IsEulaCheckAgree returns false when EulaLib does not report agreement, and the
            // choice is then acted on at once; when it returns true it has already opened the EULA
            // panel, and the state moves to EulaCheck.
            SaveInputButtonProc();
        }else{
            exData[I_TURN_STATE] = (int)eTurnState.EulaCheck;
        }
    }
    
    // SaveDataの行動状態処理
    void SaveInputButtonProc()
    {
        // Acts on the button stored in exData[I_INPUT_BUTTON]; any other value does nothing.
        switch((UserUI.eButtonUniquType)exData[I_INPUT_BUTTON])
        {
            case UserUI.eButtonUniquType.Title_Continue :
            LoadData();
            break;
            
            case UserUI.eButtonUniquType.Title_NewGame :
            // When IsInitPlayUser is false, New Game opens the two-step confirmation that ends in
            // DeleteSaveData; when it is true, New Game goes straight to name input.
            if(!dt.IsInitPlayUser())
            {
                exData[I_TURN_STATE] = (int)eTurnState.NewGameCheck;
                ui.SetUIActive(UserUI.eUIKind.CanvasTitle_NewGame_Check, true);
                NewGameCheckText.text = "这将删除現在的存档\n要从游戏最初开始游玩吗？";
                // Sets the first question and clears the second-step flag, so each opening of the
                // dialog starts at the first question.
                isEx[IS_NEW_GAME_CHECK_AGAIN] = false;
                hardKey.SetGroup(eHardKeyButtonKind.Title_NewGameCheck, 0, false, true, true);
            }else{
                InitNameInput();
            }
            break;
            
            case UserUI.eButtonUniquType.Title_NewGamePlus :
            exData[I_TURN_STATE] = (int)eTurnState.NewGamePlus;
            ui.SetUIActive(UserUI.eUIKind.Canvas_NewGamePlus, true);
            hardKey.SetGroup(eHardKeyButtonKind.Title_NewGamePlus, 0, false, true, true);
            break;
        }
    }
    
    // Turn：Top
    bool TurnTop()
    {
        // タッチスクリーン
        if(isEx[IS_TOUCH_SCREEN])
        {
            // When the pulse deadline has passed, it moves one period past the old deadline and
            // carries the overshoot over: with TouchScreenFadeTime 1.0, a deadline of 10.0 and now
            // at 10.2, the new deadline is 10.2 + 1.0 - 0.2 = 11.0.
            if(exDataf[F_TOUCH_SCREEN_FADE_TIME] <= Time.realtimeSinceStartup) exDataf[F_TOUCH_SCREEN_FADE_TIME] = Time.realtimeSinceStartup + TouchScreenFadeTime + (exDataf[F_TOUCH_SCREEN_FADE_TIME] - Time.realtimeSinceStartup);
            // Progress is 1 minus the remaining time over the period, so the curve is read from 0
            // to 1 in every pulse; in the example above 0.8 s remain and the curve is read at 0.2.
            TouchScreenGroup.alpha = TouchScreenCurve.Evaluate(1f - ((exDataf[F_TOUCH_SCREEN_FADE_TIME] - Time.realtimeSinceStartup) / TouchScreenFadeTime));
            
            // A click, any key or B hides the prompt, shows the menu buttons and selects the main
            // button group with 1 as its second argument.
            if(SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Clicked)
                || hardKey.GetInputKey(eHardKeyKind.AnyKey, eHardKeyInput.Down)
                || hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                isEx[IS_TOUCH_SCREEN] = false;
                ui.SetUIChildActive(UserUI.eUIKind.CanvasTitle, "ButtonSpace", true);
                ui.SetUIChildActive(UserUI.eUIKind.CanvasTitle, "TouchScreen", false);
                hardKey.SetGroup(eHardKeyButtonKind.Title_Main, 1, false, true, true);
            }
            // Returns before the menu is read, so the press that hides the prompt is not also
            // handled as a menu choice in this call.
            return true;
        }
        
        if(hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
        {
            hardKey.MoveGroup(-1, 0, false, true);
        }else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
        {
            hardKey.MoveGroup( 1, 0, false, true);
        }
        
        UserUI.eButtonUniquType _r_type = ui.GetButtonEventUnique();
        
        // A入力
        if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
        {
            // A replaces any UI button event with the button under the hard-key cursor.
            _r_type = hardKey.GetGroupButtonType();
        }
        
        switch(_r_type)
        {
            case UserUI.eButtonUniquType.Title_NewGame :
            // All three start buttons go through the same EULA check in CheckInputButtonAfter.
            CheckInputButtonAfter( (int)_r_type );
            break;
            
            case UserUI.eButtonUniquType.Title_Continue :
            CheckInputButtonAfter( (int)_r_type );
            break;
            
            case UserUI.eButtonUniquType.Title_NewGamePlus :
            CheckInputButtonAfter( (int)_r_type );
            break;

            case UserUI.eButtonUniquType.Title_Facebook :
            // The external page is opened one frame later through Util.DelayMethodFrame, not in
            // this frame, and the state stays Top.
            StartCoroutine(Util.DelayMethodFrame(1, ()=>{
                Application.OpenURL("https://www.facebook.com/example.studio");
            }));
            break;
            
            default :
            // When no menu button was chosen this frame, B opens the exit confirmation.
            if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                exData[I_TURN_STATE] = (int)eTurnState.ExitCheck;
                ui.SetUIActive(UserUI.eUIKind.Canvas_Title_ExitCheck, true);
                hardKey.SetGroup(eHardKeyButtonKind.Title_ExitCheck, 0, false, true, true);
            }
            break;
        }
        
        return true;
    }
    
    //--------------------------------------------------
    // 新しくはじめるか確認
    //--------------------------------------------------
    
    // Turn：
    bool TurnNewGameCheck()
    {
        // 左
        if(hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
        {
            hardKey.MoveGroup(1, 0, false, true);
        }else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
        {
            hardKey.MoveGroup(-1, 0, false, true);
        }
        
        // A入力
        bool _r_yesno      = false;
        bool _r_get_button = false;
        // A takes the answer from the button under the cursor, and the return value of
        // GetGroupButtonYesNo decides whether it counts; B always counts as No.
        if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
        {
            _r_get_button = hardKey.GetGroupButtonYesNo(ref _r_yesno);
        // B入力はNoのように処理する
        }else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            _r_get_button = true;
            _r_yesno = false;
        }
        
        // With no key answer and no UI yes/no event, wait for the next frame; because of the
        // short-circuit ||, a key answer means IsButtonEventYesNo is not called this frame.
        if(!_r_get_button && !ui.IsButtonEventYesNo(ref _r_yesno)) return true;
        
        if(!_r_yesno)
        {
            exData[I_TURN_STATE] = (int)eTurnState.Top;
            ui.SetUIActive(UserUI.eUIKind.CanvasTitle_NewGame_Check, false);
            // No returns to Top and selects the main group with 2 as its second argument.
            hardKey.SetGroup(eHardKeyButtonKind.Title_Main, 2, false, true, true);
        }else{
            // The first Yes only switches the text to the second question; the save is deleted
            // only on the second Yes.
            if(!isEx[IS_NEW_GAME_CHECK_AGAIN])
            {
                isEx[IS_NEW_GAME_CHECK_AGAIN] = true;
                NewGameCheckText.text = "确定要删除游戏存档吗？";
                hardKey.SetGroup(eHardKeyButtonKind.Title_NewGameCheck, 0, false, true, true);
            }else{
                // Save data is deleted and reset here, before the name is entered.
                dt.DeleteSaveData(1, -1, true);
                dt.SaveDataInit(false);
                InitNameInput();
                ui.SetUIActive(UserUI.eUIKind.CanvasTitle_NewGame_Check, false);
            }
        }
        
        return true;
    }
    
    //--------------------------------------------------
    // Start名前入力
    //--------------------------------------------------
    
    // Turn名前入力初期化
    void InitNameInput()
    {
        exData[I_TURN_STATE] = (int)eTurnState.NameInput;
        ui.SetUIActive(UserUI.eUIKind.CanvasTitle_NameInput, true);
        // Confirm starts disabled; TurnNameInput enables it only while the field holds text.
        NameConfirm.interactable = false;
    }
    
    // Turn名前入力
    bool TurnNameInput()
    {
        // An empty field keeps Confirm disabled and ignores both the button and A.
        if(NameField.text.Length > 0)
        {
            NameConfirm.interactable = true;
            UserUI.eButtonUniquType _r_type = ui.GetButtonEventUnique();
            
            // A入力
            if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                _r_type = UserUI.eButtonUniquType.Title_NameConfirm;
            }
            
            // チェック開始
            if(_r_type == UserUI.eButtonUniquType.Title_NameConfirm)
            {
                ui.SetUIChildActive(UserUI.eUIKind.CanvasTitle_NameInput, "Check", true);
                exData[I_TURN_STATE] = (int)eTurnState.NameCheck;
                string _r_str = "决定用【名前】这个名字开始游戏吗？\n※开始游戏后将无法更改";
                // The placeholder in the template is replaced with the typed name; the name itself
                // is not stored until NameCheck gets Yes.
                _r_str = _r_str.Replace("【名前】", NameField.text);
                ui.GetUIChild<Text>(UserUI.eUIKind.CanvasTitle_NameInput, "Check/Window/Text").text = _r_str;
                
                hardKey.SetGroup(eHardKeyButtonKind.Title_NameCheck, 0, false, true, true);
            }
        }else{
            NameConfirm.interactable = false;
        }
        return true;
    }
    
    // Turn名前チェック
    bool TurnNameCheck()
    {
        bool _r_yesno = false;
        bool _r_get_button = false;
        // When IsCheckEnable is false, only B is read, as No. When it is true, axis, A and B form
        // one else-if chain, so a frame with stick movement reads no answer.
        if(hardKey.IsCheckEnable())
        { 
            // 左
            if(hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
            {
                hardKey.MoveGroup(1, 0, false, true);
            }else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
            {
                hardKey.MoveGroup(-1, 0, false, true);
                
            // A入力
            }else if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                _r_get_button = hardKey.GetGroupButtonYesNo(ref _r_yesno);
            // B入力はNoのように処理する
            }else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                _r_get_button = true;
                _r_yesno = false;
            }
        // B入力はNoのように処理する
        }else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            _r_get_button = true;
            _r_yesno = false;
        }
        
        if(_r_get_button || ui.IsButtonEventYesNo(ref _r_yesno))
        {
            if(_r_yesno)
            {
                // The confirmed name goes into system data; ChangeFieldScene later copies it to
                // charStr[0, 0].
                dt.dataName[(int)eSystemData.NAME] = NameField.text;
                
                // 権限関係
                if(!Util.PermissionCheck("android.permission.WRITE_EXTERNAL_STORAGE"))
                {
                    // 権限確認へ
                    exData[I_TURN_STATE] = (int)eTurnState.PermissionCheck;
                    // Without the external-storage write permission, the capture permission dialog
                    // opens and the news is hidden; with it, loading starts at once.
                    ui.SetUIActive(UserUI.eUIKind.Canvas_Capture, true);
                    SingletonMonoBehaviour<CaptureManager>.Instance.PermissionCheckUIState(true);
                    NewsOff();
                }else{
                    LoadData();
                }
            }else{
                // No hides the check window and returns to editing, and the typed name stays in
                // the field.
                ui.SetUIChildActive(UserUI.eUIKind.CanvasTitle_NameInput, "Check", false);
                exData[I_TURN_STATE] = (int)eTurnState.NameInput;
            }
        }
        return true;
    }
    
    
    //--------------------------------------------------
    // EULA確認
    //--------------------------------------------------
    
    // Turn EULA確認
    bool TurnEulaCheck()
    {
        EulaProc();
        return true;
    }
    
    
    //--------------------------------------------------
    // New Game Plus
    //--------------------------------------------------
    
    // Turn： New Game Plus
    bool TurnNewGamePlus()
    {
        // 左
        if(hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
        {
            // Here right moves the cursor by -1 and left by +1, the reverse of TurnNewGameCheck.
            hardKey.MoveGroup(-1, 0, false, true);
        }else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
        {
            hardKey.MoveGroup(1, 0, false, true);
        }
        
        // A入力
        bool _r_yesno      = false;
        bool _r_get_button = false;
        if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
        {
            _r_get_button = hardKey.GetGroupButtonYesNo(ref _r_yesno);
        // B入力はNoのように処理する
        }else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            _r_get_button = true;
            _r_yesno = false;
        }
        
        if(_r_get_button || ui.IsButtonEventYesNo(ref _r_yesno))
        {
            if(_r_yesno)
            {
                // Yes resets save data through SaveDataInitOriginal(true) and starts loading, with
                // a single confirmation, unlike the two steps of New Game.
                dt.SaveDataInitOriginal(true);
                LoadData();
            }else{
                exData[I_TURN_STATE] = (int)eTurnState.Top;
                ui.SetUIActive(UserUI.eUIKind.Canvas_NewGamePlus, false);
                hardKey.SetGroup(eHardKeyButtonKind.Title_Main, 0, false, true, true);
            }
        }
        
        return true;
    }
    
    //--------------------------------------------------
    // Exit
    //--------------------------------------------------
    
    // Turn ゲーム終了確認
    bool TurnExitCheck()
    {
        // 左
        if(hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
        {
            hardKey.MoveGroup(-1, 0, false, true);
        }else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
        {
            hardKey.MoveGroup(1, 0, false, true);
        }
        
        // A入力
        bool _r_yesno      = false;
        bool _r_get_button = false;
        if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
        {
            _r_get_button = hardKey.GetGroupButtonYesNo(ref _r_yesno);
        // B入力はNoのように処理する
        }else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            _r_get_button = true;
            _r_yesno = false;
        }
        
        if(_r_get_button || ui.IsButtonEventYesNo(ref _r_yesno))
        {
            if(_r_yesno)
            {
                // Yes quits the application; No closes the dialog and returns to Top with 1 as the
                // group's second argument.
                Application.Quit();
            }else{
                exData[I_TURN_STATE] = (int)eTurnState.Top;
                ui.SetUIActive(UserUI.eUIKind.Canvas_Title_ExitCheck, false);
                hardKey.SetGroup(eHardKeyButtonKind.Title_Main, 1, false, true, true);
            }
        }
        return true;
    }
    
    
    //--------------------------------------------------
    // Facebook
    //--------------------------------------------------
    
    // Turn Facebookへ移動
    bool TurnFacebook()
    {
        // Same yes/no flow as TurnExitCheck: Yes opens the external page and stays in this state,
        // while No closes Canvas_Title_Facebook and returns to Top.
        if(hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
        {
            hardKey.MoveGroup(-1, 0, false, true);
        }else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
        {
            hardKey.MoveGroup(1, 0, false, true);
        }
        
        
        // A入力
        bool _r_yesno      = false;
        bool _r_get_button = false;
        if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
        {
            _r_get_button = hardKey.GetGroupButtonYesNo(ref _r_yesno);
        // B入力はNoのように処理する
        }else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            _r_get_button = true;
            _r_yesno = false;
        }
        
        if(_r_get_button || ui.IsButtonEventYesNo(ref _r_yesno))
        {
            if(_r_yesno)
            {
                Application.OpenURL("https://www.facebook.com/example.studio");
            }else{
                exData[I_TURN_STATE] = (int)eTurnState.Top;
                ui.SetUIActive(UserUI.eUIKind.Canvas_Title_Facebook, false);
                hardKey.SetGroup(eHardKeyButtonKind.Title_Main, 1, false, true, true);
            }
        }
        return true;
    }
    
    
    // Turn 権限確認
    bool TurnPermissionCheck()
    {
        // 左
        bool _r_yesno      = false;
        bool _r_get_button = false;
        // Input is read as in TurnNameCheck: with IsCheckEnable false, only B counts, and it
        // counts as No.
        if(hardKey.IsCheckEnable())
        { 
            if(hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
            {
                hardKey.MoveGroup(1, 0, false, true);
            }else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
            {
                hardKey.MoveGroup(-1, 0, false, true);
                
            // A入力
            }else if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                _r_get_button = hardKey.GetGroupButtonYesNo(ref _r_yesno);
            // B入力はNoのように処理する
            }else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                _r_get_button = true;
                _r_yesno = false;
            }
        // B入力はNoのように処理する
        }else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            _r_get_button = true;
            _r_yesno = false;
        }
        
        if(_r_get_button || ui.IsButtonEventYesNo(ref _r_yesno))
        {
            if(_r_yesno)
            {
                // Registers this GameObject's name and the names of OnPermit and NotPermit before
                // the request, so the result can be delivered by method name; taking the names
                // from delegates keeps them in step with the methods if they are renamed.
                Util.PermissionResultSet(
                    gameObject.name,
                    new System.Action(OnPermit) .Method.Name,
                    new System.Action(NotPermit).Method.Name
                );
                Util.PermissionRequest("android.permission.WRITE_EXTERNAL_STORAGE");
            }else{
                // No closes the permission dialog and the name check window and returns to name
                // input; the news stays hidden, since NewsOff ran on entry to this state.
                SingletonMonoBehaviour<CaptureManager>.Instance.PermissionCheckUIState(false);
                ui.SetUIActive(UserUI.eUIKind.Canvas_Capture, false);
                ui.SetUIChildActive(UserUI.eUIKind.CanvasTitle_NameInput, "Check", false);
                exData[I_TURN_STATE] = (int)eTurnState.NameInput;
            }
        }
        
        return true;
    }
    
    // 権限許可
    public void OnPermit()
    {
        // Both callbacks close the dialogs and start loading, and only the value given to
        // SetPermit differs, so a refusal still enters the game.
        CaptureManager _r_cpt = SingletonMonoBehaviour<CaptureManager>.Instance;
        
        _r_cpt.SetPermit(true);
        _r_cpt.PermissionCheckUIState(false);
        ui.SetUIActive(UserUI.eUIKind.Canvas_Capture, false);
        ui.SetUIActive(UserUI.eUIKind.CanvasTitle_NameInput, false);
        LoadData();
    }
    
    // 権限許可拒否
    public void NotPermit()
    {
        CaptureManager _r_cpt = SingletonMonoBehaviour<CaptureManager>.Instance;
        
        _r_cpt.SetPermit(false);
        _r_cpt.PermissionCheckUIState(false);
        ui.SetUIActive(UserUI.eUIKind.Canvas_Capture, false);
        ui.SetUIActive(UserUI.eUIKind.CanvasTitle_NameInput, false);
        LoadData();
    }
    
    //--------------------------------------------------
    // 汎用処理
    //--------------------------------------------------
    
    // データ読み込み
    void LoadData()
    {
        // Set first, so Update stops dispatching input while loading runs.
        isEx[IS_LOAD_START] = true;
        
        LoadingManager l_ld_mgr = SingletonMonoBehaviour<LoadingManager>.Instance;
        l_ld_mgr.InitAction(true, false);
        // ChangeFieldScene raises NowProcCount three times, matching the 3 passed here.
        l_ld_mgr.SetAction(ChangeFieldScene, 3);
        l_ld_mgr.LoadStart();
    }
    
    // Field画面遷移
    IEnumerator<float> ChangeFieldScene()
    {
        // Input groups and news are released and BGM is stopped before the scene change starts.
        hardKey.InitGroup();
        NewsRelease();
        
        Util.ClearConsole();
        
        SingletonMonoBehaviour<AudioManager>.Instance.StopBgm();
        
        ui.EventSystemDisable();
        
        // First-play setup for system and user data runs before the field scene loads.
        if(dt.IsInitPlaySystem()) dt.SaveDataCommonInitSetting();
        if(dt.IsInitPlayUser()  ) dt.SaveDataOriginalInitSetting();
        
        // Nested enumerators are stepped by hand and their values passed up, so the loading
        // manager sees each of their yields; -1f is yielded between steps.
        var _r_scene = SingletonMonoBehaviour<SceneChangeManager>.Instance.ChangeSceneAsync(eSceneName.FieldScene); while(_r_scene.MoveNext()) yield return _r_scene.Current;
        SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount += 1;
        yield return -1f;
        
        FieldScene _r_filed = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
        // Polls once per step until the field scene is registered with SceneManager, with no time
        // limit.
        while(_r_filed == null)
        {
            yield return -1f;
            _r_filed = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
        }
        SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount += 1;
        yield return -1f;
        
        // The stored name is copied into charStr[0, 0] before the map for dt.UserMapID loads.
        dt.charStr[0, 0] = dt.dataName[(int)eSystemData.NAME];
        // データのマップをロード
        var _r_res = _r_filed.LoadingMapData(dt.UserMapID, true); while(_r_res.MoveNext()) yield return _r_res.Current;
        SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount += 1;
    }
    
    //--------------------------------------------------
    // EULA
    //--------------------------------------------------
    
    // EULA初期化
    void EulaInit()
    {
    }
    
    // EULA確認
    bool IsEulaCheckAgree()
    {
        // Returns false without showing anything when EulaLib does not report agreement; otherwise
        // it opens the EULA panel and returns true.
        if(!SingletonMonoBehaviour<EulaLib>.Instance.IsAgree())
        {
            // 何もしない
            return false;
        }
        EulaSetUI();
        
        return true;
    }
    
    // EULA表示
    void EulaSetUI()
    {
        ui.SetUIActive(UserUI.eUIKind.Canvas_Eula, true);
        Button  _r_eula_w = ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Eula, "Window/EulaCheck"    );
        Text    _r_text   = ui.GetUIChild<Text> (UserUI.eUIKind.Canvas_Eula, "Window/EulaCheck/Text");
        Image   _r_img    = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Eula, "Window/EulaCheck/Image");
        // The label is set before its preferred size is read, so the button fits the versioned
        // text, and the image takes the text's width while keeping its own height.
        _r_text.text = "■EULA及隐私协议Ver." + SingletonMonoBehaviour<EulaLib>.Instance.GetVersion();
        ((RectTransform)_r_eula_w.transform).sizeDelta = new Vector2(_r_text.preferredWidth, _r_text.preferredHeight);
        _r_img.rectTransform.sizeDelta = new Vector2(_r_text.preferredWidth, _r_img.rectTransform.sizeDelta.y);
        
        hardKey.SetGroup(eHardKeyButtonKind.Title_EulaCheck, 0, false, true, true);
    }
    
    // EULA処理
    void EulaProc()
    {
        // Eula_Check opens the full text and returns, so no answer is read in that frame.
        var _r_type = ui.GetButtonEventUnique();
        
        bool _r_yesno      = false;
        bool _r_get_button = false;
        
        //--------------------------------------------------
        // 動作
        //--------------------------------------------------
        switch(_r_type)
        {
            // EULA本文を表示
            case UserUI.eButtonUniquType.Eula_Check :
            SingletonMonoBehaviour<EulaLib>.Instance.Show();
            return;
        }
        
        //--------------------------------------------------
        // 入力
        //--------------------------------------------------
        if(hardKey.IsCheckEnable())
        { 
            // 左
            if(hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
            {
                hardKey.MoveGroup(-1, 0, false, true);
            }else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
            {
                hardKey.MoveGroup(1, 0, false, true);
                
            // A入力
            }else if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
            {
                _r_get_button = hardKey.GetGroupButtonYesNo(ref _r_yesno);
            // B入力はNoのように処理する
            }else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
            {
                _r_get_button = true;
                _r_yesno = false;
            }
        // B入力はNoのように処理する
        }else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
        {
            _r_get_button = true;
            _r_yesno = false;
        }
        
        //--------------------------------------------------
        // 結果処理
        //--------------------------------------------------
        
        // EULA同意 or キャンセルかのボタンを取った
        if(_r_get_button || ui.IsButtonEventYesNo(ref _r_yesno))
        {
            // Any answer closes the panel. Yes records agreement and resumes the stored start
            // button; No goes back to the touch prompt through LoadAfterInitSetting(false), which
            // also sets state Top, then selects the main group.
            ui.SetUIActive(UserUI.eUIKind.Canvas_Eula, false);
            
            // EULA同意か
            if(_r_yesno)
            {
                SingletonMonoBehaviour<EulaLib>.Instance.Agree();
                SaveInputButtonProc();
                
            // キャンセル
            }else{
                LoadAfterInitSetting(false);
                hardKey.SetGroup(eHardKeyButtonKind.Title_Main, 0, false, true, true);
            }
        }
    }
    
    //--------------------------------------------------
    // News
    //--------------------------------------------------
    
    // ニュースの表示
    void NewsOn()
    {
        // Called only from the first LoadAfterInitSetting; the permission path hides the news
        // through NewsOff, and ChangeFieldScene hides and releases it through NewsRelease.
        NewsCtrl.NewsShow();
    }
    
    // メニュー遷移ではニュースの非表示
    void NewsOff()
    {
        NewsCtrl.NewsHide();
    }
    
    // ニュースの廃棄
    void NewsRelease()
    {
        NewsOff();
        NewsCtrl.NewsRelease();
    }
    
    
    
    //プロパティ
    OriginalGameData dt
    {
        get
        {
            // Singleton lookups are cached on first access.
            if(___dt == null) ___dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
            return ___dt;
        }
    }
    
    UIManager ui
    {
        get
        {
            if(___ui == null) ___ui = SingletonMonoBehaviour<UIManager>.Instance;
            return ___ui;
        }
    }
    
    HardKeyManager hardKey
    {
        get
        {
            if(___hardKey == null) ___hardKey = SingletonMonoBehaviour<HardKeyManager>.Instance;
            return ___hardKey;
        }
    }
    
    CanvasGroup TouchScreenGroup
    {
        get
        {
            // Each component is looked up once by path; Unity's overloaded == makes a destroyed
            // component compare equal to null, so it is then looked up again.
            if(___touchScreenGroup == null) ___touchScreenGroup = ui.GetUIChild<CanvasGroup>(UserUI.eUIKind.CanvasTitle, "TouchScreen");
            return ___touchScreenGroup;
        }
    }
    
    Button NameConfirm
    {
        get
        {
            if(___nameConfirm == null) ___nameConfirm = ui.GetUIChild<Button>(UserUI.eUIKind.CanvasTitle_NameInput, "Window/ButtonSpace/Confirm");
            return ___nameConfirm;
        }
    }
    
    Text NewGameCheckText
    {
        get
        {
            if(___newGameCheckText == null) ___newGameCheckText = ui.GetUIChild<Text>(UserUI.eUIKind.CanvasTitle_NewGame_Check, "Window/Text");
            return ___newGameCheckText;
        }
    }
    
    NewsLib NewsCtrl
    {
        get
        {
            // NewsLib is created with new on first access, not fetched from the UI.
            if(___newsCtrl == null) ___newsCtrl = new NewsLib();
            return ___newsCtrl;
        }
    }
}
