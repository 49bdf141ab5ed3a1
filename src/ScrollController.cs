/*
 * Builds button rows under the scroll Content, placing each row nodeScale lower than the one
 * before. Subclasses call RemoveList, then AddNode with AddText and AddImage for each row, then
 * EndCreateList. EndCreateList sizes the Content and records the frame. One frame later Update
 * removes flashing from every row except the selected one, and the NowSelectID setter shows the
 * "Select" mark only on the matching row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/* スクロールリストの基底クラス
 * スクロールビューの Content に置き、行（ノード）を上から順に "Row0", "Row1"... の名前で作る。
 * 行は Image・Button・EventTrigger・ButtonAnimation を持つボタンで、SelectNumber が選択番号。
 * 押されると UIManager.GetButtonEventSelect がその番号を返す。
 * 選択中の行（NowSelectID）は子の "Select" を表示して示す。
 */
public class ScrollController : MonoBehaviour
{
	private const string SELECT_MARK_NAME = "Select";

	[SerializeField][Tooltip("１行の高さです。")]
	protected float nodeScale = 80f;

	private readonly List<Transform> nodeList = new List<Transform>();
	private int nowSelectID = -1;
	private int CreatedFrame = -1;	// 行を作ったフレーム（-1 は点滅を整え済み）

	/// <summary>
	/// The rows from top to bottom.
	/// </summary>
	public List<Transform> NodeList { get { return nodeList; } }

	/// <summary>
	/// The select number of the marked row; -1 marks none.
	/// </summary>
	public int NowSelectID
	{
		get { return nowSelectID; }
		set
		{
			nowSelectID = value;
			foreach( Transform node in nodeList ){
				// Each row needs a "Select" child and a ButtonAnimation, which AddNode always
				// adds.
				node.Find( SELECT_MARK_NAME ).gameObject.SetActive( node.GetComponent<ButtonAnimation>().SelectNumber == nowSelectID );
			}
		}
	}

	/* 最初に選択する行（行がなければ null）
	 */
	public GameObject
	GetStartNodeObject()
	{
		if( nodeList.Count == 0 ){
			return null;
		}
		return nodeList[ 0 ].gameObject;
	}

	/* リストの削除
	 */
	public void
	RemoveList()
	{
		CreatedFrame = -1;
		foreach( Transform node in nodeList ){
			Destroy( node.gameObject );
		}
		nodeList.Clear();
		// Sets the field rather than the setter, because the rows being destroyed still sit in the
		// Transform hierarchy until the end of the frame.
		nowSelectID = -1;
	}

	/* 行の追加：_select が選択番号、_group がハードキーで選ぶ時のグループ
	 */
	protected ButtonAnimation
	AddNode( int _select, eHardKeyButtonKind _group )
	{
		// The index is the count before this row is added, and it sets the name, the hard-key
		// index and the height. For example, with nodeScale 80, the third row (index 2) sits at y
		// = -160.
		int index = nodeList.Count;
		GameObject node = new GameObject( "Row" + index );
		node.AddComponent<Image>();
		node.AddComponent<Button>();
		node.AddComponent<EventTrigger>();
		ButtonAnimation button = node.AddComponent<ButtonAnimation>();
		button.SelectNumber = _select;
		button.HardKeyGroup = _group;
		button.HardKeyGroupIndex = index;

		RectTransform rect = (RectTransform)node.transform;
		rect.SetParent( transform, false );
		rect.sizeDelta = new Vector2( ((RectTransform)transform).sizeDelta.x, nodeScale );
		rect.anchoredPosition = new Vector2( 0f, -nodeScale * index );

		// The selection mark starts hidden until NowSelectID picks this row.
		AddImage( button, SELECT_MARK_NAME ).gameObject.SetActive( false );
		nodeList.Add( node.transform );
		return button;
	}

	/* 行に Text の子を追加する
	 */
	protected Text
	AddText( ButtonAnimation _node, string _name, string _text )
	{
		GameObject child = new GameObject( _name );
		Text text = child.AddComponent<Text>();
		child.transform.SetParent( _node.transform, false );
		text.text = _text;
		return text;
	}

	/* 行に Image の子を追加する
	 */
	protected Image
	AddImage( ButtonAnimation _node, string _name )
	{
		GameObject child = new GameObject( _name );
		Image image = child.AddComponent<Image>();
		child.transform.SetParent( _node.transform, false );
		return image;
	}

	/* 行を作り終えた時：Content の高さを行数に合わせる
	 */
	protected void
	EndCreateList()
	{
		RectTransform rect = (RectTransform)transform;
		// For example, 5 rows at nodeScale 80 make the Content 400 high, which sets how far it can
		// scroll.
		rect.sizeDelta = new Vector2( rect.sizeDelta.x, nodeScale * nodeList.Count );
		CreatedFrame = Time.frameCount;
	}

	/* ButtonAnimation は Start で点滅に登録されるので、次のフレームの Update（Start の後、
	 * BaseScene が最初の行を選ぶ前）で選択中でない行の点滅を外す。点滅は選択した行だけに付く
	 */
	private void
	Update()
	{
		// A negative value means nothing is pending. Equal frames wait until a later frame, after
		// each ButtonAnimation's Start has run.
		if( CreatedFrame < 0 || Time.frameCount <= CreatedFrame ){
			return;
		}
		CreatedFrame = -1;
		foreach( Transform node in nodeList ){
			ButtonAnimation button = node.GetComponent<ButtonAnimation>();
			if( button.SelectNumber != nowSelectID ){
				button.RemoveFlashManager( false );
			}
		}
	}
}
