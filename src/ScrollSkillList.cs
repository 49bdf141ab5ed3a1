/*
 * Lists the skills in the battle slots of character _chara from btSK_PL, skipping slots whose ID
 * is negative. Each row shows the skill name and a "Ready" image, which appears only in battle and
 * when not silenced.
 */
using UnityEngine;

/* 技リスト
 * 戦闘の並び _chara のキャラクターが覚えている技を１行ずつ並べる（行の選択番号は技番号）。
 * 行には名前 "Name" と、今使える技の印 "Ready"（戦闘中で封印されていない時だけ表示）を持つ。
 */
public class ScrollSkillList : ScrollController
{
	public bool IsBattle;
	public bool IsSilence;

	/* リストの生成（OriginalGameData.SetPlayerSkillData の後に呼ぶ）
	 */
	public void
	CreateList( int _chara )
	{
		RemoveList();
		OriginalGameData dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		for( int i = 0; i < OriginalGameData.BT_COUNT_NOW_AC; i++ ){
			int id = dt.btSK_PL[ _chara, i, OriginalGameData.BT_SK_ID ];
			if( id < 0 ){
				continue;
			}
			ButtonAnimation node = AddNode( id, eHardKeyButtonKind.Common_Skill_List );
			AddText( node, "Name", dt.skillStr[ id, 0 ] );
			// Ready also needs the slot's use column to equal exactly 1.
			bool isReady = IsBattle && !IsSilence && dt.btSK_PL[ _chara, i, OriginalGameData.BT_SK_USE ] == 1;
			AddImage( node, "Ready" ).gameObject.SetActive( isReady );
		}
		EndCreateList();
	}
}
