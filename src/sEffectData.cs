/// <summary>
/// エフェクト 1 件の設定（EffectManager.CreateEffect が data[1]〜data[7] を読む）
/// </summary>
[System.Serializable]
public struct sEffectData
{
	public int[] data;
}
