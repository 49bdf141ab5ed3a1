/*
 * Splits one flat list of AutoTileset assets into per-group arrays with one slot per eTileSetKind
 * name, so a tileset can be fetched by group and kind. TileSetData.Create builds the groups, and
 * each group copies a consecutive block of the list.
 */
using CreativeSpore.RpgMapEditor;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一章分のタイルセットデータ
/// </summary>
[Serializable]
public class TileSetGroup {
    /// <summary>
    /// 一章分保持するための分配列を定義
    /// </summary>
    public AutoTileset[] TileSetList;

    /// <summary>
    /// タイルセットグループを生成する
    /// </summary>
    /// <param name="_list"></param>
    /// <param name="_index"></param>
    public void Create(List<AutoTileset> _list, int _index) {
        TileSetList = null;
        TileSetList = new AutoTileset[TileSetData.GetKindCount()];
        for (int i = 0; i < TileSetList.Length; ++i) {
            // Group g copies entries g*k to g*k+k-1, where k is the kind count; with k = 3, group
            // 2 takes 6, 7 and 8. The list must hold at least _size*k entries or the indexing
            // throws.
            TileSetList[i] = _list[_index + i];
        }
    }
}

/// <summary>
/// すべてのタイルセットデータ
/// </summary>
public class TileSetData : ScriptableObject {
    /// <summary>
    /// タイルセットリスト（横方向のインデックス）
    /// </summary>
    public TileSetGroup[] TileSetGroupList;

    public static int GetKindCount() {
        var enumList = Enum.GetNames(typeof(eTileSetKind));
        return enumList.Length;
    }

    /// <summary>
    /// タイルセットリスト（縦方向のインデックス）のリストを生成する
    /// </summary>
    /// <param name="_size"></param>
    /// <param name="_tileSetList"></param>
    public void Create(int _size, List<AutoTileset> _tileSetList) {
        TileSetGroupList = null;
        // A non-positive size leaves TileSetGroupList null, so a later GetTileSet call throws.
        if (_size <= 0)
            return;

        TileSetGroupList = new TileSetGroup[_size];
        int kindCount = GetKindCount();
        for (int i = 0; i < _size; ++i) {
            TileSetGroupList[i] = new TileSetGroup();
            TileSetGroupList[i].Create(_tileSetList, i * kindCount);
        }
    }

    public AutoTileset GetTileSet(int _group, eTileSetKind _e) {
        // Using the cast of _e as the slot index relies on the enum values matching positions 0 to
        // k-1.
        return TileSetGroupList[_group].TileSetList[(int)_e];
    }
}
