//====================================================================================================
//
//ボタン用のコンポーネントです
//
//====================================================================================================

using UnityEngine;
using UnityEngine.UI;
using UserUI;

//----------------------------------------------------------------------------------------------------
// ボタン用コンポーネント
//----------------------------------------------------------------------------------------------------
[RequireComponent(typeof(RectTransform))]
public class ButtonController :  MonoBehaviour
{
	//----------------------------------------------------------------------
	// プロパティ
	//----------------------------------------------------------------------

	//----------ボタンの種類----------
	public eButtonType ActionType { get{ return actionType; } set{ actionType = value; } }
	//----------ボタンのグループ番号----------
	public int GroupNumber { get{ return groupNumber; } set{ groupNumber = value; } }
	//----------ボタンの選択番号----------
	public int SelectNumber { get{ return selectNumber; } set{ selectNumber = value; } }
	//----------ボタンの特殊アクション種類番号----------
	public eButtonUniquType UniqueType { get{ return uniqueType; } set{ uniqueType = value; } }
	//----------ボタンを押した際にSEを再生するかどうか----------
	public bool IsPlaySe { get{ return isPlaySe; } set{ isPlaySe = value; } }
	//----------決定キャンセルが効く場面ではSEを再生しないかどうか----------
	public bool IsEventCanselSE { get{ return isEventCanselSE; } }

	//----------ボタンのタイプ----------
	[SerializeField][Tooltip("ボタンの種類を選択してください")]
	private eButtonType actionType;
	//----------ボタンのグループ番号----------
	[SerializeField,Range(0,100)][Tooltip("ボタンの所属するグループ番号を設定してください。\n同じ階層に同じ種類のボタンが複数ある場合は、\nグループ単位で処理が判定されます。\n必要なければ初期値で問題ありません。")]
	private int groupNumber = 0;
	//----------ボタンの種類番号----------
	[SerializeField,Tooltip("ボタンの種類を設定してください。\nNone は初期値なので使用できません。")]
	private eButtonUniquType uniqueType;
	//----------ボタンを押した際にSEを再生するかどうか----------
	[SerializeField]
	private bool isEventCanselSE = false;	//ボタンを押した際、「決定キャンセルが効かない場面でないと再生しない」かどうか

	//----------選択肢の番号----------
	[SerializeField,Range(-1,9999),Tooltip("ボタンを選択肢として使用する場合、\n何番目の選択肢なのか設定してください。\n-1は初期値なので使用できません。")]
	private int selectNumber = -1;
	//----------ボタンを押した際にSEを再生するかどうか----------
	[SerializeField,Tooltip("ボタンを押した時にSEを鳴らすかどうかの判定です。")]
	private bool isPlaySe = true;

	//----------ボタン押下時の処理もとの処理----------
	private System.Action buttonEvent = null;
	/// <summary>
	/// Holds every handler added through SetButtonEvent and AddButtonEvent.
	/// </summary>
	public  System.Action ButtonEvent { get{ return buttonEvent; } }
	//----------ボタン押下時の処理を登録----------
	public void SetButtonEvent(System.Action _event)
	{
		// Replaces all handlers registered so far; passing null leaves the button with nothing to
		// run.
		buttonEvent = _event;
	}
	public void AddButtonEvent(System.Action _event)
	{
		// Appends to the delegate chain; adding the same method twice makes it run twice.
		buttonEvent += _event;
	}

	//----------ボタン情報のマネージャへのセット----------
	protected virtual void Start()
	{
		// Registers this button with the UIManager; subclasses overriding Start need to call this
		// base method.
		SingletonMonoBehaviour<UIManager>.Instance.SetButtonAction (this);
	}

	//----------ボタンを押した際のアクションによるSE再生処理----------
	public virtual void PlaySe()
	{
		//SEを再生しない場合はここで終了
		if (!IsPlaySe)
		{
			// Turning IsPlaySe off silences this button in every case.
			return;
		}

		//「決定キャンセルが効かない場面でないと再生しない」場合
		if (IsEventCanselSE)
		{
			// No sound while the GMessage instance reports itself active.
			if (SingletonMonoBehaviour<UserLibrary.GMessage>.Instance.IsActive)
			{ return; }
			
			// Queries the field scene only to ask whether a cancel is being processed.
			var canselProc = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
			// When the lookup gives no field scene, the sound still plays.
			if (canselProc != null)
			{
				if (canselProc.IsCheckCanselProc()) return;
			}
		}
		// Every button uses the same default sound from SeList.
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySe (
			SingletonMonoBehaviour<SeList>.Instance.ButtonDefault.GetName(),
			0.0f
		);
	}

	/// <summary>
	/// Subclasses add click behaviour here; it runs after the handlers and before the sound.
	/// </summary>
	protected virtual void DeriveClickButton()
	{
	}
	public void ClickButton()
	{
		// A button with no registered handler does nothing, with no hook and no sound.
		if ( ButtonEvent != null)
		{
			ButtonEvent();	//ボタンに登録されている処理の実行
			DeriveClickButton ();
			PlaySe();	//SE再生
		}
	}
}
