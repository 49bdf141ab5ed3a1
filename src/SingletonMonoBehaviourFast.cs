/*
 * Singleton base like SingletonMonoBehaviour, but the Instance getter searches only GameObjects
 * carrying a tag from findTags, which holds GameController, and takes the first with a T
 * component; a T on an untagged object is never found by the getter, though CheckInstance from
 * Awake still registers it.
 */
using UnityEngine;

/// <summary>
/// Unity上で利用するSingletonパターン
/// 継承して利用する
/// </summary>
/// <typeparam name="T">利用する型</typeparam>
public abstract class SingletonMonoBehaviourFast<T> : MonoBehaviour where T : SingletonMonoBehaviourFast<T>
{
	protected static T instance;


	public static T Instance
	{
		get {
			if (instance == null) {
				System.Type findType = typeof(T);
				foreach (string tagName in findTags) {
					foreach (GameObject tagObject in GameObject.FindGameObjectsWithTag(tagName)) {
						instance = (T)tagObject.GetComponent(findType);
						if (instance != null)
							return instance;
					}
				}
				Debug.LogWarning(System.String.Format("{0} is not found", findType.Name));
			}
			return instance;
		}
	}


	protected static readonly string[] findTags = { "GameController" };


	protected virtual void Awake()
	{
		CheckInstance();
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
		// Removes only this duplicate component; its GameObject stays.
		Destroy(this);
		return false;
	}
}
