/*
 * Base for singleton texture managers that expands a request number into one or more image kinds
 * and runs the derived class's hooks for each kind. Loading puts the kind's binary into
 * HpLib_GSystem slot 0, then builds the texture array, then the sprites, in that order. Freeing
 * only calls DeleteTexture for each kind.
 */
using System.Collections.Generic;
using UnityEngine;

/* テクスチャ管理の基底クラス
 * 画像の種類ごとに、バイナリ名（GetBinDataName）の画像を HpLib_GSystem の読み込み枠 0 に置き、
 * 派生クラスの配列を作って（CreateTextureArray）スプライトを作らせる（CreateTexture）。
 */
public abstract class TextureManager<T> : SingletonMonoBehaviour<T> where T : SingletonMonoBehaviour<T>
{
	private const int RES_KIND = 0;		// 画像バイナリを置く HpLib_GSystem の読み込み枠

	/// <summary>
	/// マップアイコンの番号（1・2 はマップごとのアイコン）
	/// </summary>
	public enum eMapIcon
	{
		Goal = 3,					// 門
		Treasure = 4,				// 宝箱
		Treasure_active = 5,		// 宝箱（主人公用）
	}

	/// <summary>
	/// LoadResourceImageData / DeleteImageData の読み込み単位。ほかの番号は同じ番号の画像の種類ひとつ
	/// </summary>
	public enum eResourceImageState
	{
		Battle = 3,					// 戦闘（敵 1、戦闘背景 2、状態アイコン 3）
	}

	// 種類ごとの処理（派生クラスで書く）
	protected abstract void CreateTextureArray( int _imgKind );
	protected abstract string GetBinDataName( int _imgKind );
	protected abstract void CreateTexture( int _imgKind );
	protected abstract void CreateTexture( int _imgKind, List<int> _idList );
	protected abstract void DeleteTexture( int _imgKind );

	/* 画像の読み込み
	 * _state : eResourceImageState、または画像の種類
	 */
	public void LoadResourceImageData( int _state )
	{
		UserLibrary.HpLib_GSystem m_sys = SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance;
		foreach( int m_kind in this.GetImageKinds( _state ) ){
			// Every kind uses slot 0, so both create hooks for a kind run before the next kind's
			// binary is loaded into it.
			m_sys.LoadResData( RES_KIND, this.GetBinDataName( m_kind ) );
			this.CreateTextureArray( m_kind );
			this.CreateTexture( m_kind );
		}
	}

	/* 画像の解放
	 * _state : eResourceImageState、または画像の種類
	 */
	public void DeleteImageData( int _state )
	{
		foreach( int m_kind in this.GetImageKinds( _state ) ){
			this.DeleteTexture( m_kind );
		}
	}

	private int[] GetImageKinds( int _state )
	{
		if( _state == (int)eResourceImageState.Battle ){
			// Battle (3) expands to kinds 1, 2 and 3, and any other number is a single kind, so
			// kind 3 on its own can only load as part of the battle group.
			return new int[]{ 1, 2, 3 };
		}
		return new int[]{ _state };
	}
}
