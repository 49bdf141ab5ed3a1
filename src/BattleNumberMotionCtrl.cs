/*
 * Serializable set of tuning values for one animated battle number: play time, X and Y end offsets
 * each paired with a curve, spacing per character, a width and height, and optional alpha and X/Y
 * scale curves with the IsAlphaUse and IsScaleUse flags beside them. Because the class is
 * [System.Serializable], it can be edited in the Unity Inspector as a field of another component.
 * It only holds data and evaluates none of its curves.
 */
using UnityEngine;

// バトル数字アニメーションデータ
[System.Serializable]
public class BattleNumberMotionCtrl
{
    [SerializeField] public float PlayTime;     // 時間
    [SerializeField] public float        MoveXDiff;  // X座標移動終了座標
    [SerializeField] public AnimationCurve
                                         MoveXCurve; // X座標移動曲線
    [SerializeField] public float        MoveYDiff;  // Y座標移動終了座標
    [SerializeField] public AnimationCurve
                                         MoveYCurve; // Y座標移動曲線
    [SerializeField] public float        MarginX;    // 一文字ごとの間隔
    [SerializeField] public bool         IsAlphaUse; // アルファ曲線使用
    [SerializeField] public AnimationCurve
                                         AlphaCurve; // 透明度曲線
    [SerializeField] public float        SizeWidth;  // 幅
    [SerializeField] public float        SizeHeight; // 高さ
    [SerializeField] public bool         IsScaleUse; // Scale使用
    [SerializeField] public AnimationCurve
                                         ScaleXCurve; // Xスケール曲線
    [SerializeField] public AnimationCurve
                                         ScaleYCurve; // Yスケール曲線
}
