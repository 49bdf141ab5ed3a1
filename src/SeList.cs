/*
 * Scene singleton holding the AUDIO.eSeName to use for various game events, each chosen in the
 * inspector and defaulting to none. Each property passes straight through to its serialized field,
 * so other code can read or replace a sound at run time through SeList.Instance.
 */
using UnityEngine;


public class SeList : SingletonMonoBehaviour<SeList>
{
	[UnityEngine.TooltipAttribute("会話の最初に鳴るSEです。")]
	[UnityEngine.SerializeField] private AUDIO.eSeName talkStart = AUDIO.eSeName.none;

	[UnityEngine.TooltipAttribute("会話中に鳴るSEです。")]
	[UnityEngine.SerializeField] private AUDIO.eSeName talkNow = AUDIO.eSeName.none;

	/// <summary>
	/// Serialized although private, so it is set in the inspector and reached only through
	/// PlayerMapCollision.
	/// </summary>
	[UnityEngine.SerializeField]
	[UnityEngine.TooltipAttribute("MainPlayerとMapの衝突SEです。")]
	private AUDIO.eSeName playerMapCollision = AUDIO.eSeName.none;

	[UnityEngine.TooltipAttribute("ボタンを押した時のデフォルトのSEです。")]
	[UnityEngine.SerializeField] private AUDIO.eSeName buttonDefault = AUDIO.eSeName.none;
	/// <summary>
	/// These also default to AUDIO.eSeName.none, which callers receive until a value is assigned in
	/// the inspector or through a setter.
	/// </summary>
	[UnityEngine.SerializeField] private AUDIO.eSeName encountSe     = AUDIO.eSeName.none;
	[UnityEngine.SerializeField] private AUDIO.eSeName damageSe      = AUDIO.eSeName.none;
	[UnityEngine.SerializeField] private AUDIO.eSeName windowScaleLimit= AUDIO.eSeName.none;
	[UnityEngine.SerializeField] private AUDIO.eSeName canselSe      = AUDIO.eSeName.none;
	[UnityEngine.SerializeField] private AUDIO.eSeName cameraSe      = AUDIO.eSeName.none;
	[UnityEngine.SerializeField] private AUDIO.eSeName escapeSe      = AUDIO.eSeName.none;
	[UnityEngine.SerializeField] private AUDIO.eSeName shopSe        = AUDIO.eSeName.none;
	[UnityEngine.SerializeField] private AUDIO.eSeName levelUpSe     = AUDIO.eSeName.none;
	[UnityEngine.SerializeField] private AUDIO.eSeName recovarySe    = AUDIO.eSeName.none;
	[UnityEngine.SerializeField] private AUDIO.eSeName getSe         = AUDIO.eSeName.none;
	[UnityEngine.SerializeField] private AUDIO.eSeName cursorSe      = AUDIO.eSeName.none;

	/// <summary>
	/// Setters change this component's field directly, and every later read through SeList.Instance
	/// sees the new sound.
	/// </summary>
	public AUDIO.eSeName TalkStart          { get {return this.talkStart;} set {this.talkStart = value;} }
	public AUDIO.eSeName TalkNow            { get {return this.talkNow;} set {this.talkNow = value;} }
	public AUDIO.eSeName PlayerMapCollision { get {return this.playerMapCollision;} set {this.playerMapCollision = value;} }
	public AUDIO.eSeName ButtonDefault      { get {return this.buttonDefault;} set {this.buttonDefault = value;}  }
	public AUDIO.eSeName EncountSe          { get {return this.encountSe;} set {this.encountSe = value;}  }
	public AUDIO.eSeName DamageSe           { get {return this.damageSe;} set {this.damageSe = value;}  }
	public AUDIO.eSeName WindowScaleLimit   { get {return this.windowScaleLimit;} set {this.windowScaleLimit = value;}  }
	public AUDIO.eSeName CanselSe           { get {return this.canselSe;} set {this.canselSe = value;}  }
	public AUDIO.eSeName CameraSe           { get {return this.cameraSe;} set {this.cameraSe = value;}  }
	public AUDIO.eSeName EscapeSe           { get {return this.escapeSe;} set {this.escapeSe = value;}  }
	public AUDIO.eSeName ShopSe             { get {return this.shopSe;} set {this.shopSe = value;}  }
	public AUDIO.eSeName LevelUpSe          { get {return this.levelUpSe;} set {this.levelUpSe = value;}  }
	public AUDIO.eSeName RecovarySe         { get {return this.recovarySe;} set {this.recovarySe = value;}  }
	public AUDIO.eSeName GetSe              { get {return this.getSe;} set {this.getSe = value;}  }
	public AUDIO.eSeName CursorSe           { get {return this.cursorSe;} set {this.cursorSe = value;}  }


	/// <summary>
	/// CheckInstance keeps the first SeList registered as the instance and destroys any later
	/// SeList component, so only one set of sounds is in use.
	/// </summary>
	void Awake()
	{
		this.CheckInstance();
	}
}
