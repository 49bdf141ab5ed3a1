/// <summary>
/// タイトルシーンで使用するヘッダー
/// </summary>
namespace TitleSceneHedaer {
    /// <summary>
    /// Holds only constants. TITLE_NAME_CHECK_TEXT starts with the exact
    /// TITLE_NAME_CHECK_TEXT_RE_NAME marker, so replacing that marker with the entered name turns
    /// the template into the confirmation sentence.
    /// </summary>
    public class TSH {

        /////////////////////////////////////
        public const int TURN_TOP   = 0; //トップ
        /// <summary>
        /// TURN_ values run from 0 to 8 without gaps or repeats, so each one names a distinct step
        /// of the title flow.
        /// </summary>
        public const int TURN_NEW_GAME_CHECK   = 1; //ニューゲーム
        public const int TURN_NAME_INPUT   = 2; //名前入力
        public const int TURN_NAME_CHECK   = 3; //名前確認
        public const int TURN_EULA_CHECK   = 4; //Eula確認
        public const int TURN_NEW_GAME_PLUS = 5; //NewGamePlus
        public const int TURN_EXIT_CHECK = 6; //終了確認
        public const int TURN_FACE_BOOK = 7; //フェイスブック
        public const int TURN_PERMISSION = 8; //パーミッション確認
        /////////////////////////////////////
        //トップ画面
        public const int HK_TOP_NEW_GAME_PLUS   = 0;    //ニューゲーム＋
        /// <summary>
        /// The HK_TOP_ numbers form a separate set: HK_TOP_NEW_GAME_PLUS is 0 while
        /// TURN_NEW_GAME_PLUS is 5, so the two sets must not be mixed.
        /// </summary>
        public const int HK_TOP_CONTINUE        = 1;    //コンテニュー
        public const int HK_TOP_NEW_GAME        = 2;    //ニューゲーム
        /////////////////////////////////////
        public const string TITLE_BG_PATH = "BG";
        public const string TITLE_TOUCH_SCREEN = "TouchScreen"; //全面タッチ用スクリーンのパス
        public const string TITLE_BUTTON_SPACE = "ButtonSpace"; //ボタン生成用スペースのパス
        /// <summary>
        /// Slash-separated paths name nested children, and these three buttons all sit under the
        /// ButtonSpace child named by TITLE_BUTTON_SPACE.
        /// </summary>
        public const string TITLE_NEW_GAME_BUTTON = "ButtonSpace/NewGame";  //ニューゲームボタンへのパス
        public const string TITLE_CONTINUE_BUTTON = "ButtonSpace/Continue"; //コンテニューボタンへのパス
        public const string TITLE_NEW_GAME_PLUS_BUTTON = "ButtonSpace/NewGamePlus"; //ニューゲーム＋ボタンへの
        public const string TITLE_NAME_CLEAR_BUTTON_PATH =      "Window/ButtonSpace/Clear"; //ネームクリアボタン
        public const string TITLE_NAME_CONFIRM_BUTTON_PATH =    "Window/ButtonSpace/Confirm"; //ネームコンファームボタン
        /// <summary>
        /// The check window's text and button paths all start with this Check root, so renaming
        /// that child means updating all four constants.
        /// </summary>
        public const string TITLE_NAME_CHECK_PATH =             "Check"; //ネーム確認ウィンドウへのパス
        public const string TITLE_NAME_CHECK_TEXT_PATH =        "Check/Window/Text"; //名前置き換え文字列テキストパス
        public const string TITLE_NAME_CHECK_YES_BUTTON_PATH =  "Check/Window/ButtonSpace/Yes"; //確認ボタンへのパス
        public const string TITLE_NAME_CHECK_NO_BUTTON_PATH =   "Check/Window/ButtonSpace/No"; //キャンセルボタンへのパス
        /// <summary>
        /// The EULA paths all start with Window, the same root as the name-input button paths, and
        /// the text and frame sit inside EulaCheck.
        /// </summary>
        public const string EULA_CHECK_PATH = "Window";  //ウィンドウへのパス
        public const string EULA_CHECK_BUTTON_PATH = "Window/EulaCheck";  //Eulaボタンへのパス
        public const string EULA_CHECK_TEXT_PATH = "Window/EulaCheck/Text";  //Eula文字列へのパス
        public const string EULA_CHECK_LINE_PATH = "Window/EulaCheck/Image";  //Eula枠へのパス
        //ニューゲーム確認
        public const string NEW_GAME_CHECK_TEXT = "Window/Text";
        //確認用置き換え文字列
        public const string TITLE_NAME_CHECK_TEXT_RE_NAME =  "【名前】";
        //置き換え元文字列
        public const string TITLE_NAME_CHECK_TEXT =  "【名前】 でゲームを開始してもよろしいですか？\n※ ゲームを開始した後は名前を変更することはできません";
        //Eulaプレハブ名
        public const string EULA_OBJ_NAME = "EulaObject";
        //Eulaウィンドウ表示文字列
        public const string EULA_CHECK_TEXT = "■EULAおよびプライバシーポリシー Ver.";
        //最初からゲームをスタートする確認
        public const string NEW_GAME_CHECK_FIRST_TEXT = "現在のセーブデータは消去されます\n最初からゲームをスタートしますか？";
        //本当にセーブデータを消していいか？
        public const string NEW_GAME_CHECK_SECOND_TEXT = "本当にセーブデータを消去してもよろしいですか？";
    }
}
