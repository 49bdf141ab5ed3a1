/*
 * Maps each eBattleNumberKind to a motion index and digit count: Damage gives 0 and -1, Miss gives
 * 1 and 1, and any other kind falls back to 0 and -1.
 */
using UnityEngine;

public static class eBattleNumberKindeExtension
{
    public static int GetMotionIndex(this eBattleNumberKind _e)
    {
        switch(_e)
        {
            case eBattleNumberKind.Damage : return 0;
            case eBattleNumberKind.Miss   : return 1;
        }
        return 0;
    }
    
    public static int GetDigitCount(this eBattleNumberKind _e)
    {
        switch(_e)
        {
            case eBattleNumberKind.Damage : return -1;
            case eBattleNumberKind.Miss   : return 1;
        }
        return -1;
    }
}
