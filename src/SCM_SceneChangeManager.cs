/*
 * Scene switching built on SceneManager.LoadSceneAsync: each eSceneName member becomes a scene
 * path under Scenes/ through its ToString name, and the SceneChangeManager singleton loads it as
 * an iterator yielding normalized progress. The manager also stores fade and load wait timings
 * that read as zero while the debug skip flag is on, and maps UserScene.eSceneKind values to scene
 * names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum eSceneName
{
	/// <summary>
	/// 前のシーンに戻る
	/// </summary>
	BackScene   = -1,

	InitScene   = 0,
	TitleScene,
	TalkScene,	
	FieldScene,
	BattleScene,
	MenuScene,
	BootScene,

	// 変更する必要なし
	Rpg_Title,
	Rpg_Field,
	Rpg_Battle,
	Rpg_Menu
}


public static class eSceneNameExtension
{
	public static string GetName(this eSceneName _e)
	{
		// The member name is the scene name, so renaming a member changes which scene
		// ChangeSceneAsync loads; TitleScene, for example, loads Scenes/TitleScene.
		return _e.ToString();
	}
}


public class SceneChangeManager : SingletonMonoBehaviour<SceneChangeManager>
{
	private const string SCENE_FILE_NAME = "Scenes/";

	[UnityEngine.SerializeField]
	[UnityEngine.TooltipAttribute("開発用に待機時間関係を全てスキップする判定です。\n本番の時は必ずチェックをはずしてください。")]
	private bool isDebugSkip = false;

	[UnityEngine.Range(0f, 5f)]
	[UnityEngine.SerializeField]
	[UnityEngine.TooltipAttribute("最低でもロード待機させる時間を設定してください。")]
	private float loadWaitTime	= 0.5f;

	[UnityEngine.SerializeField]
	[UnityEngine.TooltipAttribute("フェードインにかかる時間を設定してください。")]
	[UnityEngine.Range(0.1f, 5f)]
	private	float fadeInTime	= 0.3f;

	[UnityEngine.SerializeField]
	[UnityEngine.Range(0.1f, 5f)]
	[UnityEngine.TooltipAttribute("フェードアウトにかかる時間を設定してください。")]
	private float fadeOutTime	= 0.3f;


	/// <summary>
	/// レディ→ゴーの演出が終わるまで待つ時間.
	/// </summary>
	public float LoadWaitTime
	{
		// The setters store the raw value, so turning IsDebugSkip off again brings back the
		// configured timings.
		get { return this.IsDebugSkip ? 0f : this.loadWaitTime; }
		set { this.loadWaitTime = value; }
	}


	public float FadeInTime
	{
		get { return this.IsDebugSkip ? 0f : this.fadeInTime; }
		set { this.fadeInTime = value; }	
	}


	public float FadeOutTime
	{
		get { return this.IsDebugSkip ? 0f : this.fadeOutTime; }
		set { this.fadeOutTime = value; }
	}


	public bool IsDebugSkip
	{
		get { return this.isDebugSkip; }
		set { this.isDebugSkip = value; }
	}


	public bool IsNowSceneChange { get; set; }

	////=========================================================================
	//// 初期化
	////=========================================================================
	private void Awake()
	{
		// // インスタンスチェック
		this.CheckInstance();
		this.IsNowSceneChange = false;
	}


	/// <summary>
	/// 引数のシーン名にする、アンロードはしない
	/// </summary>
	public IEnumerator<float> ChangeSceneAsync(eSceneName _e)
	{
		var   _name = _e.GetName();
		this.IsNowSceneChange = true;
		// With activation held off, Unity stops progress at 0.9, so the loop rescales it: a
		// progress of 0.45 yields 0.5. Each MoveNext polls once, and if the caller stops
		// iterating, the scene never activates and IsNowSceneChange stays true.
		AsyncOperation m_sync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE_FILE_NAME + _name);
		m_sync.allowSceneActivation = false;

		while (m_sync.progress < 0.9f) {
			var m_val = Mathf.Clamp01(m_sync.progress / 0.9f);
			yield return m_val;
		}

		// // シーンの切り替え完了
		m_sync.allowSceneActivation = true;
		// Cleared as soon as activation is allowed, while the new scene may still be finishing its
		// activation.
		this.IsNowSceneChange = false;
	}


	public IEnumerator<float> ChangeSceneAsync_2(eSceneName _e)
	{
		// Same loading steps as ChangeSceneAsync, but IsNowSceneChange is never touched.
		var   _name = _e.GetName();
		AsyncOperation m_sync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE_FILE_NAME + _name);
		m_sync.allowSceneActivation = false;

		while (m_sync.progress < 0.9f) {
			var m_val = Mathf.Clamp01(m_sync.progress / 0.9f);
			yield return m_val;
		}
		// // シーンの切り替え完了
		m_sync.allowSceneActivation = true;
	}


	public eSceneName GetSceneName(UserScene.eSceneKind _e)
	{
		switch (_e) {
		case UserScene.eSceneKind.Init:
			return eSceneName.InitScene;
		case UserScene.eSceneKind.Title:
			return eSceneName.TitleScene;
		case UserScene.eSceneKind.Field:
			return eSceneName.FieldScene;
		case UserScene.eSceneKind.Battle:
			return eSceneName.BattleScene;
		case UserScene.eSceneKind.Menu:
			return eSceneName.MenuScene;
		default:
			// TalkScene and BootScene have no eSceneKind mapping here, and any unlisted kind falls
			// back to InitScene.
			return eSceneName.InitScene;
		}
	}
}
