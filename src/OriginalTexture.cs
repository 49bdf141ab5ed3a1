/*
 * Game-specific sprite store plugged into TextureManager through overrides keyed by an image kind
 * from 0 to 6. CreateTextureArray allocates the fixed-size array for a kind, GetBinDataName gives
 * its resource name, CreateTexture fills the array with sprites built by the HpLib_GSystem
 * singleton, and DeleteTexture drops the array. For any kind, CreateTextureArray must run before
 * either CreateTexture overload, because both write into the arrays it allocates and would hit a
 * null reference otherwise. Kinds outside 0 to 6 go to default branches.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// 各テクスチャクラス

public class OriginalTexture : TextureManager<OriginalTexture>
{
	public const string OBJECT_NAME = "TextureManager";

	////=========================================================================
	//// 変数
	////=========================================================================
	[System.NonSerialized] public Sprite[][] ItemSprite;
	[System.NonSerialized] public Sprite[] EnemySprite;
	[System.NonSerialized] public Sprite[] BattleBgSprite;
	[System.NonSerialized] public Sprite[] StIconSprite;
	[System.NonSerialized] public Sprite[][] SkIconSprite;
	[System.NonSerialized] public Sprite[] EmoIconSprite;
	[System.NonSerialized] public Sprite[] MapIconSprite;
	/// <summary>
	/// Allocated with four slots at construction; none of the kind-based methods touch it, so it
	/// survives DeleteTexture.
	/// </summary>
	[System.NonSerialized] public Sprite[] PartySprite = new Sprite[4];


	////=========================================================================	
	//// 配列作成
	////=========================================================================
	protected override void CreateTextureArray(int _imgKind)
	{
		// Each case replaces the old array with a fresh one, so calling this again discards
		// sprites already created for that kind; items and skills get a one-row jagged array whose
		// row (31 and 13 slots) is handed to CreateResSpriteSlice later.
		switch (_imgKind) {
		case 0:		// アイテム
			ItemSprite  = null;
			ItemSprite    = new Sprite[1][];
			ItemSprite[0] = new Sprite[31];
			break;
		case 1:		// 敵
			EnemySprite = null;
			EnemySprite = new Sprite[292];
			break;
		case 2:		// 戦闘背景
			BattleBgSprite = null;
			BattleBgSprite = new Sprite[11];
			break;
		case 3:		// 状態アイコン
			StIconSprite = null;
			StIconSprite = new Sprite[27];
			break;
		case 4:		// スキル
			SkIconSprite  = null;
			SkIconSprite   = new Sprite[1][];
			SkIconSprite[0] = new Sprite[13];
			break;
		case 5:		// 感情アイコン
			EmoIconSprite = null;
			EmoIconSprite = new Sprite[3];
			break;
		case 6:		// マップアイコン
			MapIconSprite = null;
			MapIconSprite = new Sprite[6];
			break;
		default:
			break;
		}
	}

	// テクスチャのﾊﾞｲﾅﾘ名前取得
	protected override string GetBinDataName(int _imgKind)
	{
		switch (_imgKind) {
		case 0:		// アイテム
			return "img_item";
		case 1:		// 敵
			return "img_enemy";
		case 2:		// 戦闘背景
			return "img_battle_bg";
		case 3:		// 状態アイコン
			return "img_state_icon";
		case 4:		// スキル
			return "img_skill_icon";
		case 5:		// 感情アイコン
			return "img_emo_icon";
		case 6:		// マップアイコン
			return "img_map_icon";
		default:
			return string.Empty;
		}
	}

	// テクスチャ作成
	protected override void CreateTexture(int _imgKind)
	{
		var sys = SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance;

		switch (_imgKind) {
		case 0:		// アイテム
			// Runs once, for row 0, passing the preallocated row instead of assigning a returned
			// sprite.
			for(int i=0; i<1; i++) {
				sys.CreateResSpriteSlice(0, i+0, ItemSprite[i], 0, 64, 64);
			}
			break;
		case 1:		// 敵
			// The loop bound must match the 292 slots allocated in CreateTextureArray, or the
			// assignment throws IndexOutOfRangeException.
			for(int i=0; i<292; i++) {
				EnemySprite[i] = sys.CreateResSprite(0, i);
			}	
			break;
		case 2:		// 戦闘背景

			for(int i=0; i<11; i++) {
				BattleBgSprite[i] = sys.CreateResSprite(0, i);
			}
			break;
		case 3:		// 状態アイコン
			sys.CreateResSpriteSlice(0, 0, StIconSprite, 0, 48, 48);
			break;
		case 4:		// スキル
			for(int i=0; i<1; i++) {
				sys.CreateResSpriteSlice(0, i+0, SkIconSprite[i], 0, 64, 64);
			}
			break;
		case 5:		// 感情アイコン
			for(int i=0; i<3; i++) {
				EmoIconSprite[i] = sys.CreateResSprite(0, i);
			}
			break;
		case 6:		// マップアイコン
			for(int i=0; i<6; i++) {
				MapIconSprite[i] = sys.CreateResSprite(0, i);
			}
			break;
		default:
			break;
		}
	}
	
	// テクスチャ作成
	protected override void CreateTexture(int _imgKind, List<int> _idList)
	{
		var sys = SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance;

		// _idList must not be null, since Count is read before any kind check.
		int _listCount = _idList.Count;

		// Only enemy and battle background kinds support partial loading; other kinds load
		// nothing.
		switch (_imgKind) {
		case 1:		// 敵
			// Each id is both resource index and array slot, and unlisted slots keep their
			// previous sprite or null; an enemy id of 292 or more throws.
			for(int i=0; i<_listCount; i++) {
				EnemySprite[_idList[i]] = sys.CreateResSprite(0, _idList[i]);
			}	
			break;
		case 2:		// 戦闘背景

			for(int i=0; i<_listCount; i++) {
				BattleBgSprite[_idList[i]] = sys.CreateResSprite(0, _idList[i]);
			}
			break;
		}
	}
	

	//-------------------------------------------------------------------------
	// テクスチャクラス解放用
	//-------------------------------------------------------------------------
	protected override void DeleteTexture(int _imgKind)
	{
		// Only drops the reference; a later CreateTexture for the kind needs CreateTextureArray to
		// run again first.
		switch (_imgKind) {
		case 0:		// アイテム
			ItemSprite = null;
			break;
		case 1:		// 敵
			EnemySprite = null;
			break;
		case 2:		// 戦闘背景
			BattleBgSprite = null;
			break;
		case 3:		// 状態アイコン
			StIconSprite = null;
			break;
		case 4:		// スキル
			SkIconSprite = null;
			break;
		case 5:		// 感情アイコン
			EmoIconSprite = null;
			break;
		case 6:		// マップアイコン
			MapIconSprite = null;
			break;
		default:
			break;
		}
	}
	

	////=========================================================================	
	//// 初期化
	////=========================================================================
	void Start()
	{
	}
}
