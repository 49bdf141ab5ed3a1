/*
 * Optional EULA support. When the settings asset enables it, Awake adds a component to this
 * GameObject and initialises it. The public methods then forward agreement checks, recording,
 * version lookup and display to that component. When disabled, no component is created and every
 * method returns a default without touching it: false, nothing, or an empty string.
 */
using UnityEngine;
using UserLibrary;
using AUDIO;

//EULAライブラリ
public class EulaLib : SingletonMonoBehaviour<EulaLib> {

    public const string OBJECT_NAME = "Eula";

    EulaLibSC _eulaSetting;

    public EulaLibSC EulaSetting{ get { return _eulaSetting; } set { _eulaSetting = value; } }
    bool IsEnable { get { return this.EulaSetting.isEnable; } }

    priritecEulaUnity Eula { get; set; }

    //Awake
    void Awake()
    {
        CheckInstance();
        // Loaded before Initialize, since IsCheckProc reads its isEnable flag.
        this.EulaSetting = SingletonMonoBehaviour<DontDestoryCreator>.Instance.GetScriptableObject<EulaLibSC>((int)eObjectScriptSetting.eOSS_GAME_EULA);
        Initialize();
    }

    bool IsCheckProc()
    {
        if (!IsEnable)
            return false;
        return true;
    }

    //初期化
    void Initialize()
    {
        if (!IsCheckProc())
            return;

        // Eula is only assigned here, which is why every public method checks IsCheckProc before
        // using it.
        Eula = gameObject.AddComponent<priritecEulaUnity>();
        Eula.eulaInit();
    }
    
    //同意が行われているか取得
    public bool IsAgree()
    {
        if (!IsCheckProc())
            return false;

        return Eula.eulaCheck();
    }

    //同意が行われたと記憶
    public void Agree()
    {
        if (!IsCheckProc())
            return;

        Eula.eulaCheckOK();
    }

    //バージョン番号の取得
    public string GetVersion()
    {
        if (!IsCheckProc())
            return string.Empty;

        return Eula.eulaVer();
    }

    //EULAの表示
    public void Show()
    {
        if (!IsCheckProc())
            return;

        Eula.eulaView();
    }
}
