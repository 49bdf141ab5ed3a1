/*
 * Static helpers for a Unity game. They cover screen scaling against a 1334x750 base layout,
 * aspect-ratio reduction, coroutines for shakes, fades and delayed calls, 2D vector angles,
 * component lookup, add and remove with colored console logs, sprite color edits, and Android
 * calls through AndroidJavaObject for DPI, permissions and SDK version. ScreenRate,
 * IsScreenRateWidth, the Aspect fields and DPI are computed on first use and then served from
 * static fields, so later screen changes are not seen. The coroutine helpers only run when a
 * caller passes them to StartCoroutine. ColorLogConsole indexes colorListString by eColorList, so
 * both must keep the same order.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;

public class Util : MonoBehaviour {
    /// <summary>
    /// A negative x marks the cache as empty; GetRealScreenRate fills it on its first call and
    /// returns the stored value after that.
    /// </summary>
    static private Vector2 ScreenRate = new Vector2(-1.0f, -1.0f);
    public const float BASE_DISPLAY_SIZE_W = 1334;
    public const float BASE_DISPLAY_SIZE_H = 750;

    /// <summary>
    /// Guards IsGetRealScreenRate so that IsScreenRateWidth is decided only once per run.
    /// </summary>
    static bool IsScreenRateWidthCalc = false;
    static bool IsScreenRateWidth = true;

    /// <summary>
    /// CalcScreenAspect fills these three; an AspectX of 0 means they have not been computed yet.
    /// </summary>
    public static int AspectX = 0;
    public static int AspectY = 0;
    public static float AspectRate = 0;

    /// <summary>
    /// Calls Replace again until _old no longer occurs, so replacements that create new matches are
    /// replaced too. For example "aaab" with "aa"→"a" gives "aab", then "ab".
    /// </summary>
    public static string StringReplace(string _text, string _old, string _new)
    {
        while (_text.IndexOf(_old) >= 0)
        {
            _text = _text.Replace(_old, _new);
        }

        return _text;
    }

    /// <summary>
    /// Projects the rect's world position to a screen point with the canvas camera, then casts it
    /// back onto the plane of _rect. The bool result is ignored, so a failed cast returns the zero
    /// vector that the out parameter receives.
    /// </summary>
    public static Vector3 ConvertRectToWorldPoint(Canvas _canvas, RectTransform _rect)
    {
        Vector2 pos = RectTransformUtility.WorldToScreenPoint(_canvas.worldCamera, _rect.position);

        Vector3 world = Vector3.zero;

        RectTransformUtility.ScreenPointToWorldPointInRectangle(_rect, pos, _canvas.worldCamera, out world);

        return world;
    }

    /// <summary>
    /// x is always width/1334, and y becomes the smaller of the two ratios. At 1920x1080, x=1.439
    /// and y=1.44, so y drops to 1.439. At 2436x1125, x=1.826 and y=1.5, and both stay as they are.
    /// </summary>
    public static Vector2 GetRealScreenRate()
    {
        if(ScreenRate.x < 0){
            ScreenRate.x = Screen.width / BASE_DISPLAY_SIZE_W;
            ScreenRate.y = Screen.height / BASE_DISPLAY_SIZE_H;
            if (ScreenRate.x < ScreenRate.y)
            {
                ScreenRate.y = ScreenRate.x;
            }
        }
        return ScreenRate;
    }

    /// <summary>
    /// Returns false only when the height ratio exceeds the width ratio by more than 0.1. At
    /// 1024x768, 0.768+0.1 &lt; 1.024 gives false. At 1920x1080, 1.439+0.1 is not below 1.44, so it
    /// gives true.
    /// </summary>
    public static bool IsGetRealScreenRate()
    {
        if(IsScreenRateWidthCalc == false)
        {
            IsScreenRateWidthCalc = true;

            float sizeW = Screen.width / BASE_DISPLAY_SIZE_W;
            float sizeH = Screen.height / BASE_DISPLAY_SIZE_H;

            if((sizeW + 0.1f) < sizeH)
            {
                IsScreenRateWidth = false;
            }
        }
        return IsScreenRateWidth;
    }

    /// <summary>
    /// Reduces the screen size by its greatest common divisor, found with Euclid's algorithm. At
    /// 1920x1080 the remainders run 840, 240, 120, 0, so the divisor is 120, giving AspectX=16,
    /// AspectY=9 and AspectRate≈1.778. The division uses the unswapped Screen values, so in
    /// portrait AspectX is smaller than AspectY.
    /// </summary>
    public static void CalcScreenAspect()
    {
        if (AspectX != 0) { return; }
        int x = Screen.width;
        int y = Screen.height;
        int dummy;
        int def = 0;

        if (x < y)
        {
            dummy = y;
            y = x;
            x = dummy;
        }

        dummy = x;
        while(y != 0)
        {
            def = dummy % y;
            dummy = y;
            y = def;
        }

        AspectX = Screen.width / dummy;
        AspectY = Screen.height / dummy;

        AspectRate = (float)AspectX / (float)AspectY;
    }

    /// <summary>
    /// Reports true for carrier data or a local network, using only Unity's reachability flag, and
    /// false otherwise.
    /// </summary>
    public static bool IsCheckAccess()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                return false;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Each frame, passes _initPos plus the next offset pair of shakeList[_level] to _action,
    /// cycling through the pairs until _time seconds of scaled time have passed. Level 1 gives
    /// (1,-1), (0,0), (-1,1), (0,0), then repeats.
    /// </summary>
    public static System.Collections.IEnumerator ShakeProc(int _level, float _time, Vector2 _initPos, System.Action<float, float> _action)
    {
        if (_level <= 0) { yield break; }

        float m_endTime = _time + Time.time;
        // A single WaitForEndOfFrame is reused for every yield rather than allocated each frame.
        WaitForEndOfFrame m_endFrame = new WaitForEndOfFrame();

        int m_count = 0;
        int m_arrayLength = shakeList[_level].Length >> 1;

        while (Time.time <= m_endTime)
        {
            // m_count counts pairs; pair n is elements 2n and 2n+1. Only levels 1 to 3 are valid;
            // level 0 returns early and higher values are out of range.
            _action(_initPos.x + shakeList[_level][m_count * 2], _initPos.y + shakeList[_level][m_count * 2 + 1]);

            m_count++;

            if (m_count >= m_arrayLength) { m_count = 0; }

            yield return m_endFrame;
        }

        // The last call puts the target back at _initPos once the time is up.
        _action(_initPos.x, _initPos.y);
    }

    /// <summary>
    /// Works like ShakeProc but applies the same offset to every target in the same frame. _action
    /// is indexed by the length of _initPos, so it needs at least as many entries.
    /// </summary>
    public static System.Collections.IEnumerator MultiShakeProc(int _level, float _time, Vector2[] _initPos, System.Action<float, float>[] _action)
    {
        if (_level <= 0) { yield break; }

        float m_endTime = _time + Time.time;
        WaitForEndOfFrame m_endFrame = new WaitForEndOfFrame();

        int m_count = 0;
        int m_arrayLength = shakeList[_level].Length >> 1;
        int m_length = _initPos.Length;

        while (Time.time <= m_endTime)
        {
            for (int count = 0; count < m_length; count++)
            {
                _action[count](_initPos[count].x + shakeList[_level][m_count * 2], _initPos[count].y + shakeList[_level][m_count * 2 + 1]);
            }

            m_count++;

            if (m_count >= m_arrayLength) { m_count = 0; }

            yield return m_endFrame;
        }
        for (int count = 0; count < m_length; count++)
        {
            _action[count](_initPos[count].x, _initPos[count].y);
        }
    }

    /// <summary>
    /// Interpolates linearly from _nowAlpha to _targetAlpha over _time seconds of scaled time. With
    /// _time=2, 0→1 and 0.5 s elapsed: 0 + 1*(1 - 1.5/2) = 0.25. Equal start and target values
    /// return before any callback.
    /// </summary>
    public static System.Collections.IEnumerator FadeProc(float _time, float _nowAlpha, float _targetAlpha, System.Action<float> _action)
    {
        if (_nowAlpha == _targetAlpha) { yield break; }

        float m_val = _targetAlpha - _nowAlpha;
        float m_endTime = _time + Time.time;
        WaitForEndOfFrame m_endFrame = new WaitForEndOfFrame();

        while (Time.time <= m_endTime)
        {
            _action(_nowAlpha + m_val * (1 - (m_endTime - Time.time) / _time));

            yield return m_endFrame;
        }

        // Sets the exact target, since the last frame inside the loop usually stops short of it.
        _action(_targetAlpha);
    }

    /// <summary>
    /// Each yield of null waits one frame. With a count of 0 or less, the action runs inside the
    /// StartCoroutine call itself, before the first yield.
    /// </summary>
    public static System.Collections.IEnumerator DelayMethodFrame(int _delayFrame, System.Action _action)
    {
        for (int i=0; i<_delayFrame; i++)
        {
            yield return null;
        }
        if (_action != null)
        {
            _action();
        }
    }

    /// <summary>
    /// By default the wait uses real time and ignores Time.timeScale, so it still ends while the
    /// game is paused; passing false makes the wait follow scaled time.
    /// </summary>
    public static System.Collections.IEnumerator DelayMethodTime(float _delayTime, System.Action _action, bool _isRealTime = true)
    {
        if(_isRealTime)
            yield return new WaitForSecondsRealtime(_delayTime);
        else
            yield return new WaitForSeconds(_delayTime);

        if (_action != null)
        {
            _action();
        }
    }

    /// <summary>
    /// Enum.IsDefined throws ArgumentException if T is not an enum or if its underlying type is not
    /// int.
    /// </summary>
    public static bool IsEnumDefined<T>(int _id)
    {
        return System.Enum.IsDefined(typeof(T), _id);
    }

    /// <summary>
    /// Sorts the given list in place; List.Sort does not keep the order of equal elements.
    /// </summary>
    public static void SortList<T>(List<T> _list, Comparison<T> _obj)
    {
        _list.Sort(_obj);
    }

    /// <summary>
    /// FindAll returns a new list and leaves _list unchanged.
    /// </summary>
    public static List<T> FindList<T>(List<T> _list, Predicate<T> _obj)
    {
        List<T> rets = _list.FindAll(_obj);
        return rets;
    }

    /// <summary>
    /// Unlike FindList, this changes _list itself.
    /// </summary>
    public static void RemoveList<T>(List<T> _list, Predicate<T> _obj)
    {
        _list.RemoveAll(_obj);
    }

    public static List<TOutPut> ConvertList<T, TOutPut>(List<T> _list, Converter<T, TOutPut> _obj)
    {
        List<TOutPut> ret = _list.ConvertAll(_obj);
        return ret;
    }

    /// <summary>
    /// Returns the unsigned angle in radians, from 0 to π. A zero-length vector has its length set
    /// to 1 so the division is defined; its dot product is 0, so the result is π/2.
    /// </summary>
    public static float AngleVector2(Vector2 _v1, Vector2 _v2)
    {
        float v1Length = _v1.magnitude;
        float v2Length = _v2.magnitude;

        if (v1Length <= 0) { v1Length = 1; }
        if (v2Length <= 0) { v2Length = 1; }

        float cos = Vector2.Dot(_v1, _v2) / (v1Length * v2Length);

        // Rounding can push cos just past ±1, where Acos gives NaN; such cases are clamped back
        // into range, so exact opposites that drift to just below -1 still give π.
        cos = Mathf.Clamp(cos, -1.0f, 1.0f);

        return Mathf.Acos(cos);
    }

    public static float AngleDegreeVector2(Vector2 _v1, Vector2 _v2)
    {
        return AngleVector2(_v1, _v2) * 180.0f / Mathf.PI;
    }

    /// <summary>
    /// Negates the angle when the cross product is positive. For (1,0) and (0,1) the cross is 1, so
    /// the result is -π/2. Collinear vectors have a cross of 0 and keep the positive sign.
    /// </summary>
    public static float AngleSignVector2(Vector2 _v1, Vector2 _v2)
    {
        float angle = AngleVector2(_v1, _v2);

        if (CrossVector2(_v1, _v2) > 0)
        {
            angle *= -1;
            return angle;
        }
        return angle;
    }

    public static float AngleDegreeSignVector2(Vector2 _v1, Vector2 _v2)
    {
        return AngleSignVector2(_v1, _v2) * 180.0f / Mathf.PI;
    }

    public static Rect GetScreenRect()
    {
        return new Rect(0.0f, 0.0f, (float)(Screen.width), (float)(Screen.height));
    }

    /// <summary>
    /// The z component of the 3D cross product of the two vectors lying in the xy plane.
    /// </summary>
    public static float CrossVector2(Vector2 _v1, Vector2 _v2)
    {
        return _v1.x * _v2.y - _v2.x * _v1.y;
    }

    /// <summary>
    /// Scales both sides by _changeHeight/height, capped at 1 so the resolution is never raised,
    /// which keeps the aspect ratio. For example, 3840x2160 asked for 1080 gives 0.5 and 1920x1080.
    /// Fullscreen is forced and the refresh rate argument is 15.
    /// </summary>
    public static void ChangeAspect(int _changeHeight)
    {
        float scrennRate = (float)_changeHeight / (float)Screen.height;

        if (scrennRate > 1)
        {
            scrennRate = 1.0f;
        }

        int screnWidth = (int)((float)Screen.width * scrennRate);
        int screnHeight = (int)((float)Screen.height * scrennRate);

        Screen.SetResolution(screnWidth, screnHeight, true, 15);
    }

    /// <summary>
    /// Measures height against 960, not the BASE_DISPLAY constants; a 1920 px high screen gives
    /// 2.0.
    /// </summary>
    public static float GetScrennRate()
    {
        return Screen.height / 960.0f;
    }

    public static void ClearConsole()
    {
    }

    /// <summary>
    /// Wraps the text in a rich-text color tag, using the enum value as the index into
    /// colorListString.
    /// </summary>
    public static void ColorLogConsole(eColorList _e, string _str)
    {
        Debug.Log("<color=#" + colorListString[(int)_e] + ">" + _str + "</color>");
    }

    /// <summary>
    /// Plain GetComponent with no check. The sprite helpers below use its result directly, so they
    /// need a SpriteRenderer on _obj.
    /// </summary>
    public static T GetSafeComponent<T>(GameObject _obj)
    {
        T ret = _obj.GetComponent<T>();

        return ret;
    }


    /// <summary>
    /// Logs in red and returns null when the component is missing. It does the same when the match
    /// is a subclass of T, because GetComponent&lt;T&gt; also finds derived types and this keeps
    /// only an exact type.
    /// </summary>
    public static T GetSafeComponentTypeof<T>(GameObject _obj) where T : UnityEngine.Component
    {
        T ret = _obj.GetComponent<T>();
        if (ret == null)
        {
            ColorLogConsole(eColorList.Red, "指定したコンポーネントはアタッチされていません : " + typeof(T) + " " + _obj.ToString());
        }
        else if (ret.GetType() != typeof(T))
        {
            ColorLogConsole(eColorList.Red, "指定したコンポーネントはアタッチされていません : " + typeof(T) + " " + _obj.ToString());
            ret = null;
        }
        return ret;
    }

    public static T[] GetSafeComponents<T>(GameObject _obj)
    {
        // GetComponents returns every attached component of type T.
        T[] ret = _obj.GetComponents<T>();

        if (ret == null)
        {
            ColorLogConsole(eColorList.Red, "指定したコンポーネントはアタッチされていません : " + typeof(T) + " " + _obj.ToString());
        }
        return ret;
    }

    /// <summary>
    /// When _isMulti is true the duplicate check is skipped and another instance is added.
    /// Otherwise an existing one causes a white log and an early return.
    /// </summary>
    public static void AddSafeComponent<T>(GameObject _obj, bool _isMulti = false) where T : UnityEngine.Component
    {
        if (_isMulti == true)
        {
        }
        else if (GetSafeComponent<T>(_obj) != null)
        {
            ColorLogConsole(eColorList.White, "追加しようとしたコンポーネントは既にアタッチされています : " + typeof(T) + " " + _obj.ToString());
            return;
        }
        _obj.AddComponent<T>();
    }

    /// <summary>
    /// Removes only the first matching component. DestroyImmediate removes it at once, while
    /// Destroy waits until the end of the current frame.
    /// </summary>
    public static void RemoveComponent<T>(GameObject _obj, bool _isInstant) where T : UnityEngine.Component
    {
        if (GetSafeComponent<T>(_obj) == null)
        {
            ColorLogConsole(eColorList.Red, "削除しようとしたコンポーネントは存在しません : " + typeof(T) + " " + _obj.ToString());
            return;
        }
        else
        {
            if (_isInstant)
            {
                DestroyImmediate(GetSafeComponent<T>(_obj));
            }
            else
            {
                Destroy(GetSafeComponent<T>(_obj));
            }
        }
    }

    /// <summary>
    /// Cached DPI; -1 means the display metrics have not been read yet.
    /// </summary>
    public static float DPI = -1;
    /// <summary>
    /// Averages the Android DisplayMetrics xdpi and ydpi and caches the result, so the Java calls
    /// happen once. For example, 400 and 402 give 401. It depends on the Android player's
    /// UnityPlayer activity.
    /// </summary>
    public static float GetDPI()
    {
        if (DPI > 0) { return DPI; }
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
        activity.Call<AndroidJavaObject>("getWindowManager")
                    .Call<AndroidJavaObject>("getDefaultDisplay")
                    .Call("getMetrics", metrics);
        return  DPI = (metrics.Get<float>("xdpi") + metrics.Get<float>("ydpi")) * 0.5f;
    }

    public const float INCH_CONV_MM = 25.4f;

    /// <summary>
    /// Pixels divided by DPI gives inches, and times 25.4 gives millimetres; 1080 px at 400 DPI is
    /// 2.7 in, or 68.58 mm.
    /// </summary>
    public static float GetDisplayWidthMM()
    {
        return Screen.width / GetDPI() * INCH_CONV_MM;
    }

    public static float GetDisplayHeightMM()
    {
        return Screen.height / GetDPI() * INCH_CONV_MM;
    }

    /// <summary>
    /// Turns millimetres into pixels; 10 mm at 400 DPI is 10/25.4*400 ≈ 157.5 px.
    /// </summary>
    public static Vector2 GetPixelRequiredTargetSize2D(Vector2 _mm) 
    {
        return new Vector2(
                    _mm.x / INCH_CONV_MM * GetDPI(),
                    _mm.y / INCH_CONV_MM * GetDPI()
        );
    }

    /// <summary>
    /// _size/_scale gives the object's pixel size at scale 1, and dividing the needed pixels by
    /// that gives the scale to use. With 157.5 px needed and a size of 100 at scale 2, the per-unit
    /// size is 50 and the scale is 3.15.
    /// </summary>
    public static Vector2 GetScaleResuiredTargetSize2D(Vector2 _mm,Vector2 _size,Vector2 _scale)
    {
        Vector2 pixelSize = GetPixelRequiredTargetSize2D(_mm);

        float x = (_size.x / _scale.x);
        float y = (_size.y / _scale.y);

        return new Vector2(
                    pixelSize.x / x,
                    pixelSize.y / y
                    );
    }


    /// <summary>
    /// Because the millimetre sizes come from the same DPI, X and Y both reduce to _mm*DPI/25.4
    /// apart from float rounding, so the average equals either one.
    /// </summary>
    public static float GetDisplayPixelRequiredTargetSize(float _mm)
    {
        return (GetDisplayPixelRequiredTargetSizeX(_mm) + GetDisplayPixelRequiredTargetSizeY(_mm)) * 0.5f;
    }

    public static float GetDisplayPixelRequiredTargetSizeX(float _mm)
    {
        return _mm / GetDisplayWidthMM() * Screen.width;
    }

    public static float GetDisplayPixelRequiredTargetSizeY(float _mm)
    {
        return _mm / GetDisplayHeightMM() * Screen.height;
    }

    /// <summary>
    /// bounds is the world-space box of the renderer, and the z size is dropped in the Vector2
    /// conversion.
    /// </summary>
    public static Vector2 GetSpriteSize(GameObject _obj)
    {
        SpriteRenderer m = GetSafeComponent<SpriteRenderer>(_obj);
        return m.bounds.size;
    }

    public static float GetSpritePixelsPerUnit(GameObject _obj)
    {
        SpriteRenderer m = GetSafeComponent<SpriteRenderer>(_obj);

        // Needs a sprite assigned to the renderer.
        return m.sprite.pixelsPerUnit;
    }

    /// <summary>
    /// Only alpha changes; red, green and blue keep their current values.
    /// </summary>
    public static void SetSpriteAlpha(GameObject _obj,float _value)
    {
        SpriteRenderer m = GetSafeComponent<SpriteRenderer>(_obj);
        Color color = m.color;

        color.a = _value;

        m.color = color;
    }

    /// <summary>
    /// Returns true once alpha reaches the end it is moving toward, which suits a per-frame fade
    /// loop. The sum here is not clamped, so 0.95+0.1 sets 1.05 and returns true. A _value of 0
    /// counts as rising.
    /// </summary>
    public static bool AddSpriteAlpha(GameObject _obj, float _value)
    {
        SpriteRenderer m = GetSafeComponent<SpriteRenderer>(_obj);
        Color color = m.color;

        color.a += _value;

        m.color = color;

        if (_value >= 0) { if(color.a >= 1) { return true; } }
        else            { if (color.a <= 0) { return true; } }

        return false;
    }

    public static void SetSpriteColor(GameObject _obj, Color _color)
    {
        SpriteRenderer m = GetSafeComponent<SpriteRenderer>(_obj);
        m.color = _color;
    }

    /// <summary>
    /// Copies only red, green and blue, so the sprite keeps its current alpha.
    /// </summary>
    public static void SetSpriteColorNotAlpha(GameObject _obj, Color _color)
    {
        SpriteRenderer m = GetSafeComponent<SpriteRenderer>(_obj);

        Color color = m.color;

        color.r = _color.r;
        color.g = _color.g;
        color.b = _color.b;

        m.color = color;
    }

    /// <summary>
    /// Thirteen entries in the same order as eColorList.
    /// </summary>
    public static Color[] colorList = new Color[]   {   Color.black,
                                                        Color.white,
                                                        Color.red,
                                                        Color.blue,
                                                        new Color(1.000f,1.000f,0.000f),
                                                        new Color(1.000f,0.6471f,0.000f),
                                                        new Color(0.500f,0.000f,0.500f) ,
                                                        new Color(0.000f,0.500f,0.000f) ,
                                                        new Color(1.000f,0.7529f,0.7961f),
                                                        new Color(0.5294f,0.8078f,0.9216f),
                                                        new Color(0.6784f,1.000f,0.1843f),
                                                        Color.gray,
                                                        new Color(0.6471f,0.1647f,0.1647f)
                                                    };
    /// <summary>
    /// Hex codes without '#'; ColorLogConsole adds the '#' and the tag.
    /// </summary>
    public static string[] colorListString = new string[]{ "000000",
                                                            "FFFFFF",
                                                            "FF0000",
                                                            "0000FF",
                                                            "FFFF00",
                                                            "FFA500",
                                                            "800080",
                                                            "008000",
                                                            "FFC0CB",
                                                            "87CEEB",
                                                            "ADFF2F",
                                                            "808080",
                                                            "A52A2A" };

    /// <summary>
    /// The values serve as array indices, so a new entry needs a matching string at the same
    /// position.
    /// </summary>
    public enum eColorList
    {
        Black,
        White,
        Red,
        Blue,
        Yellow,
        Orange,
        Purple,
        Green,
        Pink,
        SkyBlue,
        GreenYellow,
        Gray,
        Brown
    }



    /// <summary>
    /// One row per shake level, holding x,y offset pairs. Row 0 exists only so that levels 1 to 3
    /// line up with their indices, since level 0 returns before the table is read. Larger levels
    /// give larger offsets.
    /// </summary>
    public static float[][] shakeList = new float[][]
    {
            new float[] {0},
            new float[] {1,-1, 0,0, -1,1, 0,0},
            new float[] {2,-2, 0,0, -2,2, 0,0},
            new float[] {4,-4, 0,0, -4,4, 0,0},
    };

    /// <summary>
    /// The Java class whose static methods handle permission requests and checks.
    /// </summary>
    const string PERMISSION_CLASS_NAME = "priritec.melretor.permission_lib.PermissionManager";
    const string PERMISSION_REQUEST_METHOD = "requestPermission";
    const string PERMISSION_CHECK_METHOD = "hasPermission";
    public const string PERMISSION_WRITE_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";

    //! パーミッションリクエスト処理。
    public static void PermissionRequest(string _permissionName)
    {
        // An instance is built only to make a static call on it; using disposes the Java reference
        // afterwards.
        using (AndroidJavaObject m_permISObj = new AndroidJavaObject(PERMISSION_CLASS_NAME))
        {
            m_permISObj.CallStatic(PERMISSION_REQUEST_METHOD, _permissionName);
        }
    }

    //! パーミッションチェック処理。
    public static bool PermissionCheck(string _permissionName)
    {
        // Returns the Java method's boolean answer for the given permission name.
        using (AndroidJavaObject m_permISObj = new AndroidJavaObject(PERMISSION_CLASS_NAME))
        {
          return  m_permISObj.CallStatic<bool>(PERMISSION_CHECK_METHOD, _permissionName);
        }
    }

    const string SET_PERMISSION_METHOD = "setPermissionMethod";

    //! カレントアクティビティ取得処理。
    public static AndroidJavaObject GetCurrentActivity()
    {
        AndroidJavaClass m_unityClass;

        // Reads the static currentActivity field of the Unity player class each time; nothing is
        // cached.
        m_unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return m_unityClass.GetStatic<AndroidJavaObject>("currentActivity");
    }

    //! パーミッションリクエスト応答を設定する。
    public static void PermissionResultSet(string _objectName, string _onPermit, string _notPremit)
    {
        // Passes the three strings to a method on the current activity, which decides what they
        // mean.
        GetCurrentActivity().Call(SET_PERMISSION_METHOD,_objectName, _onPermit, _notPremit);
    }

    const string GET_ANDROID_SDK_VERSION = "GetAndroidSDKVersion";

    public static int GetAndroidSDKVersion()
    {
        // The current activity must define this method, returning an int.
        return GetCurrentActivity().Call<int>(GET_ANDROID_SDK_VERSION);
    }
}
