/*
 * Exposes two inspector-chosen BGM names, the title tune and the result jingle, through read-write
 * properties; setting a property replaces the serialized choice on this object.
 */
using UnityEngine;


/// <summary>
/// 場面ごとに使う BGM（SeList の BGM 版）。インスペクターで選ぶ
/// </summary>
public class BgmList : SingletonMonoBehaviour<BgmList>
{
	[UnityEngine.TooltipAttribute("タイトルの BGM です。")]
	[UnityEngine.SerializeField] private AUDIO.eBgmName titleBgm = AUDIO.eBgmName.bgm_title;

	[UnityEngine.TooltipAttribute("戦闘結果のジングルです。")]
	[UnityEngine.SerializeField] private AUDIO.eBgmName resultJingle = AUDIO.eBgmName.bgm_result_jingle;

	public AUDIO.eBgmName TitleBgm     { get {return this.titleBgm;} set {this.titleBgm = value;} }
	public AUDIO.eBgmName ResultJingle { get {return this.resultJingle;} set {this.resultJingle = value;} }
}
