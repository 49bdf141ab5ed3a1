/*
 * Keeps a notification receive setting and a list of scheduled local notifications in one text
 * file under Application.persistentDataPath. Every public change reads the file, edits either the
 * setting line or the schedule lines, and rewrites the whole file through Save, so both parts are
 * written back together each time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/* プッシュ通知（メッセージ）
 * 通知のサービスはこの実行環境にないので、通知の受け取り設定と予約したローカル通知を
 * Application.persistentDataPath の小さなファイルに持つ。
 * ファイルの 1 行目は受け取り設定（fcm on / fcm off）、2 行目からは予約した通知
 * （送る時刻の UTC 秒、タイトル、本文をタブで区切る）。
 */
public class FbMessag : SingletonMonoBehaviour<FbMessag>
{
	private const string FILE_NAME = "fb_message.txt";
	private const string FCM_ON = "fcm on";
	private const string FCM_OFF = "fcm off";

	/// <summary>
	/// Starts true and is cleared in Start, so IsCheckInitialize reports true only before this
	/// component's first frame.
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

	public void FCMOn()
	{
		// The stored schedule is read back first, so switching the setting keeps every scheduled
		// notification.
		this.Save( FCM_ON, this.LoadMessage() );
		Debug.Log( "message " + FCM_ON );
	}

	public void FCMOff()
	{
		this.Save( FCM_OFF, this.LoadMessage() );
		Debug.Log( "message " + FCM_OFF );
	}

	/* ローカル通知の予約（配列の同じ番号がひとつの通知）
	 * _seconds : 今から送るまでの秒数
	 */
	public void SetLocalMessage( string[] _title, string[] _body, long[] _seconds )
	{
		List<string> m_message = this.LoadMessage();
		// Delays are turned into absolute UTC seconds: with now at 1000 and _seconds[i] at 60, the
		// stored time is 1060.
		long m_now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		for( int i = 0; i < _title.Length; i++ ){
			m_message.Add( ( m_now + _seconds[i] ) + "\t" + OneLine( _title[i] ) + "\t" + OneLine( _body[i] ) );
			Debug.Log( "message set " + _title[i] + " / " + _body[i] + " (" + _seconds[i] + " s)" );
		}
		// Passes the current setting through unchanged; only the schedule lines grow.
		this.Save( this.LoadFcm(), m_message );
	}

	/* 予約したローカル通知をすべて消す
	 */
	public void DeleteLocalMessage()
	{
		// Keeps the setting line and writes no schedule lines.
		this.Save( this.LoadFcm(), new List<string>() );
	}

	// ファイルの１行に収める（改行・タブは空白にする）
	private static string OneLine( string _text )
	{
		// A newline or tab inside a title or body would split the record or break the
		// tab-separated fields when the file is read back.
		return _text.Replace( '\n', ' ' ).Replace( '\t', ' ' );
	}

	private string FilePath
	{
		get { return Path.Combine( Application.persistentDataPath, FILE_NAME ); }
	}

	private string[] LoadLines()
	{
		// A missing file reads as no lines, which LoadFcm and LoadMessage turn into their
		// defaults.
		return File.Exists( this.FilePath ) ? File.ReadAllLines( this.FilePath ) : new string[0];
	}

	private string LoadFcm()
	{
		string[] m_lines = this.LoadLines();
		// With no file or an empty file, the setting counts as on.
		return ( m_lines.Length > 0 ) ? m_lines[0] : FCM_ON;
	}

	private List<string> LoadMessage()
	{
		List<string> m_message = new List<string>( this.LoadLines() );
		if( m_message.Count > 0 ){
			// Drops the setting line, so only the scheduled notifications remain.
			m_message.RemoveAt( 0 );
		}
		return m_message;
	}

	private void Save( string _fcm, List<string> _message )
	{
		List<string> m_lines = new List<string>();
		m_lines.Add( _fcm );
		m_lines.AddRange( _message );
		// WriteAllLines replaces the whole file, so the setting line is always written first.
		File.WriteAllLines( this.FilePath, m_lines );
	}
}
