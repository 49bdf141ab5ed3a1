/*
 * Formats analytics events as strings and writes each one to the Unity log through Send, instead
 * of transmitting them. The overloads differ only in how they build the text: numeric kinds become
 * "event_" followed by the number, and enum kinds use their names.
 */
using UnityEngine;

/* アナリティクス送信
 * 送信先のサービスはこの実行環境にないので、送るイベントをログに出す。
 */
public class FbAnalytics : SingletonMonoBehaviour<FbAnalytics>
{
	/// <summary>
	/// フィールドの道案内のイベント
	/// </summary>
	public enum eFBANA
	{
		FIELD_GUIDE_ON,			// 道案内を出した
		FIELD_GUIDE_OFF_F,		// 道案内が使えなかった
	}

	/// <summary>
	/// Starts true so that callers see initialization as pending until Start has run.
	/// </summary>
	private bool IsInitialize = true;

	private void Start()
	{
		this.IsInitialize = false;
	}

	/* 初期化中か（Start が済むと false）
	 */
	public bool IsCheckInitialize()
	{
		return this.IsInitialize;
	}

	/* _kind : イベントの番号（呼び出し元：1 動画広告、2 課金、3 戦闘で★、4 戦闘結果で★、5 メニューで★回復、6 ★で復活、9 敗北）
	 */
	public void AnalyticsSend( int _kind )
	{
		this.Send( "event_" + _kind );
	}

	public void AnalyticsSend( int _kind, int _value, bool _flag )
	{
		// For kind 3, value 5 and flag true, the text is "event_3 value=5 flag=True", because a
		// bool formats as True or False.
		this.Send( "event_" + _kind + " value=" + _value + " flag=" + _flag );
	}

	public void AnalyticsSend( eFBANA _kind )
	{
		this.Send( _kind.ToString() );
	}

	public void AnalyticsSend( eFbAnalyticsKind _kind )
	{
		this.Send( _kind.ToString() );
	}

	/* 章クリア：パッド固定か、向き変え時間の設定があるか、パッドの大きさ
	 */
	public void AnalyticsSendChapterClear( bool _padFixed, bool _dirTime, int _padSize )
	{
		this.Send( "chapter_clear pad_fixed=" + _padFixed + " dir_time=" + _dirTime + " pad_size=" + _padSize );
	}

	/* ゲームクリア：プレイ時間（秒）
	 */
	public void AnalyticsSendClearTime( int _playTime )
	{
		this.Send( "clear_time " + _playTime );
	}

	private void Send( string _event )
	{
		Debug.Log( "analytics " + _event );
	}
}
