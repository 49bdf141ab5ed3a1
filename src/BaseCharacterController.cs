/*
 * Base MonoBehaviour for characters that walk cell by cell on an AutoTileMap whose cells are 0.24
 * world units wide. It converts between world positions and cell numbers, moves the character one
 * cell at a time in UpdateMovement, and checks tile and map-edge collision by sampling points
 * inside a collision rect chosen by facing. Each frame, UpdateMovement asks CheckNextMovePosition
 * for the next cell target, which may turn the main player around a blocked corner. It then moves
 * toward that target at MoveCtrl.NowSpeed, carries any overshoot into the next step, and lets
 * DoCollision push the character back out of blocked tiles. The movement properties and the
 * FrontColl* values are state shared by these methods, and Init and ChangePositionAfter reset them
 * together. Start must run before anything that uses AnimCtrl or MoveCtrl, and subclasses fill in
 * the empty virtual hooks for sounds, party handling and turn permission.
 */
using UnityEngine;
using CreativeSpore.RpgMapEditor;

// 注意：
// DirectionalAnimationというクラスの内、ソースコード内で独自で追加したメソッドがあります。
// GetAnimDirectionという関数があります。それによって直前の方向を保持しています。

/// <summary>
/// キャラクタの基礎スクリプト
/// プレイヤーや、NPCに影響を与える処理をここで定義し、
/// 派生先で影響を受ける。
/// </summary>
[RequireComponent(typeof(DirectionalAnimation))]
public class BaseCharacterController : MonoBehaviour
{
    /// <summary>
    /// インスペクターからメソッドを呼び出すためだけのダミー変数
    /// </summary>
    [SerializeField, Tooltip("インスペクターからメソッドを呼び出すためだけのダミー変数です。\n"
        + "右クリックをして使用したい処理を選択してください。")]
    [ContextMenuItem("通常用の移動スクリプトをアタッチします", "AttachBaseCharacterMove")]
    [ContextMenuItem("加速・減速用の移動スクリプトをアタッチします", "AttachCharacterMoveCustom")]
    [ContextMenuItem("移動スクリプトを削除します。", "RemoveMoveScript")]
    [ContextMenuItem("座標をマップに合わせます", "PositionMapCorrect")]
    protected byte selectMethod;

    /// <summary>
    /// 影のスプライト
    /// 使用する場合は、表示を分けたいキャラに一つずつアタッチして置く必要がある。
    /// </summary>
    [SerializeField, Tooltip("影を使用する場合はスプライトをアタッチしてください。")]
    private SpriteRenderer shadowSprite;

    /// <summary>
    /// 指定した座標を指定したマップ座標へ調整する
    /// </summary>
    public void PositionMapCorrect()
    {
        // Snaps the character to the centre of the cell it stands in. The position is turned into
        // cell numbers, which are stored in nowMapNumberX/Y, and that cell is then converted back
        // to its centre point. The Inspector context menu on selectMethod lists this method.
        CheckNowPositionMapNumber(this.transform.position, ref this.nowMapNumberX, ref this.nowMapNumberY);
        this.transform.position = CorrectPositionMapChipRate(this.nowMapNumberX, this.nowMapNumberY);
    }

    /// <summary>
    /// 通常用の座標系移動スクリプトの取得
    /// </summary>
    protected void AttachBaseCharacterMove()
    {
        // Makes BaseCharacterMove the single move script, removing an existing CharacterMoveCustom
        // first through AttachMoveScript.
        this.AttachMoveScript<BaseCharacterMove, CharacterMoveCustom>();
    }

    /// <summary>
    /// 加速・減速用の座標系移動スクリプトの取得
    /// </summary>
    protected void AttachCharacterMoveCustom()
    {
        // Makes CharacterMoveCustom the single move script, removing an existing BaseCharacterMove
        // first through AttachMoveScript.
        this.AttachMoveScript<CharacterMoveCustom, BaseCharacterMove>();
    }

    /// <summary>
    /// 移動スクリプトのアタッチ
    /// </summary>
    /// <typeparam name="T">アタッチする側の移動スクリプト</typeparam>
    /// <typeparam name="U">削除対象の移動スクリプト</typeparam>
    protected void AttachMoveScript<T, U>() where T : BaseCharacterMove where U : BaseCharacterMove
    {
        // T is already attached, so the method leaves both the components and the cached MoveCtrl
        // as they are.
        if (Util.GetSafeComponentTypeof<T>(this.gameObject) != null)
        {
            return;
        }
        else if (Util.GetSafeComponentTypeof<U>(this.gameObject) != null)
        {
            // The cached MoveCtrl is cleared together with U, because it may refer to the removed
            // component. Clearing it lets the step below cache the newly added T instead.
            Util.RemoveComponent<U>(this.gameObject, true);
            this.MoveCtrl = null;
        }
        Util.AddSafeComponent<T>(this.gameObject);
        // MoveCtrl is only assigned when it is empty, so a reference that was not cleared above
        // stays in place.
        if (this.MoveCtrl == null)
        {
            this.MoveCtrl = (BaseCharacterMove)Util.GetSafeComponent<T>(this.gameObject);
        }
    }

    /// <summary>
    /// 座標系移動スクリプトを削除する
    /// </summary>
    protected void RemoveMoveScript()
    {
        // Removes both move script types; MoveCtrl is not touched here.
        Util.RemoveComponent<BaseCharacterMove>(this.gameObject, true);
        Util.RemoveComponent<CharacterMoveCustom>(this.gameObject, true);
    }

    //----------------------------------------------------------------------
    // インスペクター上から設定できる変数
    //----------------------------------------------------------------------

    /// <summary>
    /// キャラクターの指定番号
    /// </summary>
    [Range(-1, 999), SerializeField, Tooltip("キャラクターの指定番号です。")]
    protected int charaNumber = -1;

    /// <summary>
    /// 衝突判定を行うかどうか
    /// </summary>
    [Header("CollisionSettings")]
    [SerializeField, Space, Tooltip("衝突判定を行うかどうかの判定です。")]
    protected bool isColl = true;

    /// <summary>
    /// 触れた際の衝突判定用の四角形
    /// </summary>
    [SerializeField, Tooltip("衝突判定用の矩形を設定してください。\n"
        + "数値はマス目の数で指定してください。\n"
        + "キャラクターが下を向いている時を基準として設定されます。")]
    protected ExRect collRect = new ExRect(0, 0, 1, 1);

    /// <summary>
    /// アニメーションを行うかどうか
    /// </summary>
    [Header("OtherSettings")]
    [SerializeField, Space, Tooltip("移動していない時もアニメーションを再生するかどうかの判定です。")]
    protected bool isIdleAnimation = true;

    /// <summary>
    /// キャラクターの指定番号
    /// </summary>
    public int CharaNumber
    {
        get
        {
            return charaNumber;
        }
        set
        {
            charaNumber = value;
        }
    }

    /// <summary>
    /// 衝突判定を行うかどうか
    /// </summary>
    public bool IsColl
    {
        get
        {
            return isColl;
        }
        set
        {
            isColl = value;
        }
    }

    /// <summary>
    /// 触れた際の衝突判定用の四角形
    /// </summary>
    public ExRect CollRect
    {
        get
        {
            return collRect;
        }
        set
        {
            this.collRect = value;
        }
    }

    /// <summary>
    /// 触れた際の衝突判定用の四角形
    /// </summary>
    public ExRect GetCollRect()
    {
        // Passes the current facing from GetAnimDirection to the ExRect. Before Start has assigned
        // AnimCtrl, that facing is down, the orientation the tooltip says collRect values are
        // entered for.
        return this.CollRect.Get(this.GetAnimDirection());
    }

    /// <summary>
    /// アニメーションを行うかどうか
    /// </summary>
    public bool IsIdleAnimation
    {
        get
        {
            return isIdleAnimation;
        }
        set
        {
            isIdleAnimation = value;
        }
    }

    /// <summary>
    /// Optional shadow renderer; SetVisible toggles it together with the main sprite when it is not
    /// null.
    /// </summary>
    public SpriteRenderer ShadowSprite
    {
        get
        {
            return this.shadowSprite;
        }
        set
        {
            this.shadowSprite = value;
        }
    }

    /// <summary>
    /// アニメーションコントローラー
    /// </summary>
    public DirectionalAnimation AnimCtrl
    {
        get
        {
            return animCtrl;
        }
        protected set
        {
            animCtrl = value;
        }
    }
    /// <summary>
    /// Assigned in Start, or earlier by GetDirectionalAnimationClass; it is still null during
    /// Awake.
    /// </summary>
    private DirectionalAnimation animCtrl;

    /// <summary>
    /// 移動コントローラー
    /// </summary>
    public BaseCharacterMove MoveCtrl
    {
        get
        {
            return moveCtrl;
        }
        protected set
        {
            moveCtrl = value;
        }
    }
    /// <summary>
    /// Cached in Start, where CharacterMoveCustom is preferred, or by AttachMoveScript.
    /// UpdateMovement performs no movement while it is null.
    /// </summary>
    private BaseCharacterMove moveCtrl;

    /// <summary>
    /// キャラクターの種類
    /// </summary>
    public enum eCharacterKind
    {
        /// <summary>
        /// CharaKind selects the branches in this class. Main gets map-edge checks, corner turning,
        /// event stops, encounters and bump sounds. Sub moves at the main player's speed, takes its
        /// next direction from UpdateNextDirectionSubPlayer and skips DoCollision. Non behaves like
        /// Sub only while IsNowFrontTraking returns true. Object has no branch of its own and
        /// follows the default paths.
        /// </summary>
        Main = 0,
        Sub,
        Non,
        Object,
    }
    /// <summary>
    /// キャラクターの種類
    /// </summary>
    public eCharacterKind CharaKind { get; set; }

    /// <summary>
    /// キャラクター管理側で利用する参照番号
    /// </summary>
    public int CtrlIndex { get; set; }

    /// <summary>
    /// 接触している際に設置しているマップ番号を増やす回数
    /// </summary>
    private const int DO_COLL_MAP_DIVISION = 6;

    /// <summary>
    /// 移動方法
    /// </summary>
    public enum eMoveState
    {
        Move,
        Stop,
        Coll,
    }

    /// <summary>
    /// 移動中かどうか
    /// </summary>
    public bool IsNowMove { get; set; }

    /// <summary>
    /// 現マップ座標（Ｘ座標）
    /// </summary>
    [System.NonSerialized]
    public int nowMapNumberX = 0;
    /// <summary>
    /// 現マップ座標（Ｘ座標）
    /// </summary>
    public int NowMapNumberX
    {
        // Cell column as computed by CheckNowPositionMapNumber. Columns grow to the right, and
        // column x spans x*0.24 to (x+1)*0.24 in world units.
        get
        {
            return this.nowMapNumberX;
        }
        set
        {
            this.nowMapNumberX = value;
        }
    }

    /// <summary>
    /// 現マップ座標（Ｙ座標）
    /// </summary>
    [System.NonSerialized]
    public int nowMapNumberY = 0;
    /// <summary>
    /// Cell row as computed by CheckNowPositionMapNumber. Rows grow upward, and row y spans
    /// (y-1)*0.24 to y*0.24 in world units.
    /// </summary>
    public int NowMapNumberY
    {
        get
        {
            return this.nowMapNumberY;
        }
        set
        {
            this.nowMapNumberY = value;
        }
    }

    /// <summary>
    /// 移動先位置
    /// </summary>
    public Vector3 MoveTargetPosition { get; set; }

    /// <summary>
    /// 直前の移動方向ベクトル
    /// </summary>
    public Vector3 PrevMoveDirection { get; set; }

    /// <summary>
    /// 移動方向ベクトル
    /// </summary>
    public Vector3 MoveDirection { get; set; }

    /// <summary>
    /// 次の移動方向ベクトル
    /// </summary>
    public Vector3 NextMoveDirection { get; set; }

    /// <summary>
    /// Number of cells GetNextMovePosition advances per step. UpdateMovement resets it to 1
    /// whenever a move stops, and the main player's corner-turn search in CheckNextMovePosition
    /// only runs while it is 1.
    /// </summary>
    private int moveLength = 1;
    /// <summary>
    /// 1マスの移動距離
    /// [WARRNING] 基本的に1から外れることはない設計にしている。
    /// 不透明動作になる為、値の変更は注意して利用する必要がある。
    /// 別を参照するのであれば、MoveLengthを利用するのではなく、別を参照するのが望ましい。
    /// </summary>
    public int MoveLength
    {
        get
        {
            return this.moveLength;
        }
        set
        {
            this.moveLength = value;
        }
    }

    /// <summary>
    /// 直前の位置を保持する用
    /// </summary>
    public Vector3 PrevPosition { get; set; }

    /// <summary>
    /// Reading reports only the main sprite renderer's enabled flag. Setting goes through
    /// SetVisible, so the shadow follows the sprite. Both directions need AnimCtrl, which is
    /// assigned in Start.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return this.AnimCtrl.TargetSpriteRenderer.enabled;
        }
        set
        {
            this.SetVisible(value);
        }
    }

    /// <summary>
    /// マップ番号移動中に停止させるフラグ
    /// </summary>
    public bool IsWaitHolding { get; set; }

    /// <summary>
    /// 進行方向切り替えフラグ
    /// </summary>
    public bool IsMoveDirHolding { get; set; }

    /// <summary>
    /// 進行方向が移動時に切り替わった事を知らせるフラグ
    /// </summary>
    public bool IsMoveMapCollChangeDir { get; set; }

    /// <summary>
    /// 前方が衝突した際の挙動値の保持用
    /// </summary>
    public int FrontCollDirSave { get; set; }

    /// <summary>
    /// 前方が衝突した際の挙動値(小数点)の保持用
    /// </summary>
    public float FrontCollDirSaveF { get; set; }

    /// <summary>
    /// 前方が衝突した際の進行方向を教えるベクトル
    /// </summary>
    public Vector3 FrontCollDirSaveVec { get; set; }

    /// <summary>
    /// 前方が衝突した際の行動を行わせるまでの時間
    /// 0秒だと歩行モーションだけ行われる為、見栄えをチェックし、モーションも行わせるようにする。
    /// -1fには時間計測前と行動完了後に行わせることで誤動作を防いでいる為、使用タイミングは注意が必要
    /// </summary>
    public float FrontCollWaitTimeSave { get; set; }

    /// <summary>
    /// 前方が衝突した際の行動を行わせるまでの時間
    /// 0秒だと歩行モーションだけ行われる為、見栄えをチェックし、モーションも行わせるようにする。
    /// -1fには時間計測前と行動完了後に行わせることで誤動作を防いでいる為、使用タイミングは注意が必要
    /// </summary>
    public float FrontCollWaitTimeSave_After { get; set; }

    /// <summary>
    /// 直前まで他プレイヤーとの衝突判定を行っていた場合のフラグ
    /// たまに衝突判定で致命的な状態の変化に陥る為、判定回避させる用
    /// </summary>
    private bool IsOtherPlayerCollBreak = false;

    /// <summary>
    /// 初期化処理
    /// </summary> 
    protected virtual void Awake()
    {
        // Init computes the cell from the placed position. AnimCtrl is not assigned yet, so the
        // rect used for that computation is the one for facing down.
        Init();
        // Moves the placed object onto its cell centre, with z set to 0. The move target and
        // previous position both start at that point, so the first UpdateMovement finds the
        // character at rest on a cell.
        this.transform.position = CorrectPositionMapChipRate(this.nowMapNumberX, this.nowMapNumberY);
        this.MoveTargetPosition = this.transform.position;
        this.PrevPosition = this.transform.position;
    }

    /// <summary>
    /// マップ切り替え時の座標変更等を行う際にコールを行って下さい。
    /// </summary>
    public void ChangePositionAfter()
    {
        //移動中の状態を解除
        this.IsNowMove = false;
        // Both the target and the previous position move to the new location. Otherwise the next
        // UpdateMovement could keep walking toward a target from the old map, or DoCollision could
        // push the character back to a point on the old map.
        this.MoveTargetPosition = this.transform.position;
        this.PrevPosition = this.transform.position;
        this.MoveDirection = Vector3.zero;
        this.NextMoveDirection = Vector3.zero;
        this.IsWaitHolding = false;
        this.IsMoveDirHolding = false;
        this.IsMoveMapCollChangeDir = false;
        // -1 marks that no corner-turn decision is stored and that no front-collision timer is
        // running; CheckNextMovePosition and DoCollision test for these values. nowMapNumberX/Y
        // are not recomputed in this method.
        this.FrontCollDirSave = -1;
        this.FrontCollDirSaveF = -1f;
        this.FrontCollDirSaveVec = Vector3.zero;
        this.FrontCollWaitTimeSave = -1f;
        this.FrontCollWaitTimeSave_After = -1f;
        this.IsOtherPlayerCollBreak = false;
    }

    /// <summary>
    /// 変数群の初期化
    /// </summary>
    protected virtual void Init()
    {
        CtrlIndex = -1;
        IsNowMove = false;
        // Fills nowMapNumberX/Y from the current position, using the facing-dependent rect parity.
        CheckNowPositionMapNumber(this.transform.position, ref this.nowMapNumberX, ref this.nowMapNumberY);
        // Awake overwrites this zero target right after Init returns. A zero target is what
        // OnDrawGizmos treats as having no target.
        MoveTargetPosition = Vector3.zero;
        MoveDirection = Vector3.zero;
        NextMoveDirection = Vector3.zero;
        PrevPosition = this.transform.position;
        this.IsWaitHolding = false;
        this.IsMoveDirHolding = false;
        this.IsMoveMapCollChangeDir = false;
        // Same -1 markers as in ChangePositionAfter, so corner turning and the front timer begin
        // in their unset state.
        this.FrontCollDirSave = -1;
        this.FrontCollDirSaveF = -1f;
        this.FrontCollDirSaveVec = Vector3.zero;
        this.FrontCollWaitTimeSave = -1f;
        this.FrontCollWaitTimeSave_After = -1f;
        this.IsOtherPlayerCollBreak = false;
    }

    /// <summary>
    /// 指定した座標から現在のマップ番号の情報を取り出す
    /// </summary>
    /// <param name="_pos">指定した座標</param>
    /// <param name="_x">マップX座標</param>
    /// <param name="_y">マップY座標</param>
    public void CheckNowPositionMapNumber(Vector3 _pos, ref int _x, ref int _y)
    {
        // Only the parity of the rect size matters here; margins play no part in the cell number.
        ExRect rect = this.GetCollRect();
        // For an even width or height, 0.12 is added after dividing by 0.24. That shifts by 0.12
        // of a cell, about 0.0288 world units, not by half a cell.
        float addCalculation_x = ((rect.sizeW % 2) == 0)
            ? (0.24f / 2f) : 0f;
        float addCalculation_y = ((rect.sizeH % 2) == 0)
            ? (0.24f / 2f) : 0f;

        // The int cast truncates toward zero. For an odd-sized rect, x 0.36 gives 1.5 and then 1,
        // and y -0.36 gives -1.5 and then -1, so the position (0.36, -0.36) falls in cell (1, -1).
        _x = (int)(_pos.x / 0.24f + addCalculation_x);
        _y = (int)(_pos.y / 0.24f - addCalculation_y);

        // Truncation pulls negative x toward zero, so one is subtracted. For example, x -0.12
        // gives -0.5, then 0, then -1. Columns therefore act like a floor, and column 0 covers 0
        // to 0.24.
        if(_pos.x < 0)
        {
            _x--;
        }
        // For y the correction adds one for positive values. For example, y 0.12 gives 0.5, then
        // 0, then 1. Rows therefore act like a ceiling, which matches the -0.12 centre offset in
        // CorrectPositionMapChipRate.
        if(_pos.y > 0)
        {
            _y++;
        }
    }

    /// <summary>
    /// 指定したマップ座標から実際の座標を作成する
    /// </summary>
    public Vector3 CorrectPositionMapChipRate(int _x, int _y)
    {
        // Inverse of CheckNowPositionMapNumber. It returns the cell centre, x*0.24+0.12 and
        // y*0.24-0.12, with z left at 0. Cell (1, -1) gives (0.36, -0.36), which converts back to
        // (1, -1), so snapping twice lands on the same point.
        Vector3 ret = Vector3.zero;
        float addCalculation_x, addCalculation_y = 0f;

        ExRect rect = this.GetCollRect();

        addCalculation_x = 0.24f / 2f;
        addCalculation_y = 0.24f / 2f;

        ret.x = (_x * 0.24f + addCalculation_x);
        ret.y = (_y * 0.24f - addCalculation_y);
        
        return ret;
    }

    /// <summary>
    /// 次への移動先の座標を取得
    /// </summary>
    /// <param name="_pos">移動元座標</param>
    /// <param name="_dir">方向ベクトル</param>
    /// <returns>移動先の座標</returns>
    protected Vector3 GetNextMovePosition(Vector3 _pos, Vector3 _dir)
    {
        // Finds the cell of _pos, steps MoveLength cells along a cardinal direction, and returns a
        // point in that cell.
        int x = 0, y = 0;

        //現マップ座標を取得
        CheckNowPositionMapNumber(_pos, ref x, ref y);

        //方向ベクトルから移動座標を求める
        Vector2 dir = _dir.normalized;
        // Only exact cardinal directions change the cell, using Unity's Vector2 equality, which
        // tolerates tiny float error. Diagonal or zero directions leave the cell unchanged, and
        // the result is then the current cell's centre.
        if (dir == Vector2.up)
        {
            y += this.MoveLength;
        }
        else if (dir == Vector2.down)
        {
            y -= this.MoveLength;
        }
        else if (dir == Vector2.right)
        {
            x += this.MoveLength;
        }
        else if (dir == Vector2.left)
        {
            x -= this.MoveLength;
        }

        //移動座標から移動先の座標へ
        Vector3 ret = CorrectPositionMapChipRate(x, y);
        // Only the coordinate along the movement is snapped to the cell centre; the cross
        // coordinate keeps the value from _pos. For example, starting at (0.40, -0.36) and moving
        // up lands in cell (1, 0) and returns (0.40, -0.12).
        if(dir == Vector2.up || dir == Vector2.down)
        {
            ret.x = _pos.x;
        }
        else if(dir == Vector2.left || dir == Vector2.right)
        {
            ret.y = _pos.y;
        }

        return ret;
    }

    /// <summary>
    /// 最初の初期化
    /// </summary>
    protected virtual void Start()
    {
        // CharacterMoveCustom is looked up first; BaseCharacterMove is used only when no
        // CharacterMoveCustom is found.
        AnimCtrl = Util.GetSafeComponent<DirectionalAnimation>(this.gameObject);
        MoveCtrl = Util.GetSafeComponent<CharacterMoveCustom>(this.gameObject);
        if(MoveCtrl == null)
        {
            MoveCtrl = Util.GetSafeComponent<BaseCharacterMove>(this.gameObject);
        }
    }

    /// <summary>
    /// アニメーションスクリプトの取得等
    /// </summary>
    protected void GetDirectionalAnimationClass()
    {
        // Lets code that runs before Start obtain the animation component on demand.
        if (AnimCtrl == null)
        {
            AnimCtrl = Util.GetSafeComponent<DirectionalAnimation>(this.gameObject);
        }
    }

    /// <summary>
    /// 接触時の挙動を行う処理
    /// </summary>
    protected virtual void DoCollision()
    {
        // Resolves an overlap after movement by undoing the move on as few axes as possible,
        // testing with IsCollisionMap.
        Vector3 saveMovePos = this.transform.position;
        if (IsCollisionMap(saveMovePos))
        {
            Vector3 newPos = this.transform.position;
            // First tries the new x with the old y. If that point is free, only the vertical part
            // of the move is undone, so the character slides along the wall horizontally.
            saveMovePos.y = this.PrevPosition.y;
            if (IsCollisionMap(saveMovePos) == false)
            {
                newPos.y = this.PrevPosition.y;
            }
            else
            {
                // Next tries the new y with the old x. If that point also collides, the character
                // returns fully to PrevPosition.
                saveMovePos = this.transform.position;
                saveMovePos.x = this.PrevPosition.x;
                if (IsCollisionMap(saveMovePos) == false)
                {
                    newPos.x = this.PrevPosition.x;
                }
                else
                {
                    newPos = this.PrevPosition;
                }
            }
            this.transform.position = newPos;

            // Any push-back ends the current step. MoveTargetPosition and NextMoveDirection are
            // kept.
            this.StopMove();

            //接触時の挙動
            
            if (CharaKind == eCharacterKind.Main && FrontCollDirSave == -1)
            {
                // The main player's bump-sound hook only fires when no corner-turn decision is
                // stored and the last step direction matches the direction of FrontCollDirSaveVec.
                if (PrevMoveDirection.normalized == this.FrontCollDirSaveVec.normalized)
                {
                    CollisionToNPCPlaySe(this.transform.position, PrevMoveDirection.normalized);
                }
            }
        }

        // Updated on every call, whether or not a collision occurred, so the next push-back
        // returns to the last accepted position.
        this.PrevPosition = this.transform.position;
    }

    /// <summary>
    /// 指定した座標にマップが衝突しているかの確認
    /// </summary>
    /// <returns></returns>
    public bool IsCollisionMap(Vector3 _pos)
    {
        // Tests a box around _pos against the map edges (main player only) and against tile
        // collision types.
        Vector3 pos = Vector3.zero;

        //キャラの基準の向きに合わせる
        ExRect rect = GetCollRect();

        // Box size in world units, taken from the rect size in cells.
        float w = rect.sizeW * 0.24f;
        float h = rect.sizeH * 0.24f;
        // The box is centred on _pos and shifted by the margins in cells. For even sizes it moves
        // a further half cell right on x and down on y, the same shift that DrawGizmosCube draws.
        float startPos_x = 0f - w * 0.5f + rect.marginX * 0.24f 
            + ((rect.sizeW % 2) != 0 ? 0f : 0.12f);
        float startPos_y = 0f - h * 0.5f + rect.marginY * 0.24f 
            - ((rect.sizeH % 2) != 0 ? 0f : 0.12f); 

        //適度に分割して判定を行うのが良い

        //横幅の左下を起点に
        startPos_x += 0.01f;
        // The box is shrunk by 0.01 on every side so that a box exactly filling its cells does not
        // touch the neighbouring cells. For a 1x1 rect with no margin, the tested area runs from
        // -0.11 to 0.11 around _pos on both axes.
        startPos_y += 0.01f;
        w += -0.02f;
        h += -0.02f;

        // Map-edge limits apply only to Main; other kinds go straight to the tile sampling.
        if (CharaKind == eCharacterKind.Main)
        {
            // The debug flag switches off all collision for the main player, map edges included.
            if (SingletonMonoBehaviour<DebugController>.Instance.IsDebugMainPlayerColl)
            {
                return false;
            }

            // The map's left edge is the AutoTileMap transform's x, and the right edge adds
            // MapTileWidth times CellSize.x. The top edge is the transform's y, and the bottom
            // edge subtracts MapTileHeight times CellSize.y, so the map extends right and down
            // from its transform. Each edge hit calls MapCollSeOnceDisable before reporting a
            // collision.
            float makePoint = AutoTileMap.Instance.transform.position.x;
            //左端に触れた
            if (makePoint > _pos.x + startPos_x)
            {
                MapCollSeOnceDisable();
                return true;
            }
            //右端に触れた
            makePoint += AutoTileMap.Instance.MapTileWidth * AutoTileMap.Instance.CellSize.x;
            if (makePoint < _pos.x + startPos_x + w)
            {
                MapCollSeOnceDisable();
                return true;
            }
            //上端に触れた
            makePoint = AutoTileMap.Instance.transform.position.y;
            if (makePoint < _pos.y + startPos_y + h)
            {
                MapCollSeOnceDisable();
                return true;
            }
            //下端に触れた
            makePoint -= AutoTileMap.Instance.MapTileHeight * AutoTileMap.Instance.CellSize.y;
            if (makePoint > _pos.y + startPos_y)
            {
                MapCollSeOnceDisable();
                return true;
            }
        }

        {
            //指定した幅や高さの範囲分の判断の分割数
            const int DO_COLL_MAP_DIVISION = 6;

            // Samples a 6x6 grid of points with Lerp factors 0, 0.2, 0.4, 0.6, 0.8 and 1, so both
            // box edges are included. For the 1x1 example the points are 0.044 apart. Only
            // PASSABLE and OVERLAY count as free, and the first other type found ends the scan
            // with a collision.
            for (int tmpX = 0; tmpX < DO_COLL_MAP_DIVISION; tmpX++)
            {
                for (int tmpY = 0; tmpY < DO_COLL_MAP_DIVISION; tmpY++)
                {
                    pos.x = _pos.x + Mathf.Lerp(startPos_x, startPos_x + w, tmpX / (float)(DO_COLL_MAP_DIVISION - 1));
                    pos.y = _pos.y + Mathf.Lerp(startPos_y, startPos_y + h, tmpY / (float)(DO_COLL_MAP_DIVISION - 1));

                    switch (AutoTileMap.Instance.GetAutotileCollisionAtPosition(pos))
                    {
                        case eTileCollisionType.PASSABLE:
                        case eTileCollisionType.OVERLAY:
                            break;
                        default:
                            return true;
                    }
                }
            }
        }

        // All 36 sample points were free.
        return false;
    }

    /// <summary>
    /// マップ座標による移動先の確認
    /// </summary>
    /// <param name="_pos">現在の座標</param>
    /// <param name="_dir">方向ベクトル</param>
    /// <returns>true = 移動可能 / false = 移動不可能</returns>
    protected bool CheckNextMovePosition(Vector3 _pos, Vector3 _dir)
    {
        // MoveTargetPosition is set as a side effect even when the method later returns false;
        // UpdateMovement resets it in that case.
        this.MoveTargetPosition = GetNextMovePosition(_pos, _dir);

        //衝突判定後、片方が当たっていない状態の場合は、進行方向を修正させる

        if(this.CharaKind == eCharacterKind.Main && this.MoveLength == 1)
        {
            //アレンジのしやすさを重視するため、細かく制御
            float check_time = SingletonMonoBehaviour<OriginalGameData>.Instance.GetSysDirTime();
            // The corner-turn search is limited to a main player stepping one cell. It only starts
            // when GetSysDirTime is not negative, the target cell is blocked, and
            // CheckMainFrontEventRect(true) is false. A blocked target alone is not rejected here:
            // if no search runs, the step proceeds and DoCollision pushes the character back
            // afterwards.
            if(check_time >= 0f && IsCollisionMap(this.MoveTargetPosition)
                    && CharacterManager.Instance.CheckMainFrontEventRect(true) == false)
            {
                // A negative value means the timer has not started. The first blocked call sets
                // the deadline to the current time plus check_time, using realtimeSinceStartup,
                // which is unscaled time.
                if (FrontCollWaitTimeSave < 0)
                {
                    FrontCollWaitTimeSave = Time.realtimeSinceStartup + check_time;
                }
                // The search only runs once the deadline has passed and FrontCollRunKind is 0.
                // Until then, control falls through to the other-character check.
                if(FrontCollWaitTimeSave <= Time.realtimeSinceStartup
                    && CharacterManager.Instance.FrontCollRunKind == 0)
                {
                    Vector3 checkPos = this.MoveTargetPosition;
                    int check_length = CharacterManager.Instance.FrontCollCheckAround;
                    bool setDir = false;
                    bool setDirRight = false;
                    bool setFLAG0 = false;

                    // subf is +1 when moving right and -1 when moving left, so checkPos.x +
                    // 0.24*subf is always the blocked column ahead.
                    float startPos = 0f;
                    int subf = 1;
                    float lengthCalc;
                    //進行方向の横移動か
                    if(Mathf.Abs(_dir.x) > Mathf.Abs(_dir.y))
                    {
                        //左右の進行方向
                        if (_dir.x > 0)
                        {
                            // checkPos moves back one cell from the target to the column being
                            // left. The search then probes cells beside the character and the
                            // diagonal cells ahead of them.
                            checkPos.x -= 0.24f;
                        }
                        else
                        {
                            checkPos.x += 0.24f;
                            subf = -1;
                        }
                        bool check_1 = false;
                        // Reuses an earlier decision. If FrontCollDirSave is 0 (up) or 1 (down)
                        // and FrontCollDirSaveF matches this column within 0.001, the same turn is
                        // taken again without searching.
                        if (FrontCollDirSave == 0 || FrontCollDirSave == 1)
                        {
                            if(Mathf.Abs(checkPos.x - FrontCollDirSaveF) < 0.001f)
                            {
                                check_1 = true;
                                setDir = true;
                                if (FrontCollDirSave == 1)
                                {
                                    setDirRight = true;
                                }
                            }
                        }
                        if(check_1 == false)
                        {
                            // A fresh search first clears any stored decision.
                            FrontCollDirSave = -1;
                            FrontCollDirSaveF = -1f;
                            startPos = checkPos.y;
                            // For each distance i from 1 to check_length, probes the cell i rows
                            // up and then the cell i rows down from the current column. Each probe
                            // also checks the diagonal cell ahead of that side cell.
                            for (int i = 1; i <= check_length; i++)
                            {
                                checkPos.y = startPos;
                                checkPos.y += 0.24f * i;
                                // At distance 1 above, a blocked cell only sets setFLAG0. A free
                                // cell whose diagonal ahead is also free chooses up.
                                if (i == 1)
                                {
                                    if (IsCollisionMap(checkPos))
                                    {
                                        setFLAG0 = true;
                                    }
                                    else
                                    {
                                        checkPos.x += 0.24f * subf;
                                        if (IsCollisionMap(checkPos) == false)
                                        {
                                            setDir = true;
                                            setDirRight = false;
                                            break;
                                        }
                                        checkPos.x -= 0.24f * subf;
                                    }
                                }
                                else
                                {
                                    // Beyond distance 1, the search stops at the first side cell
                                    // that is either blocked or has a free diagonal ahead, and
                                    // chooses that side.
                                    if (IsCollisionMap(checkPos))
                                    {
                                        setDir = true;
                                        setDirRight = false;
                                        break;
                                    }
                                    checkPos.x += 0.24f * subf;
                                    if (IsCollisionMap(checkPos) == false)
                                    {
                                        setDir = true;
                                        setDirRight = false;
                                        break;
                                    }
                                    checkPos.x -= 0.24f * subf;
                                }

                                checkPos.y = startPos;
                                checkPos.y -= 0.24f * i;
                                // At distance 1 below, a blocked cell together with a blocked cell
                                // above ends with no turn, so the method returns false. A blocked
                                // cell below alone chooses up. A free cell below chooses down if
                                // its diagonal ahead is free or if the cell above was blocked.
                                if (i == 1)
                                {
                                    if (IsCollisionMap(checkPos))
                                    {
                                        if (setFLAG0)
                                        {
                                            break;
                                        }
                                        setDir = true;
                                        setDirRight = false;
                                        break;
                                    }
                                    checkPos.x += 0.24f * subf;
                                    if (IsCollisionMap(checkPos) == false)
                                    {
                                        setDir = true;
                                        setDirRight = true;
                                        break;
                                    }
                                    checkPos.x -= 0.24f * subf;
                                    if (setFLAG0)
                                    {
                                        setDir = true;
                                        setDirRight = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (IsCollisionMap(checkPos))
                                    {
                                        setDir = true;
                                        setDirRight = true;
                                        break;
                                    }
                                    checkPos.x += 0.24f * subf;
                                    if (IsCollisionMap(checkPos) == false)
                                    {
                                        setDir = true;
                                        setDirRight = true;
                                        break;
                                    }
                                    checkPos.x -= 0.24f * subf;
                                }

                                // If nothing decided by the last distance, up is chosen. When
                                // check_length is 0 or less, the loop body never runs, setDir
                                // stays false and the step is refused.
                                if (i == check_length)
                                {
                                    setDir = true;
                                    setDirRight = false;
                                    break;
                                }
                            }
                        }
                        if (setDir)
                        {
                            //進行方向を曲げて大丈夫かを計算する
                            int moveDirX = 0;
                            int moveDirY = 1;
                            if (setDirRight)
                            {
                                moveDirY = -1;
                            }
                            // The proposed turn is passed as (0, 1) for up or (0, -1) for down.
                            // The base class returns true, which rejects the turn, so corner
                            // turning only happens in subclasses that override it. After a
                            // rejection, control continues to the other-character check.
                            bool revers = IsInputVectorRevers(moveDirX, moveDirY);
                            if (revers == false)
                            {
                                // Records the decision as code 0 (up) or 1 (down), with checkPos.x
                                // as the search left it. It then sets the facing and both
                                // directions, and sets IsMoveMapCollChangeDir so UpdateMovement
                                // skips its mid-step turn adjustment.
                                Vector2 moveDir = Vector2.up;
                                lengthCalc = checkPos.x;
                                FrontCollDirSaveF = lengthCalc;
                                FrontCollDirSave = 0;
                                if (setDirRight)
                                {
                                    moveDir = Vector2.down;
                                    FrontCollDirSave = 1;
                                }
                                this.UpdateDirectionAnimation(moveDir);
                                this.MoveDirection = moveDir;
                                this.NextMoveDirection = moveDir;
                                this.IsMoveMapCollChangeDir = true;
                                // The recursive call recomputes MoveTargetPosition for the turned
                                // direction, applies the same rules to it, and its result is
                                // returned.
                                return CheckNextMovePosition(_pos, moveDir);
                            }
                        }
                        else
                        {
                            // The search found no usable side, so the step is refused.
                            return false;
                        }
                    }
                    else
                    {
                        //上下の進行方向
                        if (_dir.y > 0)
                        {
                            // Vertical mirror of the case above. checkPos moves back one row, and
                            // subf is -1 when moving down, so checkPos.y + 0.24*subf is the
                            // blocked row ahead. Probes go right (+x) first, then left, and the
                            // stored codes are 2 for right and 3 for left.
                            checkPos.y -= 0.24f;
                        }
                        else
                        {
                            checkPos.y += 0.24f;
                            subf = -1;
                        }
                        bool check_2 = false;
                        // Reuses a stored right (2) or left (3) decision when FrontCollDirSaveF
                        // matches this row within 0.001.
                        if (FrontCollDirSave == 2 || FrontCollDirSave == 3)
                        {
                            if (Mathf.Abs(checkPos.y - FrontCollDirSaveF) < 0.001f)
                            {
                                check_2 = true;
                                setDir = true;
                                if (FrontCollDirSave == 3)
                                {
                                    setDirRight = true;
                                }
                            }
                        }
                        if (check_2 == false)
                        {
                            FrontCollDirSave = -1;
                            FrontCollDirSaveF = -1f;
                            startPos = checkPos.x;
                            // Same search as the horizontal case, with right in place of up and
                            // left in place of down.
                            for (int i = 1; i <= check_length; i++)
                            {
                                checkPos.x = startPos;
                                checkPos.x += 0.24f * i;
                                if (i == 1)
                                {
                                    if (IsCollisionMap(checkPos))
                                    {
                                        setFLAG0 = true;
                                    }
                                    else
                                    {
                                        checkPos.y += 0.24f * subf;
                                        if (IsCollisionMap(checkPos) == false)
                                        {
                                            setDir = true;
                                            setDirRight = false;
                                            break;
                                        }
                                        checkPos.y -= 0.24f * subf;
                                    }
                                }
                                else
                                {
                                    if (IsCollisionMap(checkPos))
                                    {
                                        setDir = true;
                                        setDirRight = false;
                                        break;
                                    }
                                    checkPos.y += 0.24f * subf;
                                    if (IsCollisionMap(checkPos) == false)
                                    {
                                        setDir = true;
                                        setDirRight = false;
                                        break;
                                    }
                                    checkPos.y -= 0.24f * subf;
                                }

                                checkPos.x = startPos;
                                checkPos.x -= 0.24f * i;
                                if (i == 1)
                                {
                                    if (IsCollisionMap(checkPos))
                                    {
                                        if (setFLAG0)
                                        {
                                            break;
                                        }
                                        setDir = true;
                                        setDirRight = false;
                                        break;
                                    }
                                    checkPos.y += 0.24f * subf;
                                    if (IsCollisionMap(checkPos) == false)
                                    {
                                        setDir = true;
                                        setDirRight = true;
                                        break;
                                    }
                                    checkPos.y -= 0.24f * subf;
                                    if (setFLAG0)
                                    {
                                        setDir = true;
                                        setDirRight = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (IsCollisionMap(checkPos))
                                    {
                                        setDir = true;
                                        setDirRight = true;
                                        break;
                                    }
                                    checkPos.y += 0.24f * subf;
                                    if (IsCollisionMap(checkPos) == false)
                                    {
                                        setDir = true;
                                        setDirRight = true;
                                        break;
                                    }
                                    checkPos.y -= 0.24f * subf;
                                }

                                if (i == check_length)
                                {
                                    setDir = true;
                                    setDirRight = false;
                                    break;
                                }
                            }
                        }
                        if (setDir)
                        {
                            //進行方向を曲げて大丈夫かを計算する
                            int moveDirX = 1;
                            int moveDirY = 0;
                            if (setDirRight)
                            {
                                moveDirX = -1;
                            }
                            // The proposed turn is passed as (1, 0) for right or (-1, 0) for left;
                            // the base class rejects it in the same way.
                            bool revers = IsInputVectorRevers(moveDirX, moveDirY);
                            if (revers == false)
                            {
                                // Records code 2 or 3 with checkPos.y, turns, and re-runs the
                                // check in the new direction.
                                Vector2 moveDir = Vector2.right;
                                lengthCalc = checkPos.y;
                                FrontCollDirSaveF = lengthCalc;
                                FrontCollDirSave = 2;
                                if (setDirRight)
                                {
                                    moveDir = Vector2.left;
                                    FrontCollDirSave = 3;
                                }
                                this.UpdateDirectionAnimation(moveDir);
                                this.MoveDirection = moveDir;
                                this.NextMoveDirection = moveDir;
                                this.IsMoveMapCollChangeDir = true;
                                return CheckNextMovePosition(_pos, moveDir);
                            }
                        }
                        else
                        {
                            // No usable side was found, so the step is refused.
                            return false;
                        }
                    }
                }
            }
        }
        else
        {
            //縦横移動が一定ではないので、プレイヤー側と合わせる処理が難しい。なので基本マス移動を行う
        }

        // IsOtherPlayerCollBreak is set when the main player begins a step while already
        // overlapping another character. While it is set, the overlap check is skipped so the
        // player can walk out instead of staying stuck.
        if(IsOtherPlayerCollBreak)
        {
            return true;
        }

        //プレイヤーやNPCに衝突しているのであれば、それも確認する
        if (CharacterManager.Instance.CheckCollisionOtherPlayer(this))
        {
            // The step is blocked by another character. Only the main player gets the bump-sound
            // hook, and the step is refused.
            if(this.CharaKind == eCharacterKind.Main)
            {
                CollisionToNPCPlaySe(_pos, _dir);
            }
            //衝突している
            return false;
        }

        // No other character is in the way, so the step is accepted.
        return true;
    }

    /// <summary>
    /// The base class returns true, which makes CheckNextMovePosition discard every proposed corner
    /// turn. An override returns false to allow the turn given as (_x, _y).
    /// </summary>
    protected virtual bool IsInputVectorRevers(int _x, int _y)
    {
        return true;
    }

    /// <summary>
    /// Empty hook, called when the main player is blocked by another character
    /// (CheckNextMovePosition) or pushed back by the map (DoCollision).
    /// </summary>
    protected virtual void CollisionToNPCPlaySe(Vector3 _pos, Vector3 _dir)
    {
    }

    /// <summary>
    /// Empty hook, called with zero vectors each time the main player reaches a cell centre in
    /// UpdateMovement.
    /// </summary>
    protected virtual void UpdateToNPCPlaySe(Vector3 _pos, Vector3 _dir)
    {
    }

    /// <summary>
    /// Called on arrival at a cell for Sub characters and tracking Non characters, with the arrival
    /// position and after NextMoveDirection has been cleared. An override sets NextMoveDirection;
    /// leaving it zero stops the character.
    /// </summary>
    protected virtual void UpdateNextDirectionSubPlayer(Vector3 _pos)
    {
    }

    /// <summary>
    /// プレイヤー前方コリジョンの影響を受けてるかどうか
    /// </summary>
    /// <returns></returns>
    public virtual bool IsNowFrontTraking()
    {
        // Returning true makes a Non character behave like a follower: it uses the main player's
        // speed, gets its next direction from the hook, and skips DoCollision.
        return false;
    }

    /// <summary>
    /// パーティーに一人追加
    /// （パーティーに参加しておらず、かつ
    /// パーティー定員が2名以上であることが前提条件）
    /// </summary>
    /// <param name="_number">一つ前の番号(空きがない場合-1)</param>
    /// <returns></returns>
    public virtual void AddParty(int _number)
    {
    }

    /// <summary>
    /// パーティーから除外
    /// （パーティーに参加していることが前提条件）
    /// （除外対象がプレイヤー本人の場合は不可処理）
    /// </summary>
    public virtual void DelParty()
    {
    }

    /// <summary>
    /// パーティーに加わっているサブキャラの位置を繰り上げます
    /// </summary>
    /// <param name="_number">繰り上げ開始番号</param>
    public virtual void ChangePartyNumber(int _number)
    {
    }
    
    /// <summary>
    /// パーティー番号を取得
    /// </summary>
    /// <returns></returns>
    public virtual int GetPartyNumber()
    {
        // -1 means the character is not in a party.
        return -1;
    }

    /// <summary>
    /// スプライトの座標をセットします
    /// </summary>
    /// <param name="_x"></param>
    /// <param name="_y"></param>
    public void SetSpritePos(float _x, float _y)
    {
        // Needs a direct child named Sprite; Transform.Find returns null without one, and the next
        // line would then throw. Only the drawn sprite moves relative to the character, keeping
        // its z, so the collision position and cell are unchanged.
        Transform setSprite = this.transform.Find("Sprite");
        setSprite.localPosition = new Vector3(_x, _y, setSprite.localPosition.z);
    }

    /// <summary>
    /// スプライトの座標を加算します
    /// </summary>
    /// <param name="_x"></param>
    /// <param name="_y"></param>
    public void AddSpritePos(float _x, float _y)
    {
        Transform setSprite = this.transform.Find("Sprite");
        // Adds the offsets to the Sprite child's local position, with the same child requirement
        // as SetSpritePos.
        setSprite.localPosition = new Vector3(setSprite.localPosition.x + _x, setSprite.localPosition.y + _y, setSprite.localPosition.z);
    }

    /// <summary>
    /// 目に見えるかどうか
    /// </summary>
    /// <param name="_value"></param>
    public virtual void SetVisible(bool _value)
    {
        // Needs AnimCtrl from Start. The shadow is optional and follows the sprite's visibility.
        this.AnimCtrl.TargetSpriteRenderer.enabled = _value;
        if (this.ShadowSprite != null)
        {
            this.ShadowSprite.enabled = _value;
        }
    }

    /// <summary>
    /// キャラクターの移動を止める
    /// </summary>
    public void StopMove()
    {
        // Clears only the direction and the moving flag. NextMoveDirection, MoveTargetPosition and
        // MoveLength are left for callers to reset.
        this.MoveDirection = Vector3.zero;
        this.IsNowMove = false;
    }

    /// <summary>
    /// 方向ベクトルの更新
    /// </summary>
    /// <param name="_dir"></param>
    public virtual void UpdateDirection(Vector3 _dir)
    {
        // The next direction is always recorded. The current direction only changes between steps,
        // so a step in progress finishes on its axis and the turn happens at the next cell in
        // UpdateMovement.
        this.NextMoveDirection = _dir;
        if(IsNowMove == false)
        {
            this.MoveDirection = _dir;
        }
        // The facing follows MoveDirection, so during a step it keeps showing the current step's
        // direction.
        UpdateDirectionAnimation();
    }

    /// <summary>
    /// プレイヤーから外れていて良いかどうかの確認
    /// </summary>
    /// <param name="_isCall"></param>
    /// <returns></returns>
    public virtual bool UpdateDirectionSubPlayer(bool _isCall)
    {
        // The base class always allows the character to leave the player.
        return true;
    }

    /// <summary>
    /// アニメーションを切り替える
    /// </summary>
    public void UpdateDirectionAnimation()
    {
        // IsMoveDirHolding freezes the facing against changes made through this overload.
        if (IsMoveDirHolding == false)
        {
            UpdateDirectionAnimation(this.MoveDirection);
        }
    }

    /// <summary>
    /// アニメーションを切り替える処理（並じみを除去する為）
    /// </summary>
    /// <param name="_dir"></param>
    public void UpdateDirectionAnimation(Vector3 _dir)
    {
        // With idle animation turned off, the animator is stopped and the method returns early, so
        // the facing is never changed through this method.
        if (IsIdleAnimation)
            AnimCtrl.IsPlaying = true;
        else
        {
            AnimCtrl.IsPlaying = false;
            return;
        }

        // The facing changes only when the direction has a component larger than 0.001. A zero
        // vector keeps the previous facing, which GetAnimDirection and GetCollRect go on using.
        // Every branch passes the full vector to SetAnimDirection.
        if (_dir.y > 0.001f)
        {
            AnimCtrl.SetAnimDirection(_dir);
            return;
        }
        else if (_dir.y < -0.001f)
        {
            AnimCtrl.SetAnimDirection(_dir);
            return;
        }
        else if (_dir.x > 0.001f)
        {
            AnimCtrl.SetAnimDirection(_dir);
            return;
        }
        else if (_dir.x < -0.001f)
        {
            AnimCtrl.SetAnimDirection(_dir);
            return;
        }
    }

    /// <summary>
    /// 自身の移動を行う
    /// </summary>
    public virtual void UpdateMovement()
    {
        //NPCやプレイヤー本人にのみ当たる処理
        if (this.CharaKind == eCharacterKind.Main)
        {
            // Only the main player refreshes its facing and checks for events here.
            UpdateDirectionAnimation();
            // An event that starts while the character is not holding cancels the move in
            // progress. The character stops where it stands, which may be between cells, and its
            // next direction is dropped.
            if(this.IsWaitHolding == false && CharacterManager.Instance.IsPlayerEventSucessStop == true)
            {
                //移動中にイベントが始まった場合は、移動を強制的に終了させる
                this.StopMove();
                this.NextMoveDirection = Vector3.zero;
                this.MoveTargetPosition = this.transform.position;
            }
        }


        //移動コントローラーが取得されていなければ座標系のオブジェクトにのみ移動は可能
        if (MoveCtrl == null)
        {
            // Without a move controller nothing moves, although the main player's event handling
            // above has already run.
            return;
        }
        //移動不可状態であれば何もしない
        if (MoveCtrl.IsMove == false)
        {
            return;
        }

        // The overlap exemption lasts only until the character no longer overlaps another
        // character.
        if (this.IsOtherPlayerCollBreak)
        {
            if (CharacterManager.Instance.CheckCollisionOtherPlayer(this) == false)
            {
                this.IsOtherPlayerCollBreak = false;
            }
        }

        Vector3 moveCheckPos = this.MoveDirection;
        // A new step begins when a direction is set and no step is running.
        if (moveCheckPos.sqrMagnitude > 0f && !IsNowMove)
        {
            IsNowMove = true;
            if(CharaKind == eCharacterKind.Main)
            {
                // If the main player already overlaps someone when the step starts, the exemption
                // is set so CheckNextMovePosition lets it move away.
                if (CharacterManager.Instance.CheckCollisionOtherPlayer(this))
                {
                    this.IsOtherPlayerCollBreak = true;
                }
            }
            // The step was refused, so the target resets to the current position. When
            // IsWaitHolding is set, MoveDirection is kept, so the same step is attempted again on
            // the next frame.
            if (CheckNextMovePosition(this.transform.position, this.MoveDirection) == false)
            {
                //移動方向と目的座標を再設定
                if (this.IsWaitHolding == false)
                {
                    this.MoveDirection = Vector3.zero;
                    MoveLength = 1;
                }
                this.MoveTargetPosition = this.transform.position;
                IsNowMove = false;
            }
        }

        bool isMove = false;
        // Followers use the main player's speed so they keep pace with it. Other characters get
        // their speed from RunMoveSpeed.
        if (CharaKind == eCharacterKind.Sub)
            isMove = true;
        else if (CharaKind == eCharacterKind.Non && IsNowFrontTraking())
            isMove = true;

        if (isMove == false)
        {
            //通常のスピードを取得する
            MoveCtrl.RunMoveSpeed(IsNowMove);
        }
        else
        {
            //メインプレイヤーのスピードを取得
            MoveCtrl.NowSpeed = CharacterManager.Instance.GetMainPlayerMoveSpeed();
        }

        // Speed is updated even when idle, so RunMoveSpeed also receives IsNowMove false.
        if (!IsNowMove)
            return;

        //移動量を設定
        Vector3 movePos = this.transform.position;

        //進行方向の代入
        this.PrevMoveDirection = this.MoveDirection;
        // Directions are normalised to Vector2 for the cardinal comparisons below; a non-cardinal
        // direction never counts as arriving.
        Vector2 dir = this.MoveDirection.normalized;
        Vector2 nextDir = this.NextMoveDirection.normalized;

        // Tentative position for this frame. For example, speed 1.2 and deltaTime 0.1 move 0.12
        // units.
        Vector3 calc = this.transform.position + this.MoveDirection
                            * MoveCtrl.NowSpeed
                            * Time.deltaTime;
        float nextLength = 0f;
        bool setNextMove = false;
        // The step arrives when the tentative position reaches or passes the target, and
        // nextLength holds the overshoot. Moving up toward target y 0.36 from 0.30 with a 0.12
        // step gives calc.y 0.42 and an overshoot of 0.06.
        if (dir == Vector2.up)
        {
            if (this.MoveTargetPosition.y <= calc.y)
            {
                nextLength = calc.y - this.MoveTargetPosition.y;
                setNextMove = true;
            }
        }
        else if(dir == Vector2.down)
        {
            if(this.MoveTargetPosition.y >= calc.y)
            {
                nextLength = this.MoveTargetPosition.y - calc.y;
                setNextMove = true;
            }
        }
        else if (dir == Vector2.right)
        {
            if (this.MoveTargetPosition.x <= calc.x)
            {
                nextLength = calc.x - this.MoveTargetPosition.x;
                setNextMove = true;
            }
        }
        else if(dir == Vector2.left)
        {
            if(this.MoveTargetPosition.x >= calc.x)
            {
                nextLength = this.MoveTargetPosition.x - calc.x;
                setNextMove = true;
            }
        }

        //プレイヤー進行方向の変更に対しての特殊対応
        if( this.CharaKind == eCharacterKind.Main && this.IsMoveMapCollChangeDir == false
            && setNextMove == false && nextDir != Vector2.zero && dir != nextDir)
        {
            //特殊な修正を行わないと駄目な奴
            Vector3 subMovePos = this.MoveTargetPosition;
            // Applies when the main player asks to turn mid-step and the step was not itself a
            // corner turn. If more than MoveChangeDirDis remains to the target, the target moves
            // back one cell to the cell being left and counts as reached, so the player snaps back
            // and turns there. Closer to the target, the step completes first.
            if (dir == Vector2.up)
            {
                if (Mathf.Abs(this.MoveTargetPosition.y - calc.y) 
                    > CharacterManager.Instance.MoveChangeDirDis)
                {
                    subMovePos.y -= 0.24f;
                    setNextMove = true;
                }
            }
            else if (dir == Vector2.down)
            {
                if (Mathf.Abs(this.MoveTargetPosition.y - calc.y)
                    > CharacterManager.Instance.MoveChangeDirDis)
                {
                    subMovePos.y += 0.24f;
                    setNextMove = true;
                }
            }
            else if (dir == Vector2.right)
            {
                if (Mathf.Abs(this.MoveTargetPosition.x - calc.x) 
                    > CharacterManager.Instance.MoveChangeDirDis)
                {
                    subMovePos.x -= 0.24f;
                    setNextMove = true;
                }
            }
            else if (dir == Vector2.left)
            {
                if (Mathf.Abs(this.MoveTargetPosition.x - calc.x) 
                    > CharacterManager.Instance.MoveChangeDirDis)
                {
                    subMovePos.x += 0.24f;
                    setNextMove = true;
                }
            }
            this.MoveTargetPosition = subMovePos;
        }

        if (setNextMove)
        {
            // On arrival the position snaps exactly to the target, and PrevPosition is set there
            // for DoCollision.
            IsMoveMapCollChangeDir = false;
            calc = this.MoveTargetPosition;
            this.PrevPosition = calc;
            bool checkEvent = false;
            // For the main player, arrival runs the sound hook, the manager's cell-centre check
            // and the encounter check.
            if (this.CharaKind == eCharacterKind.Main)
            {
                //次のマスに移動できたので、直前まで計算した座標を代入する
                UpdateToNPCPlaySe(Vector3.zero, Vector3.zero);
                //1マス移動を行い終えたので、マップ切り替え等の処理を行うかチェックする
                CharacterManager.Instance.MoveChipCenterCheck();
                //移動終了時にマップが被ったのであれば、下の処理は全て行わない
                if (CharacterManager.Instance.IsNextUpdateStop)
                {
                    // Returns before the position is written, so the transform keeps last frame's
                    // position and IsNowMove stays true.
                    return;
                }
                // An encounter stops the character on the reached cell and drops the overshoot.
                if (IsCheckEncount())
                {
                    checkEvent = true;
                    this.StopMove();
                    this.MoveTargetPosition = calc;
                    this.IsNowMove = false;
                    this.NextMoveDirection = Vector3.zero;
                    this.IsWaitHolding = false;
                    this.IsMoveDirHolding = false;
                    this.MoveLength = 1;
                    nextLength = 0f;
                }
            }
            if(checkEvent == false)
            {
                //プレイヤー以外の場合はここでも進行方向の計算を行う
                if (this.CharaKind == eCharacterKind.Sub)
                {
                    // Followers clear their next direction and let the hook choose a new one from
                    // the arrival cell; a zero result stops them below.
                    this.NextMoveDirection = Vector3.zero;
                    this.UpdateNextDirectionSubPlayer(calc);
                    nextDir = this.NextMoveDirection;
                }
                else if (CharaKind == eCharacterKind.Non && IsNowFrontTraking())
                {
                    this.NextMoveDirection = Vector3.zero;
                    this.UpdateNextDirectionSubPlayer(calc);
                    nextDir = this.NextMoveDirection;
                }

                // With no next direction, the character stops on the reached cell.
                if(nextDir == Vector2.zero)
                {
                    //移動可能ではないため、動作を完全に停止させます
                    this.StopMove();
                    this.IsWaitHolding = false;
                    this.IsMoveDirHolding = false;
                    this.MoveLength = 1;
                }
                else
                {
                    //隣へ移動するか、方向転換が行われるので、座標計算を行います。
                    if (CheckNextMovePosition(calc, nextDir) == false)
                    {
                        // The next step was refused, so the character stops on the reached cell.
                        // MoveDirection is then copied from the now-zero NextMoveDirection, and
                        // nextLength is 0, so no overshoot is added.
                        this.MoveTargetPosition = calc;
                        IsNowMove = false;
                        this.NextMoveDirection = Vector3.zero;
                        this.IsWaitHolding = false;
                        this.IsMoveDirHolding = false;
                        this.MoveLength = 1;
                        nextLength = 0f;
                    }

                    //次用に変更完了後は移動方向に変更
                    this.MoveDirection = this.NextMoveDirection;

                    // The overshoot carries into the next direction, so no distance is lost at a
                    // cell boundary. With a 0.06 overshoot turning right, calc.x gains 0.06.
                    // nextDir is the value read before CheckNextMovePosition ran.
                    if (nextLength > 0f)
                    {
                        Vector3 saveLen = nextDir;
                        saveLen *= nextLength;
                        calc += saveLen;
                    }
                }
            }
        }
        //現段階の予定座標を指定対象に代入する
        this.transform.position = calc;
        // After the position has been written, DoCollision runs when collision is enabled. Sub
        // characters and tracking Non characters skip it.
        if (IsColl)
        {
            bool check = true;
            switch (CharaKind)
            {
                case eCharacterKind.Sub:
                    check = false;
                    break;
                case eCharacterKind.Non:
                    if(IsNowFrontTraking())
                    {
                        check = false;
                    }
                    break;
            }
            if (check)
            {
                DoCollision();
            }
        }

    }

    /// <summary>
    /// 現在の向きを取得
    /// </summary>
    /// <returns></returns>
    public Vector2 GetAnimDirection()
    {
        // Before Start assigns AnimCtrl the facing defaults to down; GetCollRect and the cell
        // conversions depend on this value.
        if (this.AnimCtrl == null)
        {
            return Vector2.down;
        }
        return this.AnimCtrl.GetAnimDirection();
    }

    /// <summary>
    /// ビジュアルインペクター上でキャラの衝突判定矩形を変更すると利用可能
    /// </summary>
    public void OutPutCollRect(ref int _x, ref int _y, ref int _w, ref int _h)
    {
    }

    /// <summary>
    /// エンカウント判定
    /// </summary>
    private bool IsCheckEncount()
    {
        // The debug cancel flag or the manager's non-encounter flag suppresses encounters;
        // otherwise the manager checks the encounter area.
        if (SingletonMonoBehaviour<DebugController>.Instance.IsDebugEncountCansel)
            return false;
        if(CharacterManager.Instance.IsNonEncount == true)
        {
            return false;
        }
        return CharacterManager.Instance.CheckEncountArea();
    }

    /// <summary>
    /// マップ衝突音を同一マスで同時に鳴らさないようにする処理
    /// </summary>
    public virtual void MapCollSeOnceDisable() { }

    /// <summary>
    /// Draws the collision rect for the current facing as a red wire box, and a blue line to
    /// MoveTargetPosition while the character has not reached it.
    /// </summary>
    protected virtual void OnDrawGizmos()
    {
        ExRect rect = GetCollRect();
        Gizmos.color = new Color(1, 0, 0);
        DrawGizmosCube(true, rect);
        // A zero target is treated as having no target, so a target exactly at the world origin
        // gets no line.
        if (MoveTargetPosition != Vector3.zero && this.transform.position != this.MoveTargetPosition)
        {
            Gizmos.color = new Color(0, 0, 1);
            Gizmos.DrawLine(this.transform.position, this.MoveTargetPosition);
        }
    }

    /// <summary>
    /// The wire version applies the same half-cell shift for even sizes as IsCollisionMap, so it
    /// shows the tested area before the 0.01 shrink. The solid version centres the box on the
    /// margin offset alone.
    /// </summary>
    protected void DrawGizmosCube(bool _isWire, ExRect _rect)
    {
        if (_isWire)
        {
            //横幅 x 高さ； 1 x 2 / 2 x 1 / 2 x 2
            Gizmos.DrawWireCube(new Vector3(this.transform.position.x + (_rect.marginX * 0.24f)
                + ((_rect.sizeW % 2) == 0 ? 0.12f : 0f), this.transform.position.y + (_rect.marginY * 0.24f)
                - ((_rect.sizeH % 2) == 0 ? 0.12f : 0f), this.transform.position.z),
                new Vector3(_rect.sizeW * 0.24f, _rect.sizeH * 0.24f, 0f));
        }
        else
        {
            Gizmos.DrawCube(new Vector3(this.transform.position.x + _rect.marginX * 0.24f,
                this.transform.position.y + _rect.marginY * 0.24f,
                this.transform.position.z), new Vector3(_rect.sizeW * 0.24f, _rect.sizeH * 0.24f, 0f));
        }
    }
}
