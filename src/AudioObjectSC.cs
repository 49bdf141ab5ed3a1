/*
 * ScriptableObject asset holding audio settings as public fields: BGM and SE mute flags, SE
 * channel count and volumes, fade switches and speeds, and BGM and SE load count limits; the class
 * itself reads none of them.
 */
using UnityEngine;

/// <summary>
/// オーディオに関するすべての設定を保持しております。
/// </summary>
public class AudioObjectSC : ScriptableObject
{
	[Header("VolumeSettings")][Space]
	[SerializeField] public bool  isBgmMute		= false;
	[SerializeField] public bool  isSeMute		= false;

	[Header("ChannelSettings")][Space]
	[Range(1, 20)]
	[SerializeField] public int   seChannelCount= 10;
	/// <summary>
	/// Range only bounds the inspector slider; code that writes these public fields directly is not
	/// clamped.
	/// </summary>
	[Range(0f, 1f)]
	[SerializeField] public float bgmVolume		= 1f;
	[Range(0f, 1f)]
	[SerializeField] public float seVolume		= 1f;

	[Header("FadeSettings")][Space]
	[SerializeField] public bool    isFadeIn	= true;
	[Range(0f, 1f)]
	[SerializeField] public float   fadeInSpeed	= 0.5f;
	[SerializeField] public bool    isFadeOut	= true;
	[Range(0f, 1f)]
	[SerializeField] public float   fadeOutSpeedNow	= 0.5f;
	[Range(0f, 1f)]
	[SerializeField] public float   fadeOutSpeedOld	= 0.9f;

	[Header("LoadSettings")][Space]
	[Range(0, 100)]
	[SerializeField] public int   loadBgmMaxCount	= 1;
	[Range(0, 100)]
	[SerializeField] public int   loadSeMaxCount	= 1;
}
