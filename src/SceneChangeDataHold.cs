/*
 * Keeps Transforms across scene changes by parenting them under this singleton and deactivating
 * them, and records in HoldDic, by name, whether each was active. Later calls find held objects by
 * name and then move them or their children into the new hierarchy, restore their active state,
 * detach them or destroy them. It also carries the previous map and tileset data, a battle flag,
 * MapID (-1 until set) and SaveFieldBgm.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// シーンチェンジ時に消えずに残しておきたいオブジェクトや値などを保持しているクラス
/// </summary>
public class SceneChangeDataHold : SingletonMonoBehaviour<SceneChangeDataHold>
{
	public const string OBJECT_NAME = "SceneChangeDataHold";

	/// <summary>
	/// 前回のマップのデータ.
	/// </summary>
	[System.NonSerialized] public CreativeSpore.RpgMapEditor.AutoTileMapData MapPrevData;

	/// <summary>
	/// 前回のタイルセットのデータ.
	/// </summary>
	[System.NonSerialized] public CreativeSpore.RpgMapEditor.AutoTileset TileSetPrevData;

	/// <summary>
	/// フィールドから戦闘に移行する判定.
	/// </summary>
	[System.NonSerialized] public bool IsBattleAfterFadeIn = false;

	private Dictionary<string, bool> HoldDic = new Dictionary<string, bool>();
	[System.NonSerialized] public int MapID = -1;
	[System.NonSerialized] public string SaveFieldBgm = String.Empty;


	void Awake()
	{
		CheckInstance();
	}


	/// <summary>
	/// データ保持
	/// </summary>
	public void DataHold(Transform _child)
	{
		_child.name = _child.name;
		// Names are keys: holding two objects with the same name throws, and the Find-based
		// lookups below need the held object to keep its name.
		HoldDic.Add(_child.name, _child.gameObject.activeInHierarchy);
		_child.SetParent(transform, false);
		_child.gameObject.SetActive(false);
	}


	public Transform GetChild(Transform _child)
	{
		return transform.Find(_child.name);
	}


	/// <summary>
	/// 保持したTrの親を、引数で指定した親Trに変更します。
	/// </summary>
	public void ChangeParent(Transform _parent)
	{
		transform.Find(_parent.name).SetParent(_parent, false);
	}


	/// <summary>
	/// 保持したTrの子のTrを、引数で指定した親Trの子に変更します。
	/// </summary>
	public void ChangeChildParent<T>(Transform _parent) where T : Component
	{
		var holdRoot = transform.Find(_parent.name);
		// A held object named like _parent must exist, or this lookup throws KeyNotFoundException.
		if (HoldDic[_parent.name])
			holdRoot.gameObject.SetActive(true);
		while (0 < holdRoot.childCount)
		{
			foreach (Transform child in holdRoot) child.SetParent(_parent, false);
		}
	}


	/// <summary>
	/// データリリース.
	/// </summary>
	public void AllDataRelease()
	{
		if (0 < HoldDic.Count)
		{
			foreach (Transform child in transform)
			{
				// Every child must have gone through DataHold, or this lookup throws.
				if (HoldDic[child.name])
					child.gameObject.SetActive(true);
			}
			transform.DetachChildren();
			HoldDic.Clear();
		}
	}


	/// <summary>
	/// データ全消去
	/// </summary>
	public void AllDataClear()
	{
		foreach (Transform child in transform)
		{
			// Destroy takes effect at the end of the frame, so the loop can keep enumerating
			// children.
			Destroy(child.gameObject);
		}
		HoldDic.Clear();
	}
}
