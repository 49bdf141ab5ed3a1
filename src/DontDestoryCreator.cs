/*
 * Creates GameObjects carrying a given component that persist across scene loads, and loads
 * setting assets from Resources. CreateObject asks GetParent for the parent of the requested kind.
 * GetParent builds that parent on first use, marks it DontDestroyOnLoad and caches it in
 * ParentList, so the children survive scene changes through their parent. GetScriptableObject
 * turns an index into a path through ScriptSettingPath.
 */
using System.Collections.Generic;
using UnityEngine;

/* シーンをまたいで残すオブジェクトの生成と、設定アセットの読み込み
 * 生成したオブジェクトは eDontDestoryCreator の種類ごとの親（"Manager" / "Library"）の下にまとめる。
 */
public class DontDestoryCreator : SingletonMonoBehaviour<DontDestoryCreator>
{
	// eObjectScriptSetting の順の設定アセット（Resources 以下のパス）
	private static readonly string[] ScriptSettingPath =
	{
		"BillingSC",	// eOSS_GAME_BILLING
		"EulaLibSC",	// eOSS_GAME_EULA
	};

	private Dictionary<eDontDestoryCreator, Transform> ParentList = new Dictionary<eDontDestoryCreator, Transform>();

	/* T を付けたオブジェクトを作り、シーンを変えても残す
	 * _name : オブジェクト名
	 * _e : まとめる親の種類
	 * _isDuplicate : false なら、T がもうあれば作らない
	 */
	public void CreateObject<T>( string _name, eDontDestoryCreator _e, bool _isDuplicate ) where T : MonoBehaviour
	{
		// When duplicates are disallowed, any existing T already loaded skips creation.
		if( !_isDuplicate && FindObjectOfType<T>() != null ){
			return;
		}
		GameObject m_obj = new GameObject( _name );
		// Passing false keeps the new object's local values instead of preserving its world
		// position under the parent.
		m_obj.transform.SetParent( this.GetParent( _e ), false );
		m_obj.AddComponent<T>();
	}

	/* 設定アセットの読み込み
	 * _index : eObjectScriptSetting
	 */
	public T GetScriptableObject<T>( int _index ) where T : ScriptableObject
	{
		return Resources.Load<T>( ScriptSettingPath[ _index ] );
	}

	// 種類ごとの親（最初に使う時に作り、DontDestroyOnLoad にする）
	private Transform GetParent( eDontDestoryCreator _e )
	{
		Transform m_parent;
		// The null test catches a cached parent whose object was destroyed, so a new parent is
		// built and replaces the entry.
		if( !this.ParentList.TryGetValue( _e, out m_parent ) || m_parent == null ){
			GameObject m_obj = new GameObject( _e.ToString() );
			DontDestroyOnLoad( m_obj );
			m_parent = m_obj.transform;
			this.ParentList[ _e ] = m_parent;
		}
		return m_parent;
	}
}
