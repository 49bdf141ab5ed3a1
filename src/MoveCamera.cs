/*
 * Moves a camera after a target each LateUpdate, easing with SmoothDamp. Optionally, it then
 * pushes the view back inside the bounds of the tile map. The camera aims to place the target at
 * the viewport center. The map bounds are built lazily from AutoTileMap and cached until
 * ResetCamera clears the cache. The view size is cached per zoom value, and the clamp uses it.
 */
using UnityEngine;
using CreativeSpore;
using CreativeSpore.RpgMapEditor;

[DisallowMultipleComponent] // DisallowMultipleComponent 複数追加防止属性クラス
public class MoveCamera : BaseCamera {
    /// <summary>
    /// カメラの追尾関連の設定をするためのクラスです.
    /// クラスのパラメータを、インスペクタで設定してください。
    /// </summary>
    [System.Serializable]
    public class CameraTracking {
        [SerializeField]
        [Tooltip("カメラを追尾させる対象を設定してください。")]
        private Transform targetObject = null;

        [SerializeField]
        [Range(0.0f, 10.0f)]
        [Tooltip("カメラを遅らせて追尾させる速度です。")]
        private float lateSpeed = 0;

        [Tooltip("カメラを対象に追尾させて動かすかどうかの判定です。")]
        [SerializeField]
        private bool isMove = true;

        [SerializeField]
        [Tooltip("設定された範囲の中にカメラを収めるかどうかの判定です。\nチェックを入れるとマップの端でカメラの追尾が止まります。")]
        private bool isKeepInside = true;

        public bool IsMove {
            get { return isMove; }
            set { isMove = value; }
        }

        public Transform TargetObject {
            get { return targetObject; }
            set { targetObject = value; }
        }

        public float LateSpeed {
            get { return lateSpeed; }
            set { lateSpeed = value; }
        }

        /// <summary>
        /// The setter is private, so this is set only through the serialized field in the
        /// inspector.
        /// </summary>
        public bool IsKeepInside {
            get { return isKeepInside; }
            private set { isKeepInside = value; }
        }
    }

    [Tooltip("カメラの追尾設定です。")]
    [SerializeField]
    private CameraTracking trakingSetting = new CameraTracking();

    private Vector3 trakingSpeed = Vector3.zero;
    private Rect trakingRect = new Rect();

    private float PrevZoom = -1f;
    private Vector3 RectLeftBottom = Vector3.zero;
    private Vector3 RectRightTop = Vector3.zero;

    /// <summary>
    /// The TrakingRect cache flag; clearing it forces the map bounds to be rebuilt on the next
    /// read.
    /// </summary>
    public bool IsTrakingRectCreate;
    public Vector3 RealPos;

    public CameraTracking TrakingSetting {
        get { return trakingSetting; }
    }

    public Vector3 TrakingSpeed {
        get { return trakingSpeed; }
        set { trakingSpeed = value; }
    }

    public Rect TrakingRect {
        get {
            if(!IsTrakingRectCreate) {
                IsTrakingRectCreate = true;
                // Size is tile count times cell size, so 20 tiles of 0.32 units give 6.4 units.
                trakingRect.width = AutoTileMap.Instance.MapTileWidth * AutoTileMap.Instance.CellSize.x;
                trakingRect.height = AutoTileMap.Instance.MapTileHeight * AutoTileMap.Instance.CellSize.y;
                // The map transform position is stored as the rect origin; RunTraking later shifts
                // it down by the height.
                trakingRect.x = AutoTileMap.Instance.transform.position.x;
                trakingRect.y = AutoTileMap.Instance.transform.position.y;
            }

            return trakingRect;
        }
    }

    /// <summary>
    /// カメラの再設定.
    /// </summary>
    /// <param name="_pos">Position 座標.</param>
    public void ResetCamera(Vector3 _pos) {
        this.IsTrakingRectCreate = false;
        // Keeps the current z so the camera stays at its distance from the 2D plane.
        transform.position = new Vector3(_pos.x, _pos.y, transform.localPosition.z);
    }

    /// <summary>
    /// Start関数.
    /// </summary>
    protected override void Start() {
        base.Start();

        Vector3 m_vector = new Vector3();
        // Snaps straight to the target on start instead of easing in from the scene position.
        if(IsTargetTrakingVector(ref m_vector)) {
            // 追加。カメラの位置を調整
            transform.position += m_vector;
        }
    }

    /// <summary>
    /// Update関数.
    /// </summary>
    protected override void Update() {
        base.Update();
    }

    /// <summary>
    /// LateUpdate関数.
    /// </summary>
    void LateUpdate() {
        // Runs after every Update so the target has already moved this frame.
        RunTraking();
    }

    public Rect GetCameraRect() {
        Rect ret = new Rect();
        // PrevZoom starts at -1, so the first call always measures the view corners. Later calls
        // measure them again only when Zoom changes.
        if(PrevZoom != Zoom) {
            PrevZoom = Zoom;
            // The depth passed is the distance from the camera to the z=0 plane, so the corners
            // lie on that plane.
            this.RectLeftBottom = this.CameraObject.ViewportToWorldPoint(new Vector3(0, 0, transform.localPosition.z * -1));
            RectRightTop = this.CameraObject.ViewportToWorldPoint(new Vector3(1, 1, transform.localPosition.z * -1));
        }

        ret.width = RectRightTop.x - RectLeftBottom.x;
        ret.height = RectRightTop.y - RectLeftBottom.y;
        // Only the size comes from the cached corners; the rect is always centered on the current
        // camera position.
        ret.center = transform.position;
        return ret;
    }

    private void RunTraking() {
        Vector3 m_vector = new Vector3();
        if(!IsTargetTrakingVector(ref m_vector)) { return; }

        // LateSpeed is the smoothing time, and trakingSpeed carries the velocity between frames.
        transform.position = Vector3.SmoothDamp(transform.position, m_vector, ref trakingSpeed, TrakingSetting.LateSpeed);

        if(!TrakingSetting.IsKeepInside) { return; }

        // カメラを移動できる範囲 これを移動オブジェクトの設定にする
        var m_cameraRect = GetCameraRect();
        Vector3 correctPos = Vector3.zero;

        // 追加 基本bottomをyに加工したものに変更
        var m2_trakingRect = this.TrakingRect;
        // The rect then spans from the map's y down by its height, so the map's position is its
        // top-left corner.
        m2_trakingRect.y -= m2_trakingRect.height;

        // Each value is the shift needed to bring that edge back inside the map, and is 0 if that
        // edge is already inside. With a map spanning x 0 to 10 and a view spanning -1 to 5,
        // m_left is 1 and m_right is 0.
        var m_left = (m_cameraRect.x < m2_trakingRect.x) ? m2_trakingRect.x - m_cameraRect.x : 0;
        var m_right = (m_cameraRect.xMax > m2_trakingRect.xMax) ? m2_trakingRect.xMax - m_cameraRect.xMax : 0;

        var m_bottom = (m_cameraRect.y < m2_trakingRect.y) ? m2_trakingRect.y - m_cameraRect.y : 0;
        var m_top = (m_cameraRect.yMax > m2_trakingRect.yMax) ? m2_trakingRect.yMax - m_cameraRect.yMax : 0;

        // If both sides stick out, the view is wider than the map, so the camera is centered on
        // the map; otherwise the single nonzero shift is applied.
        correctPos.x = (m_left != 0 && m_right != 0) ? (m2_trakingRect.center.x) - this.transform.position.x : m_left + m_right;

        // The same rule as the x axis, with the condition written the other way round.
        correctPos.y = (m_bottom == 0 || m_top == 0) ? m_top + m_bottom : (m2_trakingRect.center.y) - this.transform.position.y;
        transform.position += correctPos;
    }

    private bool IsTargetTrakingVector(ref Vector3 _value) {
        if(!TrakingSetting.IsMove) { return false; }

        if(TrakingSetting.TargetObject == null) { return false; }

        // Only the target's viewport depth is used, so the center point below is taken at the
        // target's depth.
        Vector3 ftargetPos = CameraObject.WorldToViewportPoint(TrakingSetting.TargetObject.position);
        // Offset from the world point at the viewport center to the target; adding it to the
        // camera position centers the target.
        Vector3 targetPos = TrakingSetting.TargetObject.position - CameraObject.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, ftargetPos.z));
        _value = transform.position + targetPos;
        return true;
    }
}
