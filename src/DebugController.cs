/*
 * Exposes debug switches as fixed values, so callers that consult them behave as if debugging were
 * off. Every flag reads false, every speed, wait and reward rate reads 1, and the forced enemy
 * action reads -1.
 */
using UnityEngine;

/* デバッグ用の切り替え
 * リリース版と同じく、すべて切ってある（倍率は等倍、敵の行動指定はなし）。
 */
public class DebugController : SingletonMonoBehaviour<DebugController>
{
	// デバッグメニューの処理中か（中はシーンの更新を止める）
	public bool IsCheckDebugProc() { return false; }

	// フィールド
	public bool IsDebugMainPlayerColl		{ get { return false; } }	// マップとの当たりを消す
	public bool IsDebugEncountCansel		{ get { return false; } }	// エンカウントしない
	public bool IsDebugMessageAutoSkip		{ get { return false; } }	// 会話を自動で送る

	// 戦闘
	public bool IsDebugPlayerDeath			{ get { return false; } }
	public bool IsDebugPlayerInvincible		{ get { return false; } }
	public bool IsDebugEnemyDeath			{ get { return false; } }
	public bool IsDebugEnemyInvincible		{ get { return false; } }
	public bool IsDebugViewState			{ get { return false; } }	// 状態の表示
	public bool IsDebugBattleSpeedEffect	{ get { return false; } }	// 演出にも戦闘速度を掛ける
	/// <summary>
	/// Because these values are 1.0, multiplying a battle speed or wait time by them leaves it
	/// unchanged.
	/// </summary>
	public float DebugBattleSpeed			{ get { return 1.0f; } }	// 戦闘速度の倍率
	public float DebugBattleWaitRate		{ get { return 1.0f; } }	// 戦闘の待ち時間の倍率
	public int DebugSetEnemyAction			{ get { return -1; } }		// 敵の行動の指定（-1 はなし）

	// 戦闘結果
	public float DebugGetExpRate			{ get { return 1.0f; } }
	/// <summary>
	/// A rate of 1.0 keeps the earned experience and gold at their base amounts.
	/// </summary>
	public float DebugGetGoldRate			{ get { return 1.0f; } }
}
