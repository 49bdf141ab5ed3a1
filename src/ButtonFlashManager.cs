/*
 * Each registered entry keeps its images, a copy of their colors taken at registration, a setting
 * index and an enabled flag. Update rewrites every enabled image's color each frame from the
 * stored color, with only its alpha scaled by a cosine wave, so the fade never builds on the
 * previous frame's alpha. Removing or disabling an entry writes the stored colors back, except
 * when RemoveButton is told the button is being destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/* ボタン点滅管理クラス
 * 登録されたイメージのアルファを、点滅の種類（eFlashKind の値）ごとの周期で明滅させる。
 * 登録を外したり点滅を止めたりすると、登録した時の色に戻す。
 */
public class ButtonFlashManager : SingletonMonoBehaviour<ButtonFlashManager>
{
	/* 点滅の種類ごとの設定（eFlashKind の値が添字）
	 */
	[System.Serializable]
	public class FlashSetting
	{
		[Tooltip("明るい→暗い→明るい の１回にかかる時間（秒）です。")]
		public float CycleTime = 1.0f;
		[Tooltip("最も暗い時のアルファの倍率です。")]
		[Range(0f, 1f)]
		public float MinAlpha = 0.3f;
	}

	/* 登録された点滅
	 */
	private class Entry
	{
		public GameObject Button;	// AddImage で登録したものは null
		public Image[] Images;
		public Color[] BaseColors;	// 登録した時の色
		public int Kind;
		public bool IsEnable = true;
	}

	[SerializeField]
	private FlashSetting[] flashSettings = { new FlashSetting() };

	private readonly List<Entry> Entries = new List<Entry>();

	/* ボタン自身の Image を点滅させる
	 */
	public void
	AddButton( GameObject _obj, int _kind )
	{
		Add( _obj, new Image[] { _obj.GetComponent<Image>() }, _kind );
	}

	public void
	AddButton( GameObject _obj, Image[] _images, int _kind )
	{
		Add( _obj, _images, _kind );
	}

	public void
	AddImage( Image _image, int _kind )
	{
		Add( null, new Image[] { _image }, _kind );
	}

	private void
	Add( GameObject _obj, Image[] _images, int _kind )
	{
		// Colors are copied here, so any color change made to an image after registration is
		// overwritten by the flash and by Restore.
		Entry entry = new Entry { Button = _obj, Images = _images, BaseColors = new Color[ _images.Length ], Kind = _kind };
		for( int i = 0; i < _images.Length; i++ ){
			if( _images[ i ] != null ){
				entry.BaseColors[ i ] = _images[ i ].color;
			}
		}
		Entries.Add( entry );
	}

	/* ボタンの登録を外す。_isDestroy（ボタンが破棄される）でなければ色を戻す
	 */
	public void
	RemoveButton( GameObject _obj, bool _isDestroy )
	{
		Entries.RemoveAll( entry => {
			// Matching is by reference and removes every entry for that object, so a button
			// registered twice is cleared in one call.
			if( !ReferenceEquals( entry.Button, _obj ) ){
				return false;
			}
			if( !_isDestroy ){
				Restore( entry );
			}
			return true;
		} );
	}

	public void
	RemoveImage( Image _image )
	{
		Entries.RemoveAll( entry => {
			// Only AddImage entries qualify, and only by their first image; an image registered as
			// part of a button is left for RemoveButton.
			if( !ReferenceEquals( entry.Button, null ) || !ReferenceEquals( entry.Images[ 0 ], _image ) ){
				return false;
			}
			Restore( entry );
			return true;
		} );
	}

	/* ボタンの点滅の有効・無効（無効にすると色を戻す）
	 */
	public void
	SetFlashEnable( Button _button, bool _isEnable )
	{
		foreach( Entry entry in Entries ){
			if( ReferenceEquals( entry.Button, _button.gameObject ) ){
				entry.IsEnable = _isEnable;
				if( !_isEnable ){
					Restore( entry );
				}
			}
		}
	}

	private static void
	Restore( Entry _entry )
	{
		for( int i = 0; i < _entry.Images.Length; i++ ){
			if( _entry.Images[ i ] != null ){
				_entry.Images[ i ].color = _entry.BaseColors[ i ];
			}
		}
	}

	/* 点滅：アルファの倍率を 1 → MinAlpha → 1 と CycleTime 秒で繰り返す（同じ種類は同じ明るさ）
	 */
	private void
	Update()
	{
		foreach( Entry entry in Entries ){
			if( !entry.IsEnable ){
				continue;
			}
			// Kind indexes flashSettings directly, so it must be below the array length.
			FlashSetting setting = flashSettings[ entry.Kind ];
			// Real time since startup is used, so entries of one kind share a phase and keep
			// flashing while the time scale is zero. Example: CycleTime 1 at 0.5 seconds gives
			// cos(pi) = -1, wave 0, rate MinAlpha; at 0 or 1 second wave is 1 and the stored alpha
			// returns.
			float wave = ( Mathf.Cos( Time.realtimeSinceStartup * 2f * Mathf.PI / setting.CycleTime ) + 1f ) * 0.5f;
			float rate = Mathf.Lerp( setting.MinAlpha, 1f, wave );
			for( int i = 0; i < entry.Images.Length; i++ ){
				if( entry.Images[ i ] == null ){
					continue;
				}
				Color color = entry.BaseColors[ i ];
				color.a *= rate;
				entry.Images[ i ].color = color;
			}
		}
	}
}
