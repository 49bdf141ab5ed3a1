/*
 * Keeps the name of the playing BGM and the applied volumes, and writes loads, plays, stops and
 * volume changes to the Unity log instead of producing sound. PlayBgm loads a name into BgmDic on
 * first use and ignores a request for the tune already playing. PlaySe with a delay waits in a
 * coroutine and then calls itself again with no delay. The volume properties only store a wanted
 * value; the Update methods copy it into the applied value and log only when it changed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* サウンド管理クラス
 * BGM・SE を名前（AUDIO.eBgmName / eSeName の GetName）で再生する。
 * この実行環境では音は鳴らないので、再生中の BGM 名と音量を持ち、再生・停止をログに出す。
 */
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
	/// <summary>
	/// 読み込んだ BGM（名前 → 曲データ。音のデータはないので読み込んだ時刻を入れる）
	/// </summary>
	public Dictionary<string, object> BgmDic { get; private set; } = new Dictionary<string, object>();

	/// <summary>
	/// 再生中の BGM 名（止まっている時は空文字）
	/// </summary>
	public string NowBgmName { get; private set; } = string.Empty;

	/// <summary>
	/// 音量（0～1、初期値は AudioObjectSC と同じ 1）。変えた後 UpdateBgmVolume / UpdateSeVolume / UpdateVolume で反映する
	/// </summary>
	public float BgmVolume { get; set; } = 1.0f;
	public float SeVolume { get; set; } = 1.0f;

	/// <summary>
	/// Last applied volumes; UpdateBgmVolume and UpdateSeVolume compare against these, so an
	/// unchanged setting logs nothing.
	/// </summary>
	private float NowBgmVolume = 1.0f;
	private float NowSeVolume = 1.0f;

	/* BGM の読み込み
	 */
	public void LoadBgm( string _name )
	{
		// A name already in BgmDic keeps its first load time, so loading it again does nothing.
		if( string.IsNullOrEmpty( _name ) || this.BgmDic.ContainsKey( _name ) ){
			return;
		}
		this.BgmDic.Add( _name, Time.realtimeSinceStartup );
		Debug.Log( "bgm load " + _name );
	}

	/* BGM の再生（読み込んでいなければ読み込む）
	 * _fadeTime / _loopTime : フェード時間・ループ位置（-1 は曲の設定のまま。音は鳴らないので使わない）
	 */
	public void PlayBgm( string _name, float _fadeTime = -1f, float _loopTime = -1f )
	{
		// Asking again for the tune that is playing returns here, so repeated calls neither reload
		// nor log.
		if( string.IsNullOrEmpty( _name ) || _name == this.NowBgmName ){
			return;
		}
		this.LoadBgm( _name );
		this.NowBgmName = _name;
		Debug.Log( "bgm play " + _name );
	}

	public void StopBgm()
	{
		if( this.NowBgmName.Length == 0 ){
			return;
		}
		Debug.Log( "bgm stop " + this.NowBgmName );
		this.NowBgmName = string.Empty;
	}

	/* SE の再生（未設定の none は鳴らさない）
	 * _delay : 再生までの秒数
	 */
	public void PlaySe( string _name, float _delay = 0f )
	{
		if( string.IsNullOrEmpty( _name ) || _name == AUDIO.eSeName.none.GetName() ){
			return;
		}
		// A positive delay hands off to PlaySeDelay; zero or a negative delay plays at once.
		if( _delay > 0f ){
			this.StartCoroutine( this.PlaySeDelay( _name, _delay ) );
			return;
		}
		Debug.Log( "se play " + _name );
	}

	private IEnumerator PlaySeDelay( string _name, float _delay )
	{
		yield return new WaitForSeconds( _delay );
		// Called with the default delay of 0, so this second pass logs instead of scheduling
		// again.
		this.PlaySe( _name );
	}

	public void UpdateBgmVolume()
	{
		if( this.NowBgmVolume == this.BgmVolume ){
			return;
		}
		this.NowBgmVolume = this.BgmVolume;
		Debug.Log( "bgm volume " + this.NowBgmVolume );
	}

	public void UpdateSeVolume()
	{
		if( this.NowSeVolume == this.SeVolume ){
			return;
		}
		this.NowSeVolume = this.SeVolume;
		Debug.Log( "se volume " + this.NowSeVolume );
	}

	public void UpdateVolume()
	{
		this.UpdateBgmVolume();
		this.UpdateSeVolume();
	}
}
