/*
 * Reads keyboard and pad keys through a fixed table and turns stick input into selection moves
 * among registered UI buttons and guide images. Buttons and images are kept per group through
 * EntryButton and EntryImage. SetGroup chooses the group to drive either at once or, when none of
 * its members are registered yet, through a queue that LateUpdate retries each frame until a frame
 * limit. The selection lives in one GroupState that MoveGroup, the save slots and InitGroup edit
 * or replace, and UpdateEnter then moves the highlight from the old button and image to the new
 * ones. Scenes read the chosen button's type, choice number or yes/no kind.
 */
using System.Collections.Generic;
using UnityEngine;
using UserUI;

/* ハードキー（パッド・キーボード）管理クラス
 * キーと軸を Input から読み、eHardKeyKind で答える。
 * ButtonAnimation と HKImageEntry が eHardKeyButtonKind ごとに登録したボタンと案内画像を
 * グループとして持つ。SetGroup で操作するグループを決め、MoveGroup で選択を動かし、
 * 選択中のボタンの種類・選択肢番号を A キーの処理に渡す。
 * 選択の番号はボタン・画像の HardKeyGroupIndex。
 * ボタンのグループと画像のグループは別々に持つ（画像は画面の項目、ボタンは項目の中の選択肢）。
 */
public class HardKeyManager : SingletonMonoBehaviour<HardKeyManager>
{
	private const string AXIS_HORIZONTAL = "Horizontal";
	private const string AXIS_VERTICAL = "Vertical";
	/// <summary>
	/// GetInputAxis multiplies the raw axis by the key's sign, so -0.8 on an axis with sign -1
	/// gives 0.8, which counts as pressed.
	/// </summary>
	private const float AXIS_ON = 0.5f;					// 軸を倒したとみなす量

	private const int GROUP_BUTTON = 0;					// MoveGroup の _axis：ボタン
	private const int GROUP_IMAGE = 1;					// MoveGroup の _axis：画像
	private const int GROUP_NONE = -1;					// グループなし

	/// <summary>
	/// A waiting SetGroup made on frame 100 is dropped in LateUpdate from frame 103 if nothing has
	/// been registered for it by then.
	/// </summary>
	private const int GROUP_SET_LIMIT_FRAME = 3;		// SetGroup がメンバーの登録を待つフレーム数
	private const int MISS_NEXT_LIMIT_FRAME = 60;		// SetMissNextLimit 後に待つフレーム数

	// キーの割り当て（キーボード、パッドのボタン）
	private static readonly Dictionary<eHardKeyKind, KeyCode[]> KeyTable = new Dictionary<eHardKeyKind, KeyCode[]>
	{
		{ eHardKeyKind.A,		new KeyCode[]{ KeyCode.Return,	KeyCode.JoystickButton0 } },
		{ eHardKeyKind.B,		new KeyCode[]{ KeyCode.Escape,	KeyCode.JoystickButton1 } },	// Escape は端末の戻るキー
		{ eHardKeyKind.X,		new KeyCode[]{ KeyCode.X,		KeyCode.JoystickButton2 } },
		{ eHardKeyKind.Y,		new KeyCode[]{ KeyCode.Y,		KeyCode.JoystickButton3 } },
		{ eHardKeyKind.L,		new KeyCode[]{ KeyCode.L,		KeyCode.JoystickButton4 } },
		{ eHardKeyKind.R,		new KeyCode[]{ KeyCode.R,		KeyCode.JoystickButton5 } },
		{ eHardKeyKind.L2,		new KeyCode[]{ KeyCode.JoystickButton6 } },
		{ eHardKeyKind.R2,		new KeyCode[]{ KeyCode.JoystickButton7 } },
		{ eHardKeyKind.Start,	new KeyCode[]{ KeyCode.Space,	KeyCode.JoystickButton9 } },
		{ eHardKeyKind.Up,		new KeyCode[]{ KeyCode.UpArrow } },		// 十字キー
		{ eHardKeyKind.Down,	new KeyCode[]{ KeyCode.DownArrow } },
		{ eHardKeyKind.Right,	new KeyCode[]{ KeyCode.RightArrow } },
		{ eHardKeyKind.Left,	new KeyCode[]{ KeyCode.LeftArrow } },
	};

	// リストのグループ：シーンは選択番号の変化だけを見るので、上下の入力で選択をここで動かす
	private static readonly eHardKeyButtonKind[] ListGroups =
	{
		eHardKeyButtonKind.Common_Item_List,
		eHardKeyButtonKind.Common_Skill_List,
		eHardKeyButtonKind.Shop_List,
		eHardKeyButtonKind.Menu_Weapn_List,
	};

	[SerializeField] private bool isProc = true;
	[Tooltip("キー入力を止める秒数（SetInputKeyDelay）")]
	[SerializeField] private float inputKeyDelay = 0.1f;
	[Tooltip("軸入力を止める秒数（選択の移動、SetInputAxisDelay）")]
	[SerializeField] private float inputAxisDelay = 0.2f;
	[Tooltip("軸を倒しきった時の１フレームのスクロール量")]
	[SerializeField] private float scrollSpeedRate = 20.0f;
	[Tooltip("軸を倒しきった時の１フレームのスライダー変化量")]
	[SerializeField] private float sliderSpeedRate = 0.02f;

	/// <summary>
	/// ハードキー操作を行うか。パッドがない時と、設定で切った時は false
	/// </summary>
	public bool IsProc { get { return this.isProc; } set { this.isProc = value; } }
	public float ScrollSpeedRate { get { return this.scrollSpeedRate; } }
	public float SliderSpeedRate { get { return this.sliderSpeedRate; } }

	// 操作中のグループの状態（保存・復元もこの単位）
	private class GroupState
	{
		public int ButtonGroup = GROUP_NONE;
		public int ButtonIndex = 0;
		public int ImageGroup = GROUP_NONE;
		public int ImageIndex = 0;
		public bool IsImageSelect = false;		// 画像の項目に入っているか

		/// <summary>
		/// All fields are values, so the copy is fully independent; later edits to Now leave saved
		/// slots unchanged.
		/// </summary>
		public GroupState Copy() { return (GroupState)this.MemberwiseClone(); }
	}

	// メンバーの登録を待っているグループ設定
	private class GroupSet
	{
		public eHardKeyButtonKind Group;
		public int Select;
		public bool IsFast;
		public bool IsActiveOnly;
		public bool IsWait;
		public int LimitFrame;
	}

	/// <summary>
	/// Keys are eHardKeyButtonKind values cast to int.
	/// </summary>
	private Dictionary<int, List<ButtonAnimation>> ButtonList = new Dictionary<int, List<ButtonAnimation>>();
	private Dictionary<int, List<HKImageEntry>> ImageList = new Dictionary<int, List<HKImageEntry>>();
	private GroupState Now = new GroupState();
	private Dictionary<int, GroupState> SaveList = new Dictionary<int, GroupState>();
	private List<GroupSet> SetList = new List<GroupSet>();
	/// <summary>
	/// Only the latest SetGroup; if that call was applied at once it is no longer queued, and
	/// SetMissNextLimit then changes nothing.
	/// </summary>
	private GroupSet LastSet;

	private ButtonAnimation EnterButton;		// 選択表示中のボタン
	private HKImageEntry EnterImage;			// 表示中の案内画像
	/// <summary>
	/// Set by registration and consumed in LateUpdate.
	/// </summary>
	private bool IsEnterUpdate;					// 登録が変わったので選択表示を直す

	/// <summary>
	/// Both delays are compared with Time.realtimeSinceStartup, so they still run out while
	/// Time.timeScale is 0.
	/// </summary>
	private float KeyDelayTime;
	private float AxisDelayTime;
	private Vector2 AxisVector;


	//--------------------------------------------------
	// 入力
	//--------------------------------------------------

	/* キー入力
	 * _isDelayIgnore : SetInputKeyDelay の待ち中でも読む
	 */
	public bool GetInputKey( eHardKeyKind _key, eHardKeyInput _input, bool _isDelayIgnore = false )
	{
		// Inside the delay every key reads as not pressed unless the caller opts out.
		if( !_isDelayIgnore && this.KeyDelayTime > Time.realtimeSinceStartup ){
			return false;
		}
		if( _key != eHardKeyKind.AnyKey ){
			return this.IsKeyInput( _key, _input );
		}
		// AnyKey is true if any key in the table matches the requested input.
		foreach( eHardKeyKind m_key in KeyTable.Keys ){
			if( this.IsKeyInput( m_key, _input ) ){
				return true;
			}
		}
		return false;
	}

	private bool IsKeyInput( eHardKeyKind _key, eHardKeyInput _input )
	{
		KeyCode[] m_codes;
		if( !KeyTable.TryGetValue( _key, out m_codes ) ){
			return false;
		}
		foreach( KeyCode m_code in m_codes ){
			switch( _input ){
			case eHardKeyInput.Down:
				if( Input.GetKeyDown( m_code ) ){
					return true;
				}
				break;
			}
		}
		return false;
	}

	/* 軸入力：その方向に倒しているか（MoveGroup か SetInputAxisDelay の後は、待ち時間が過ぎるまで false）
	 */
	public bool GetInputAxis( eHardKeyKind _key )
	{
		if( !_key.IsAxis() ){
			return false;
		}
		// The delay is cleared by Update as soon as both axes return to 0, so releasing the stick
		// and pushing again moves at once.
		if( this.AxisDelayTime > Time.realtimeSinceStartup ){
			return false;
		}
		// 入力名の X 軸（Key_X, L_Axis_X）は Horizontal、Y 軸は Vertical で読む
		string m_axis = _key.GetName().EndsWith( "X" ) ? AXIS_HORIZONTAL : AXIS_VERTICAL;
		return ( Input.GetAxisRaw( m_axis ) * _key.GetAxisSign() >= AXIS_ON );
	}

	public void SetInputKeyDelay()
	{
		this.KeyDelayTime = Time.realtimeSinceStartup + this.inputKeyDelay;
	}

	public void SetInputAxisDelay()
	{
		this.AxisDelayTime = Time.realtimeSinceStartup + this.inputAxisDelay;
	}

	/* 今の軸の値を GetAxisVector 用に取る
	 */
	public void CreateAxisVector()
	{
		// A snapshot: GetAxisVector returns this value until the next call.
		this.AxisVector = new Vector2( Input.GetAxisRaw( AXIS_HORIZONTAL ), Input.GetAxisRaw( AXIS_VERTICAL ) );
	}

	public Vector2 GetAxisVector()
	{
		return this.AxisVector;
	}

	/* パッドがつながっているか
	 */
	public bool IsCheckHardKeyDevice()
	{
		foreach( string name in Input.GetJoystickNames() ){
			// An empty name counts as no pad.
			if( !string.IsNullOrEmpty( name ) ){ return true; }
		}
		return false;
	}

	/* ハードキー操作を受け付けるか
	 */
	public bool IsCheckEnable()
	{
		return this.IsProc;
	}


	//--------------------------------------------------
	// グループ登録
	//--------------------------------------------------

	public void EntryButton( ButtonAnimation _button )
	{
		this.GetButtonList( (int)_button.HardKeyGroup ).Add( _button );
		// The highlight is refreshed in LateUpdate, not here.
		this.IsEnterUpdate = true;
	}

	/* グループごと取り除く（同じグループのボタンはまとめて消える）
	 */
	public void RemoveButtonGroup( int _group )
	{
		// Drops the whole list for that group; the highlighted button, if it belongs there, is
		// forgotten without an exit call.
		this.ButtonList.Remove( _group );
		if( this.EnterButton != null && (int)this.EnterButton.HardKeyGroup == _group ){
			this.EnterButton = null;
		}
	}

	public void EntryImage( HKImageEntry _image )
	{
		this.GetImageList( (int)_image.HardKeyGroup ).Add( _image );
		this.IsEnterUpdate = true;
	}

	public void RemoveImageGroup( int _group )
	{
		this.ImageList.Remove( _group );
		if( this.EnterImage != null && (int)this.EnterImage.HardKeyGroup == _group ){
			this.EnterImage = null;
		}
	}


	//--------------------------------------------------
	// グループ操作
	//--------------------------------------------------

	/* 操作するグループを決める
	 * 登録された画像があれば画像のグループ、ボタンがあればボタンのグループになる。
	 * まだ何も登録されていなければ、登録されるまで（最大 GROUP_SET_LIMIT_FRAME フレーム）待ってから行う。
	 * _select : 選択する番号
	 * _isFast : 選択したボタンをすぐに拡大する
	 * _isActiveOnly : 押せないボタン（非表示・無効）は選ばない
	 * _isWait : 設定が済むまで IsGroupSetWaiting を true にする
	 */
	public void SetGroup( eHardKeyButtonKind _group, int _select = 0, bool _isFast = false, bool _isActiveOnly = false, bool _isWait = false )
	{
		if( !this.IsProc ){
			return;
		}
		GroupSet m_set = new GroupSet();
		m_set.Group = _group;
		m_set.Select = _select;
		m_set.IsFast = _isFast;
		m_set.IsActiveOnly = _isActiveOnly;
		m_set.IsWait = _isWait;
		m_set.LimitFrame = Time.frameCount + GROUP_SET_LIMIT_FRAME;
		this.LastSet = m_set;

		// A newer SetGroup for the same group replaces any request still waiting for it.
		this.SetList.RemoveAll( s => s.Group == _group );
		// Applied at once if members exist; otherwise it waits in SetList for LateUpdate.
		if( !this.ApplyGroupSet( m_set ) ){
			this.SetList.Add( m_set );
		}
	}

	/* 直前の SetGroup がメンバーを待っているなら、待つ上限を延ばす
	 * （リストの項目のように、後のフレームで作られるボタンのグループ用）
	 */
	public void SetMissNextLimit()
	{
		if( this.LastSet != null ){
			this.LastSet.LimitFrame = Time.frameCount + MISS_NEXT_LIMIT_FRAME;
		}
	}

	/* グループ設定の待ち中か
	 */
	public bool IsGroupSetWaiting()
	{
		return this.SetList.Exists( s => s.IsWait );
	}

	/* 選択を動かす
	 * _add : 番号の増減（２列の並びなら ±2 で上下）
	 * _axis : 0 ボタン、1 画像
	 * _isLoop : 端を越えたら反対の端へ
	 * _isActiveOnly : 押せないボタン（非表示・無効）・非表示の画像は飛ばす
	 * _skip : 選ばない番号（-1 はなし）
	 */
	public void MoveGroup( int _add, int _axis = GROUP_BUTTON, bool _isLoop = false, bool _isActiveOnly = false, int _skip = -1 )
	{
		if( !this.IsProc ){
			return;
		}
		// While the stick stays held, a new move is allowed only after inputAxisDelay; releasing
		// the stick clears the wait in Update.
		this.SetInputAxisDelay();

		if( _axis == GROUP_IMAGE ){
			List<int> m_list = this.GetImageIndexList( this.Now.ImageGroup, _isActiveOnly, _skip );
			int m_index = this.GetMoveIndex( m_list, this.Now.ImageIndex, _add, _isLoop );
			// At an end without looping the index stays the same, so neither the highlight nor the
			// cursor sound changes.
			if( m_index == this.Now.ImageIndex ){
				return;
			}
			this.Now.ImageIndex = m_index;
		}else{
			List<int> m_list = this.GetButtonIndexList( this.Now.ButtonGroup, _isActiveOnly, _skip );
			int m_index = this.GetMoveIndex( m_list, this.Now.ButtonIndex, _add, _isLoop );
			if( m_index == this.Now.ButtonIndex ){
				return;
			}
			this.Now.ButtonIndex = m_index;
		}
		this.UpdateEnter( false );
		this.PlayCursorSe();
	}

	/* グループをすべて外す（保存もなくす）
	 */
	public void InitGroup()
	{
		this.SetList.Clear();
		this.SaveList.Clear();
		// Replacing the state and calling UpdateEnter exits the old highlight, since no button or
		// image is found for GROUP_NONE.
		this.Now = new GroupState();
		this.UpdateEnter( false );
	}

	/* ボタンのグループだけ外す
	 */
	public void InitGroupButton()
	{
		this.Now.ButtonGroup = GROUP_NONE;
		this.Now.ButtonIndex = 0;
		this.UpdateEnter( false );
	}

	/* 今のグループの状態（ボタン・画像とも）を _slot に保存する
	 */
	public void SetGroupSave( int _slot = 0 )
	{
		this.SaveList[ _slot ] = this.Now.Copy();
	}

	public void ResotreGroupSave( int _slot = 0 )
	{
		GroupState m_save;
		if( !this.SaveList.TryGetValue( _slot, out m_save ) ){
			return;
		}
		// Copied again, so the same slot can be restored more than once.
		this.Now = m_save.Copy();
		this.UpdateEnter( false );
	}

	/* 今そのグループを操作しているか（登録待ちも含む）
	 */
	public bool IsCheckNowKey( eHardKeyButtonKind _group )
	{
		int m_group = (int)_group;
		// A group that is still waiting for its members already counts as the current one.
		return ( this.Now.ButtonGroup == m_group || this.Now.ImageGroup == m_group || this.SetList.Exists( s => s.Group == _group ) );
	}

	/* 選択中のボタンの種類（押せるボタンがなければ None）
	 */
	public eButtonUniquType GetGroupButtonType()
	{
		ButtonAnimation m_button = this.GetPressButton();
		return ( m_button != null ) ? m_button.UniqueType : eButtonUniquType.None;
	}

	/* 選択中のボタンの選択肢番号（押せるボタンがなければ -1）
	 */
	public int GetGroupButtonSelNumber()
	{
		ButtonAnimation m_button = this.GetPressButton();
		return ( m_button != null ) ? m_button.SelectNumber : -1;
	}

	/* 選択中のボタンがはい・いいえのボタン（ActionType が Yes / No）か。UIManager.IsButtonEventYesNo と同じ見分け方
	 */
	public bool GetGroupButtonYesNo( ref bool _isYes )
	{
		ButtonAnimation m_button = this.GetPressButton();
		if( m_button == null || ( m_button.ActionType != eButtonType.Yes && m_button.ActionType != eButtonType.No ) ){
			return false;
		}
		_isYes = ( m_button.ActionType == eButtonType.Yes );
		return true;
	}

	/* 選択中の画像の番号（画像のグループがなければ -1）
	 */
	public int GetGroupImageNumber()
	{
		// The index is kept when no image group is set, so the group is checked first.
		return ( this.Now.ImageGroup == GROUP_NONE ) ? -1 : this.Now.ImageIndex;
	}

	public bool GetGroupImageSelect()
	{
		return this.Now.IsImageSelect;
	}

	public void SetGroupImageSelect( bool _isSelect )
	{
		this.Now.IsImageSelect = _isSelect;
	}

	public RectTransform GetGroupImageRect()
	{
		HKImageEntry m_image = this.FindImage( this.Now.ImageGroup, this.Now.ImageIndex );
		return ( m_image != null ) ? (RectTransform)m_image.transform : null;
	}


	//--------------------------------------------------
	// 内部処理
	//--------------------------------------------------

	private void Update()
	{
		// 軸を戻したら待ちを解き、次に倒した時すぐ動くようにする
		if( Input.GetAxisRaw( AXIS_HORIZONTAL ) == 0f && Input.GetAxisRaw( AXIS_VERTICAL ) == 0f ){
			this.AxisDelayTime = 0f;
		}
		// Only the list groups move the selection from the stick by themselves; other groups are
		// moved by their scenes through MoveGroup.
		if( !this.IsProc || System.Array.IndexOf( ListGroups, (eHardKeyButtonKind)this.Now.ButtonGroup ) < 0 ){
			return;
		}
		if( this.GetInputAxis( eHardKeyKind.L_AxisU ) ){
			// Up lowers the index and down raises it.
			this.MoveGroup( -1 );
		}else if( this.GetInputAxis( eHardKeyKind.L_AxisD ) ){
			this.MoveGroup( 1 );
		}
	}

	private void LateUpdate()
	{
		// 待っているグループ設定は、メンバーが登録されたものから行う。上限を過ぎたものは取りやめる
		for( int i = 0; i < this.SetList.Count; ){
			// A set that was applied or has run out is removed, and i is not advanced, because the
			// next item has moved into this slot.
			if( this.ApplyGroupSet( this.SetList[i] ) || this.SetList[i].LimitFrame <= Time.frameCount ){
				this.SetList.RemoveAt( i );
			}else{
				i++;
			}
		}
		// 登録されたボタン・画像の選択表示はここで行う（HKImageEntry は Start の最後で画像を隠すため）
		if( this.IsEnterUpdate ){
			this.IsEnterUpdate = false;
			this.UpdateEnter( false );
		}
	}

	private bool ApplyGroupSet( GroupSet _set )
	{
		int m_group = (int)_set.Group;
		// Images win over buttons; a group with both only sets the image selection, and entering a
		// group always leaves the image item unselected.
		if( this.GetImageList( m_group ).Count > 0 ){
			List<int> m_list = this.GetImageIndexList( m_group, _set.IsActiveOnly, -1 );
			this.Now.ImageGroup = m_group;
			this.Now.ImageIndex = this.GetUseIndex( m_list, _set.Select );
			this.Now.IsImageSelect = false;
		}else if( this.GetButtonList( m_group ).Count > 0 ){
			List<int> m_list = this.GetButtonIndexList( m_group, _set.IsActiveOnly, -1 );
			this.Now.ButtonGroup = m_group;
			this.Now.ButtonIndex = this.GetUseIndex( m_list, _set.Select );
		}else{
			return false;
		}
		this.UpdateEnter( _set.IsFast );
		return true;
	}

	/* 選択中のボタンを拡大し、選択中の案内画像を表示する
	 */
	private void UpdateEnter( bool _isFast )
	{
		// With IsProc false nothing is looked up, so the current highlight is exited and none is
		// entered.
		ButtonAnimation m_button = this.IsProc ? this.FindButton( this.Now.ButtonGroup, this.Now.ButtonIndex ) : null;
		// Exit is skipped for a button that is already hidden.
		if( this.EnterButton != null && this.EnterButton != m_button && this.EnterButton.gameObject.activeInHierarchy ){
			this.EnterButton.OnButtonExit( _isFast );
		}
		this.EnterButton = m_button;
		if( m_button != null && m_button.gameObject.activeInHierarchy ){
			m_button.OnButtonEnter( _isFast );
		}

		HKImageEntry m_image = this.IsProc ? this.FindImage( this.Now.ImageGroup, this.Now.ImageIndex ) : null;
		if( this.EnterImage != null && this.EnterImage != m_image ){
			this.EnterImage.OnImageExit();
		}
		this.EnterImage = m_image;
		if( m_image != null ){
			m_image.OnImageEnter();
		}
	}

	private void PlayCursorSe()
	{
		AudioManager m_audio = SingletonMonoBehaviour<AudioManager>.Instance;
		SeList m_seList = SingletonMonoBehaviour<SeList>.Instance;
		if( m_audio != null && m_seList != null ){
			m_audio.PlaySe( m_seList.CursorSe.GetName() );
		}
	}

	/* 選択中のボタン（タップで押せる状態のものだけ）
	 */
	private ButtonAnimation GetPressButton()
	{
		ButtonAnimation m_button = this.FindButton( this.Now.ButtonGroup, this.Now.ButtonIndex );
		return this.IsPress( m_button ) ? m_button : null;
	}

	private bool IsPress( ButtonAnimation _button )
	{
		// A button counts as pressable only when it is active in the hierarchy, has a Button and
		// that Button is interactable.
		return ( _button != null
			&& _button.gameObject.activeInHierarchy
			&& _button.SelfButton != null
			&& _button.SelfButton.IsInteractable() );
	}

	private ButtonAnimation FindButton( int _group, int _index )
	{
		foreach( ButtonAnimation m_button in this.GetButtonList( _group ) ){
			if( m_button != null && m_button.HardKeyGroupIndex == _index ){
				return m_button;
			}
		}
		return null;
	}

	private HKImageEntry FindImage( int _group, int _index )
	{
		foreach( HKImageEntry m_image in this.GetImageList( _group ) ){
			if( m_image != null && m_image.HardKeyGroupIndex == _index ){
				return m_image;
			}
		}
		return null;
	}

	private List<ButtonAnimation> GetButtonList( int _group )
	{
		List<ButtonAnimation> m_list;
		if( !this.ButtonList.TryGetValue( _group, out m_list ) ){
			m_list = new List<ButtonAnimation>();
			// Lists for GROUP_NONE are handed out empty and never stored, so no group entry is
			// created for -1.
			if( _group != GROUP_NONE ){
				this.ButtonList.Add( _group, m_list );
			}
		}
		return m_list;
	}

	private List<HKImageEntry> GetImageList( int _group )
	{
		List<HKImageEntry> m_list;
		if( !this.ImageList.TryGetValue( _group, out m_list ) ){
			m_list = new List<HKImageEntry>();
			if( _group != GROUP_NONE ){
				this.ImageList.Add( _group, m_list );
			}
		}
		return m_list;
	}

	/* 選べるボタンの番号（小さい順）
	 */
	private List<int> GetButtonIndexList( int _group, bool _isActiveOnly, int _skip )
	{
		List<int> m_list = new List<int>();
		foreach( ButtonAnimation m_button in this.GetButtonList( _group ) ){
			// A repeated HardKeyGroupIndex appears once; FindButton then returns the first
			// registered button with that index.
			if( m_button == null || m_button.HardKeyGroupIndex == _skip || m_list.Contains( m_button.HardKeyGroupIndex ) ){
				continue;
			}
			if( _isActiveOnly && !this.IsPress( m_button ) ){
				continue;
			}
			m_list.Add( m_button.HardKeyGroupIndex );
		}
		m_list.Sort();
		return m_list;
	}

	/* 選べる画像の番号（小さい順）
	 */
	private List<int> GetImageIndexList( int _group, bool _isActiveOnly, int _skip )
	{
		List<int> m_list = new List<int>();
		foreach( HKImageEntry m_image in this.GetImageList( _group ) ){
			if( m_image == null || m_image.HardKeyGroupIndex == _skip || m_list.Contains( m_image.HardKeyGroupIndex ) ){
				continue;
			}
			if( _isActiveOnly && !m_image.gameObject.activeInHierarchy ){
				continue;
			}
			m_list.Add( m_image.HardKeyGroupIndex );
		}
		m_list.Sort();
		return m_list;
	}

	/* _select が選べなければ、その先（端からは最初）の選べる番号にする
	 */
	private int GetUseIndex( List<int> _list, int _select )
	{
		// An empty list keeps _select as it is, so an unusable index can stay selected.
		if( _list.Count == 0 || _list.Contains( _select ) ){
			return _select;
		}
		// With indexes 0,2,5, a select of 3 becomes 5 and a select of 6 wraps to 0.
		return this.GetMoveIndex( _list, _select, 1, true );
	}

	/* _now から _add ずつ進めて、最初にある番号を返す（なければ _now のまま）
	 * 例：番号 0,1,3 で 1 から +1 → 3、3 から +1 → ループなら 0、ループなしなら 3
	 */
	private int GetMoveIndex( List<int> _list, int _now, int _add, bool _isLoop )
	{
		if( _list.Count == 0 || _add == 0 ){
			return _now;
		}
		// The list must be sorted; both index builders sort theirs before returning.
		int m_min = _list[0];
		int m_max = _list[ _list.Count - 1 ];
		int m_next = _now;
		bool m_isLooped = false;
		while( true ){
			m_next += _add;
			// Steps of 2 can jump past the end: with indexes 0..5 and _add 2, moving from 4 gives
			// 6, which wraps to 0 when looping.
			if( ( _add > 0 && m_next > m_max ) || ( _add < 0 && m_next < m_min ) ){
				if( !_isLoop || m_isLooped ){
					return _now;
				}
				// After a wrap the loop always stops, since both m_min and m_max are in the list.
				m_next = ( _add > 0 ) ? m_min : m_max;
				m_isLooped = true;
			}
			if( _list.Contains( m_next ) ){
				return m_next;
			}
		}
	}
}
