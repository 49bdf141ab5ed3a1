/*
 * Generic base keeping one static instance per T: Instance lazily finds an existing T with
 * FindObjectOfType and logs a warning if none exists, while CheckInstance registers the first T
 * and destroys later duplicate components, not their GameObjects.
 */
using UnityEngine;


/// <summary>
/// シングルトンを生成する、最大で２つ存在するので、CheckInstance()での破棄処理が必要です。
/// 冗長性がありスクリプトサイズが大きいので、SingletonMonoBehaviourFastをおすすめします。
/// </summary>
public class SingletonMonoBehaviour <T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	protected static T instance;

	public static T Instance
	{
		get {
			// 現在のシーン内からインスタンスを探す
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
				
				if (instance == null) {
					Debug.LogWarning( typeof(T) + "is nothing" );
				}
			}
			return instance;
		}
	}

	protected void Awake()
	{
		this.CheckInstance();
	}

	/// <summary>
	/// インスタンスがあるかチェック,あった場合は削除する処理付き
	/// </summary>
	/// <returns>
	/// true : 存在する,false : 存在しない
	/// </returns>
	protected bool CheckInstance()
	{
		if (instance == null) {
			instance = (T)this;
			return true;
		}
		else if (Instance == this) {
			return true;
		}
		Destroy(this);
		return false;
	}
}
