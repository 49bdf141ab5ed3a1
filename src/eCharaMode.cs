/// <summary>
/// キャラクターの種類（CharacterManager.GetCharCtrlClass の引数）
/// </summary>
public enum eCharaMode
{
	NPC,
}
