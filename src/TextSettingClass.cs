/*
 * Holds inspector-editable style and layout values for a UI Text and applies them to that
 * component. The component is fetched lazily from the UI manager by TextKind on the first read of
 * TextClass, which then applies every stored value through Set and clears the text. Each SetX
 * method stores its value in the backing field and also writes it to the component; the
 * size-related setters then recompute the rect size. Until TextKind is set or a component is
 * assigned, TextClass returns null.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TextSettingClass {
	private Text textClass = null;
	[SerializeField][Tooltip("RichTextを使用するかどうか。")]
	private bool			isRichText;
	[SerializeField][Tooltip("テキストの整列設定です。")]
	private TextAnchor		textAlignment;
	[SerializeField][Tooltip("テキストの整列を文字のサイズピッタリにあわせるかどうかの判定です。")]
	private bool			isAlignGeometry;
	/// <summary>
	/// Not serialized, so it is -1 after every load; -1 means no component has been chosen yet.
	/// </summary>
	[System.NonSerialized]
	private int textKind = -1;
	[SerializeField][Tooltip("テキストの基準となる座標の設定です。")]
	private Vector2			position = new Vector2();			// 座標
	[SerializeField][Tooltip("フォントサイズを設定してください。")][Range(0,100)]
	private int fontSize = 32;									// フォントサイズ
	[SerializeField][Range(1,50)][Tooltip("文字数を設定してください。")]
	private int textMaxLength = 1;								// 文字数
	[SerializeField][Range(1,10)][Tooltip("行数を設定してください。")]
	private int lineCount = 1;									// 行数
	[SerializeField][Range(1,10)][Tooltip("行間を設定してください。")]
	private float lineSpace = 1.0f;								// 行間
	[SerializeField][Tooltip("テキストが横にはみ出た場合の対応処理の設定です。")]
	private HorizontalWrapMode widthOverMode = HorizontalWrapMode.Overflow;
	[SerializeField][Tooltip("テキストが縦にはみ出た場合の対応処理の設定です。")]
	private VerticalWrapMode heightOverMode = VerticalWrapMode.Overflow;
	[SerializeField][Tooltip("テキストの基準となる色の設定です。")]
	private Color fontColor = Color.white;						// フォントカラー

	public Text TextClass {
		get {
			if( textClass == null ) {
				// With no kind chosen there is nothing to fetch, so the getter returns null
				// instead of asking the manager.
				if( textKind == -1 ) {
					return null;
				}
				// Cached before Set runs, so the TextClass reads inside Set return this field
				// instead of fetching again.
				textClass = SingletonMonoBehaviour<UIManager>.Instance.GetCanvasTalkText( textKind );
				Set();
				// Any text the fetched component already had is cleared after styling.
				textClass.text = string.Empty;
			}

			return textClass;
		}
		// Assigning here applies none of the stored values; call Set afterwards for them to take
		// effect.
		set {
			textClass = value;
		}
	}

	public int TextKind {
		get{ return textKind; }
		set{ textKind = value; }
	}

	public Vector2 Position {
		get{ return position; }
		set{ position = value; }
	}

	public int FontSize {
		get{ return fontSize; }
		set{ fontSize = value; }
	}

	public int TextMaxLength {
		get{ return textMaxLength; }
		set{ textMaxLength = value; }
	}

	public int LineCount {
		get{ return lineCount; }
		set{ lineCount = value; }
	}

	public float LineSpace {
		get{ return lineSpace; }
		set{ lineSpace = value; }
	}

	public bool IsRichText {
		get{ return isRichText; }
		set{ isRichText = value; }
	}

	public TextAnchor TextAlignment {
		get{ return textAlignment; }
		set{ textAlignment = value; }
	}

	public bool IsAlignGeometry {
		get{ return isAlignGeometry; }
		set{ isAlignGeometry = value; }
	}

	public HorizontalWrapMode WidthOverMode {
		get{ return widthOverMode; }
		set{ widthOverMode = value; }
	}

	public VerticalWrapMode HeightOverMode {
		get{ return heightOverMode; }
		set{ heightOverMode = value; }
	}

	public Color FontColor {
		get{ return fontColor; }
		set{ fontColor = value; }
	}

	/// <summary>
	/// SetDrawRectSize runs last because it reads FontSize, TextMaxLength, LineCount and LineSpace.
	/// </summary>
	public void Set() {
		SetPosition( Position.x, Position.y );
		TextClass.fontSize = FontSize;
		TextClass.lineSpacing = LineSpace;
		SetAlignment( TextAlignment );
		SetAlignGeometry( IsAlignGeometry );
		SetWidthOverMode( WidthOverMode );
		SetHeightOverMode( HeightOverMode );
		// Best fit is turned off so the text keeps the font size stored here.
		TextClass.resizeTextForBestFit = false;	// 自動調整の機能をOFF
		SetDefaultColor( FontColor );
		TextClass.raycastTarget = false;
		SetDrawRectSize();
	}

	public void SetPosition( float _x, float _y ) {
		// The field is updated in place so Position reports the new coordinates.
		position.Set( _x, _y );
		TextClass.rectTransform.anchoredPosition = Position;
	}

	public void SetDrawRectSize() {
		// The width allows FontSize per character and the height allows FontSize + 2 per line,
		// scaled by line spacing; e.g. size 32, 10 characters, 3 lines and spacing 1.0 give 320 ×
		// 102.
		TextClass.rectTransform.sizeDelta = new Vector2( (float)(FontSize * TextMaxLength), (float)((FontSize + 2) * LineCount * LineSpace) );
	}

	public void SetFontSize( int _size ) {
		FontSize = _size;
		TextClass.fontSize = _size;
		SetDrawRectSize();
	}

	/// <summary>
	/// Only the rect width changes, because the Text component is given no length limit here.
	/// </summary>
	public void SetTextMaxLength( int _length ) {
		TextMaxLength = _length;
		SetDrawRectSize();
	}
	
	public void SetLineCount( int _count ) {
		LineCount = _count;
		SetDrawRectSize();
	}

	public void SetLineSpace( float _space ) {
		LineSpace = _space;
		TextClass.lineSpacing = _space;
		SetDrawRectSize();
	}

	public void SetAlignment( TextAnchor _value ) {
		TextAlignment = _value;
		TextClass.alignment = _value;
	}

	public void SetAlignGeometry( bool _is ) {
		IsAlignGeometry = _is;
		TextClass.alignByGeometry = _is;
	}

	public void SetWidthOverMode( HorizontalWrapMode _mode ) {
		WidthOverMode = _mode;
		TextClass.horizontalOverflow = _mode;
	}
	
	public void SetHeightOverMode( VerticalWrapMode _mode ) {
		HeightOverMode = _mode;
		TextClass.verticalOverflow = _mode;
	}

	public void SetDefaultColor( Color _color ) {
		FontColor = _color;
		TextClass.color = _color;
	}
}
