/*
 * Keeps a registry of BaseScene objects and looks them up by their SceneKind. Awake runs
 * CheckInstance, creates the empty list and then calls Init, so registration or lookup before
 * Awake would meet a null list. Scenes are added with EntrySceneList without any duplicate check,
 * and GetScene scans in insertion order, returning the first match or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : SingletonMonoBehaviour<SceneManager> {

    public List<BaseScene> SceneList { get; set; }

    private void Awake() {
        CheckInstance();
        SceneList = new List<BaseScene>();
        Init();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init() {

    }

    /// <summary>
    /// リストの中のタイプのインデックスを検索して返す
    /// </summary>
    /// <param name="_e"></param>
    /// <returns></returns>
    private int FindSceneGetIndex(UserScene.eSceneKind _e) {
        // Linear scan: when kinds repeat, the earliest registered entry wins, and -1 signals that
        // nothing matched.
        int load_cnt = SceneList.Count;
        for(int i = 0; i< load_cnt; ++i) {
            if (SceneList[i].SceneKind != _e)
                continue;
            return i;
        }
        return -1;
    }

    /// <summary>
    /// 規定シーンのリストにシーンを登録する
    /// </summary>
    /// <param name="_obj"></param>
    public void EntrySceneList(BaseScene _obj) {
        SceneList.Add(_obj);
    }

    /// <summary>
    /// リストの中のタイプデータを削除する
    /// </summary>
    /// <param name="_e"></param>
    public void RemoveSceneList(UserScene.eSceneKind _e) {
        Util.RemoveList(SceneList, a => a.SceneKind == _e);
    }

    /// <summary>
    /// 規定シーンを検索して返す
    /// </summary>
    /// <param name="_e"></param>
    /// <returns></returns>
    public BaseScene GetScene(UserScene.eSceneKind _e) {
        int scene_num = FindSceneGetIndex(_e);
        if (scene_num < 0)
            return null;
        return SceneList[scene_num];
    }

    /// <summary>
    /// 任意の型にキャストして返す。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="_e"></param>
    /// <returns></returns>
    public T GetScene<T>(UserScene.eSceneKind _e) where T : MonoBehaviour {
        int scene_num = FindSceneGetIndex(_e);
        if (scene_num < 0)
            return null;
        // The as cast yields null both when no scene matches and when the found scene is not a T.
        return SceneList[scene_num] as T;
    }
}
