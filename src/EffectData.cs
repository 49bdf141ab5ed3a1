/*
 * Holds effect prefabs and per-ID effect settings as serialized arrays, and both getters index
 * directly by ID.
 */
using UnityEngine;

/// <summary>
/// エフェクトデータ（EffectManager.EffectDataSC）
/// </summary>
public class EffectData : ScriptableObject
{
	[SerializeField] private GameObject[] effectList;		// エフェクトのプレハブ（sEffectData.data[7] で引く）
	[SerializeField] private sEffectData[] effectDataList;	// エフェクト ID ごとの設定

	public GameObject GetEffect(int _id)
	{
		return this.effectList[_id];
	}

	public sEffectData GetEffectData(int _id)
	{
		return this.effectDataList[_id];
	}
}
