/// <summary>
/// ハードキーの種類（入力名は eHardKeyKindExtension.GetName）
/// </summary>
public enum eHardKeyKind
{
	A,
	B,
	X,
	Y,

	R,
	R2,
	L,
	L2,

	Start,

	Up,
	Down,
	Right,
	Left,

	L_AxisU,
	L_AxisD,
	L_AxisR,
	L_AxisL,

	AnyKey,		// いずれかのキー
}
