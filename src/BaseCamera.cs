/*
 * Fits a 640x960 design area inside the screen and sets an orthographic camera's size from that
 * fitted area and a zoom factor. Awake fits the area and records the base and current orthographic
 * sizes. Start finds the Camera and fits the area again. Update pushes the size to the camera only
 * when Zoom has changed since the last frame, and also recomputes the half sizes and paddings used
 * by GetOrgX and GetOrgY. SetZoom applies a zoom at once, and the coroutines SetZoomFade and
 * SetRotation animate zoom or rotation over time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[DisallowMultipleComponent] // DisallowMultipleComponent 複数追加防止属性クラス
public class BaseCamera : MonoBehaviour {
    protected Camera cameraObject;

    // 内接する作成時解像度
    public const float INSCRIBED_VIRTUAL_WIDTH = 640f; // Graph2Dから生成
    public const float INSCRIBED_VIRTUAL_HEIGHT = 960f; // Graph2Dから生成
    public const float PIXELS_PER_UNIT = 100f;

    // backing fields
    [SerializeField]
    [Range(0.0f, 10.0f)]
    [Tooltip("ズーム値を設定してください。\n値を大きくするとよりズームされます。")]
    private float zoom = 1.0f;

    public float Zoom {
        get { return zoom; }
        set { zoom = value; }
    }

    public Camera CameraObject {
        get { return cameraObject; }
        protected set { cameraObject = value; }
    }

    // 内接する解像度の補間された値
    protected float VirtualWidth { get; set; }
    protected float VirtualHeight { get; set; }
    protected float HalfWidth { get; set; }
    protected float HalfHeight { get; set; }
    protected float PadW { get; set; }
    protected float PadH { get; set; }
    protected float WidthRatio { get; set; }
    protected float HeightRatio { get; set; }

    /// <summary>
    /// Starts at 0, so the first Update with a nonzero Zoom always applies the size and fills the
    /// half sizes and paddings.
    /// </summary>
    private float PrevFrameZoom = 0;

    private float BaseOrthographicSize { get; set; }
    private float NowOrthographicSize { get; set; }

    /// <summary>
    /// Awake関数.
    /// </summary>
    void Awake() {
        SetVirtualSize();
        // Base size at zoom 1, kept for GetZoomRate.
        BaseOrthographicSize = VirtualHeight / 2f / PIXELS_PER_UNIT;
        // Only stored here, because cameraObject is not assigned until Start; it reaches the
        // camera in the first Update.
        NowOrthographicSize = VirtualHeight / (2f * Zoom) / PIXELS_PER_UNIT;
    }

    /// <summary>
    /// Start関数.
    /// </summary>
    protected virtual void Start() {
        cameraObject = GetComponent<Camera>();
        SetVirtualSize();
    }

    /// <summary>
    /// Update関数.
    /// </summary>
    protected virtual void Update() {
        // Comparing against the previous frame keeps the camera and padding values from being
        // rewritten every frame.
        if(Zoom == PrevFrameZoom) { return; }

        PrevFrameZoom = Zoom;
        NowOrthographicSize = VirtualHeight / (2f * Zoom) / PIXELS_PER_UNIT;
        cameraObject.orthographicSize = NowOrthographicSize;

        HalfWidth = VirtualWidth / 2.0f;
        HalfHeight = VirtualHeight / 2.0f;
        // Padding is how far the fitted area extends past the design size on each side; the side
        // that matched the design size gets 0.
        PadW = (VirtualWidth - INSCRIBED_VIRTUAL_WIDTH) / 2f;
        PadH = (VirtualHeight - INSCRIBED_VIRTUAL_HEIGHT) / 2f;
    }

    // 仮想解像度の大きさを設定.
    private void SetVirtualSize() {
        WidthRatio = (float)Screen.width / INSCRIBED_VIRTUAL_WIDTH;
        HeightRatio = (float)Screen.height / INSCRIBED_VIRTUAL_HEIGHT;

        // The smaller ratio decides which axis stays at its design size, and the other axis grows.
        // For example, a 1080x1920 screen gives ratios 1.6875 and 2, so VirtualWidth is 640,
        // VirtualHeight is 1920/1.6875 ≈ 1137.8, and the size at zoom 1 is ≈ 5.69.
        if(WidthRatio < HeightRatio) {
            VirtualWidth = INSCRIBED_VIRTUAL_WIDTH;
            VirtualHeight = (float)Screen.height / WidthRatio;
        } else if(HeightRatio < WidthRatio) {
            VirtualWidth = (float)Screen.width / HeightRatio;
            VirtualHeight = INSCRIBED_VIRTUAL_HEIGHT;
        } else {
            VirtualWidth = INSCRIBED_VIRTUAL_WIDTH;
            VirtualHeight = INSCRIBED_VIRTUAL_HEIGHT;
        }
    }

    /// <summary>
    /// In the 1080x1920 example, HalfWidth 320 and PadW 0 give -320. These values are filled only
    /// by Update, so both methods return 0 before the first zoom change is applied.
    /// </summary>
    public int GetOrgX() {
        return (int)(-HalfWidth + PadW);
    }

    public int GetOrgY() {
        return (int)(-HalfHeight + PadH);
    }

    public float GetZoomRate() {
        // Equal to 1/Zoom when VirtualHeight is unchanged, so zoom 2 gives 0.5.
        return NowOrthographicSize / BaseOrthographicSize;
    }

    /// <summary>
    /// カメラのズームを再設定.
    /// </summary>
    /// <param name="_zoom">Zoom.</param>
    public void SetZoom(float _zoom) {
        Zoom = _zoom;
        NowOrthographicSize = VirtualHeight / (2f * Zoom) / PIXELS_PER_UNIT;
        cameraObject.orthographicSize = NowOrthographicSize;
    }

    /// <summary>
    /// フェードをしながらズームをします.
    /// </summary>
    /// <returns>The zoom fade.</returns>
    /// <param name="_zoom">最後のズーム.</param>
    /// <param name="_time">フェードする時間.</param>
    /// <param name="_action">終了時に行う処理.</param>
    public IEnumerator SetZoomFade(float _zoom, float _time, System.Action _action) {
        // A zero or negative duration returns at once, without changing zoom or running _action.
        if(_time <= 0) { yield break; }
        float m_endTime = Time.timeSinceLevelLoad + _time;
        float m_prevZoom = Zoom;
        while(Time.timeSinceLevelLoad <= m_endTime) {
            // The fraction is elapsed time over _time and goes from 0 to 1.
            SetZoom(Mathf.Lerp(m_prevZoom, _zoom, (_time - (m_endTime - Time.timeSinceLevelLoad)) / _time));
            yield return null;
        }
        // Sets the exact target, because the last frame in the loop can stop short of 1.
        SetZoom(_zoom);
        if(_action != null) { _action(); }
    }

    /// <summary>
    /// フェードをしながら回転します.
    /// </summary>
    /// <returns>The rotation.</returns>
    /// <param name="_count">回数、時計回りにプラス、反時計回りにマイナス.</param>
    /// <param name="_time">フェードする時間.</param>
    public IEnumerator SetRotation(int _count, float _time) {
        if(_count == 0) { yield break; }

        float m_endTime = Time.timeSinceLevelLoad + _time;
        Vector3 m_init = transform.localEulerAngles;
        Vector3 m_target = m_init;
        // Whole turns of 360 degrees per count, with a negative count turning counterclockwise.
        m_target.z += (360 * _count);
        while(Time.timeSinceLevelLoad <= m_endTime) {
            transform.localEulerAngles = Vector3.Slerp(m_init, m_target, (_time - (m_endTime - Time.timeSinceLevelLoad)) / _time);
            yield return null;
        }
        // After whole turns the starting angles give the same orientation, and restoring them
        // removes the accumulated z value.
        transform.localEulerAngles = m_init;
    }
}
