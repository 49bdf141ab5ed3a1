/*
 * Extension methods on eHardKeyKind that describe how each key is read. GetName gives the input
 * name string, IsAxis reports whether the key is one of the eight directional entries, and
 * GetAxisSign gives the direction along that axis. Opposite directions share a name; Up and Down
 * both return "Key_Y". So the sign is what separates them: Down yields "Key_Y", true and −1. Kinds
 * without a case fall through to an empty name, false and 0.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ハードキーの種類を判定する拡張メソッド
/// </summary>
public static class eHardKeyKindExtension
{
    public static string GetName(this eHardKeyKind _e)
    {
        switch (_e)
        {
            case eHardKeyKind.A:
                return "A";
            case eHardKeyKind.B:
                return "B";
            case eHardKeyKind.X:
                return "X";
            case eHardKeyKind.Y:
                return "Y";

            case eHardKeyKind.R:
                return "R";
            case eHardKeyKind.R2:
                return "R2";
            case eHardKeyKind.L:
                return "L";
            case eHardKeyKind.L2:
                return "L2";

            case eHardKeyKind.Start:
                return "Start";

            case eHardKeyKind.Up:
                return "Key_Y";
            case eHardKeyKind.Down:
                return "Key_Y";
            case eHardKeyKind.Right :
                return "Key_X";
            case eHardKeyKind.Left:
                return "Key_X";

            case eHardKeyKind.L_AxisU:
                return "L_Axis_Y";
            case eHardKeyKind.L_AxisD:
                return "L_Axis_Y";
            case eHardKeyKind.L_AxisR:
                return "L_Axis_X";
            case eHardKeyKind.L_AxisL:
                return "L_Axis_X";
        }

        // Kinds that have no case return an empty string rather than throwing.
        return string.Empty;
    }
    public static bool IsAxis(this eHardKeyKind _e)
    {
        switch (_e)
        {
            case eHardKeyKind.Up:
            case eHardKeyKind.Down:
            case eHardKeyKind.Right:
            case eHardKeyKind.Left:
            case eHardKeyKind.L_AxisU:
            case eHardKeyKind.L_AxisD:
            case eHardKeyKind.L_AxisR:
            case eHardKeyKind.L_AxisL:
                return true;
        }

        return false;
    }
    /// <summary>
    /// Up and Right are positive and Down and Left negative, for both the digital keys and the
    /// left-stick set.
    /// </summary>
    public static int GetAxisSign(this eHardKeyKind _e)
    {
        switch (_e)
        {
            case eHardKeyKind.Up:
            case eHardKeyKind.Right:
            case eHardKeyKind.L_AxisU:
            case eHardKeyKind.L_AxisR:
                return 1;
            case eHardKeyKind.Down:
            case eHardKeyKind.Left:
            case eHardKeyKind.L_AxisD:
            case eHardKeyKind.L_AxisL:
                return -1;
        }

        return 0;
    }

}
