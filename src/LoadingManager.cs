using System;
using System.Collections.Generic;
using UnityEngine;

/* ロード管理クラス
 * シーンから渡されたロード処理（IEnumerator<float>）を１フレームに１回進め、
 * 進捗（NowProcCount / 処理数）を保持する。常駐オブジェクトに置くので、
 * 処理を渡したシーンが破棄された後もロード処理を続ける。
 */
public class LoadingManager : SingletonMonoBehaviour<LoadingManager>
{
	private Func<IEnumerator<float>> Action;
	private IEnumerator<float> NowAction;
	private int StartFrame;
	private int ProcTotal;
	private bool IsViewLoader;
	private bool IsFirstLoad;

	/// <summary>
	/// The load coroutine counts its finished steps here, against the total given to SetAction.
	/// </summary>
	public int NowProcCount { get; set; }

	/* 初期化
	 * _isView : ロード表示を行うかどうか
	 * _isFirst : 起動直後（ロゴ）からのロードかどうか
	 */
	public void
	InitAction( bool _isView, bool _isFirst )
	{
		IsViewLoader = _isView;
		IsFirstLoad = _isFirst;
		Action = null;
		NowAction = null;
		ProcTotal = 0;
		NowProcCount = 0;
	}

	/* ロード処理と処理数の設定
	 */
	public void
	SetAction( Func<IEnumerator<float>> _action, int _total )
	{
		Action = _action;
		ProcTotal = _total;
	}

	/* ロード開始
	 * _nowCount : 開始時の処理済み数（-1 で 0）
	 * _total : 処理数（-1 で SetAction の値）
	 */
	public void
	LoadStart()
	{
		LoadStart( -1, -1 );
	}

	public void
	LoadStart( int _nowCount, int _total )
	{
		if( Action == null ){
			return;
		}
		if( _nowCount >= 0 ){
			NowProcCount = _nowCount;
		}
		if( _total >= 0 ){
			ProcTotal = _total;
		}
		NowAction = Action();
		// ロード表示を出したフレームの次から処理を進める（呼んだシーンの更新が１回入る）
		StartFrame = Time.frameCount + 1;
	}

	/* 更新処理：ロード処理を１ステップ進める
	 */
	private void
	Update()
	{
		if( NowAction == null || Time.frameCount <= StartFrame ){
			return;
		}
		if( !NowAction.MoveNext() ){
			NowAction = null;
			Action = null;
		}
	}
}
