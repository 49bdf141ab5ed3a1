//billing
using UnityEngine;
using UserLibrary;

/// <summary>
/// Singleton component that forwards purchase, restore, point and return-coin requests to a Java
/// object, and pumps a GShop state machine each frame while a shop run is active.
/// </summary>
public class Billing : SingletonMonoBehaviour<Billing>
{
    /// <summary>
    /// Settings asset loaded in Awake; IsEnable reads its isEnable flag, so it has to be assigned
    /// before Create runs.
    /// </summary>
    private BillingSC _billingSetting;

    //Android
    private const string CLASS_PATH = "jp.priritec.BillingUtility";                    //!< JavaのFQDN+クラス名
    /// <summary>
    /// Java method names, looked up by name on the Java object at each call, so each string has to
    /// match the Java side exactly.
    /// </summary>
    private const string CREATE_METHOD = "create";
    private const string RELEASE_METHOD = "release";
    private const string BOUGHT_METHOD = "IsBougthItem";
    private const string REQ_BILL_METHOD = "BillingRequest";
    private const string REQ_REST_METHOD = "RestoreRequest";

    private const string SET_POINT = "setPoint";
    private const string ADD_POINT = "addPoint";
    private const string GET_POINT = "getPoint";
    private const string USE_POINT = "usePoint";

    private const string SET_RET_COINT = "SetRetCoin";
    private const string GET_RET_COINT = "GetRetCoin";

    private const string GET_GPLAY_ID_METHOD = "GetGPlayUUID";
    //-------------------------

    public BillingSC BillingSetting { get { return _billingSetting; } set { _billingSetting = value; } }
    bool IsEnable { get { return this.BillingSetting.isEnable; } }

    /// <summary>
    /// Passed whole to the purchase request; IsBougthItem indexes it, and ADS_DELETE_ITEM selects
    /// slot 0, its only entry.
    /// </summary>
    private string[] ItemCode = new string[1] { "kemcoit01330000" };
    private const int ADS_DELETE_ITEM = 0;

    public const string OBJECT_NAME = "priritecBilling";
    const string LOG_TAG = "BILLING_LOG : ";

    /// <summary>
    /// Set once Create gets past its enable check; CanProcBilling returns it, so every bridge call
    /// below is skipped until then.
    /// </summary>
    bool IsCreate { get; set; }//生成フラグ

    /// <summary>
    /// Sent as the first argument of the Java create call; SetPoint and AddPoint pass their values
    /// through without checking them against it.
    /// </summary>
    const int MAX_POINT = 10000;//point上限

    private void Awake() {
        CheckInstance();
        // The settings load has to come before Init and Create, because Create's CanUseBilling
        // reads the setting's isEnable.
        this.BillingSetting = SingletonMonoBehaviour<DontDestoryCreator>.Instance.GetScriptableObject<BillingSC>((int)eObjectScriptSetting.eOSS_GAME_BILLING);

        this.Init();
        this.Create();
    }

    private void Init()
    {
        this.IsCreate = false;
    }

    private void Update()
    {
        // ProcMain is pumped once per frame only between ShopStartUp raising IsShopProc and
        // GShop.ProcEnd dropping it, and never before Create has succeeded.
        if (!CanProcBilling())
            return;

        if (IsShopProc)
            ShopProc();
    }

    //課金機能使えるかどうか取得
    public bool CanUseBilling()
    {
        if (!IsEnable)
            return false;
        return true;
    }

    //課金機能取得可能状態かどうか取得
    public bool  CanProcBilling()
    {
        return IsCreate;
    }

    //billing 生成
    public void Create()
	{
        // With billing disabled the method returns before IsCreate is set, which leaves every
        // later bridge method on its fallback: false, -1 or an empty string.
        if (!CanUseBilling())
            return;

        if (IsCreate)
        {
            return;
        }

        // Marked before the Java call, so a second Create returns at the check above.
        this.IsCreate = true;

        Debug.Log(LOG_TAG + "create");


        // The first use of JavaClass constructs the Java object from CLASS_PATH.
        JavaClass.Call(CREATE_METHOD, new object[] { MAX_POINT, 1, 2 });

        ShopCreate();
	}

    public void RequestBilling()
    {
        if (!CanProcBilling())
            return;

        Debug.Log(LOG_TAG + "BillingRequest");

        JavaClass.Call(REQ_BILL_METHOD, new object[] { ItemCode });
    }

    public void RequestRestore()
    {
        if (!CanProcBilling())
            return;

        Debug.Log(LOG_TAG + "RestoreRequest");

        JavaClass.Call(REQ_REST_METHOD);
    }

    public bool IsBougthItem( int _index)
    {
        if (!CanProcBilling())
            return false;
		
		Debug.Log(LOG_TAG + "IsBougthItem");

        // _index has to be 0, the only slot of ItemCode; any other value throws
        // IndexOutOfRangeException before the bridge is called.
        return JavaClass.Call<bool>(BOUGHT_METHOD, ItemCode[_index]);
    }

    public bool IsBougthAdsDelete()
    {
		Debug.Log(LOG_TAG + "IsBougthAdsDelete");
        
        // Premium users count as owning the item without asking the Java side.
        if(SingletonMonoBehaviour<OriginalGameData>.Instance.IsPremium())
            return true;
        return IsBougthItem(ADS_DELETE_ITEM);
    }

    public void SetRetCoin(int _value)
    {
        if (!CanProcBilling())
            return;

        Debug.Log(LOG_TAG + "SetRetCoin");

        JavaClass.Call(SET_RET_COINT, _value);
    }

    public int GetRetCoin()
    {
        // -1 matches none of RET_INIT, RET_SUCCESS or RET_FAILED, so GShop's wait states treat an
        // uncreated bridge as still pending.
        if (!CanProcBilling())
            return -1;

        Debug.Log(LOG_TAG + "GetRetCoin");

        return JavaClass.Call<int>(GET_RET_COINT);
    }

    public string GetPurchaseID()
    {
        string retValue = string.Empty;
        if (CanProcBilling())
        {
            // A static Java method reached through the same object; when the bridge isn't created
            // the empty string is kept and logged.
            retValue = JavaClass.CallStatic<string>(GET_GPLAY_ID_METHOD);
        }

        Debug.Log(LOG_TAG + "GetPurchaseID_" + retValue);

        return retValue;
    }

    //ポイントのセー値
    public void SetPoint(int _value)
    {
        if (!CanProcBilling())
            return;

        Debug.Log(LOG_TAG + "setPoint");

        JavaClass.Call(SET_POINT, _value);
    }

    //ポイント数を加算
    public void AddPoint(int _value)
    {
        if (!CanProcBilling())
            return;

        Debug.Log(LOG_TAG + "addPoint");

        JavaClass.Call(ADD_POINT, _value);
    }

    //ポイント数を取得
    public int GetPoint()
    {
        // -1 is the fallback when the bridge isn't created.
        if (!CanProcBilling())
            return -1;

        Debug.Log(LOG_TAG + "getPoint");

        return JavaClass.Call<int>(GET_POINT);
    }

    //ポイントを消費
    public void UsePoint(int _value)
    {
        if (!CanProcBilling())
            return;

        Debug.Log(LOG_TAG + "usePoint");

        JavaClass.Call(USE_POINT, _value);
    }

    private void ShopCreate()
    {
        // Reading the property is enough to build the GShop instance ahead of the first shop run.
        GShop shop = this.gShop;
    }

    private void ShopRelease()
    {
        if (this.gShop == null)
            return;
    }

    public void ShopStartUp(int _connect)
    {
        if (this.gShop == null)
            return;

        // Cleared again by GShop when it ends (ProcEnd).
        IsShopProc = true;

        // _connect chooses the branch in GShop.ProcMain: CONNECT_BUY sends a purchase request and
        // CONNECT_UPDATE sends a restore.
        this.gShop.StartUp(_connect, GShop.START_TYPE_GAME);
    }

    private void ShopProc()
    {
        if (this.gShop == null)
            return;

        this.gShop.ProcMain();
    }

    public bool IsShopGoToUpdate()
    {
        if (this.gShop == null)
            return false;

        // True when the last StartUp used CONNECT_UPDATE; before any run ConnectType is 0, so it
        // returns false.
        return this.gShop.IsShopGoToUpdate();
    }

    /// <summary>
    /// Values of the Java return-coin slot: GShop writes RET_INIT before a purchase and polls until
    /// it reads RET_SUCCESS or RET_FAILED.
    /// </summary>
    public const int RET_INIT = 0;
    public const int RET_SUCCESS = 1;
    public const int RET_FAILED = 2;

    /// <summary>
    /// Connect types for ShopStartUp; their numbers match the case 0 and case 1 labels in
    /// GShop.ProcMain.
    /// </summary>
    public const int CONNECT_BUY = 0;
    public const int CONNECT_UPDATE = 1;
    public enum eBuyingItemCode { PriceTable = CONNECT_BUY, HeroPoint = CONNECT_BUY }   // 購入画面の起動（どちらも購入接続）

    public bool IsShopProc { get; set; }

    /// <summary>
    /// Created lazily on first access; nothing in this class clears it, so one GShop carries its
    /// fields across shop runs.
    /// </summary>
    GShop ___gShop;
    GShop gShop {
        get {
            if (this.___gShop == null)
            {
                this.___gShop = new GShop();
            }
            return this.___gShop;
        }
    }

    /// <summary>
    /// Likewise created on the first bridge call and reused for every later call.
    /// </summary>
    AndroidJavaObject ___javaClass;
    AndroidJavaObject JavaClass {
        get { 
            if( this.___javaClass == null )
            {
                this.___javaClass = new AndroidJavaObject( CLASS_PATH );
            }
            return this.___javaClass;
        }
    } 
}




/// <summary>
/// Per-frame state machine for one shop run. START moves to MAIN. MAIN sends a purchase or restore
/// request once access is available. The wait states poll the return coin. END starts a countdown
/// that finishes in ProcEnd.
/// </summary>
public class GShop {

	/// <summary>
	/// Last return-coin value read by the wait states.
	/// </summary>
	int RetCoinVal = 0;

	const int SUB_PROC_START = 0;
	const int SUB_PROC_MAIN = 1;
	/// <summary>
	/// Wait state after a purchase request (_0) or a restore request (_1); ProcMain polls both in
	/// the same way.
	/// </summary>
	const int SUB_PROC_BUY_END_WAIT_0 = 41;
	const int SUB_PROC_BUY_END_WAIT_1 = 61;
	const int SUB_PROC_BUY_FAILED = 42;
	const int SUB_PROC_END = 59;
	const int SUB_PROC_OTHER = 60;

	/// <summary>
	/// Number of ProcMain calls between SUB_PROC_END and ProcEnd; Billing pumps one call per frame.
	/// </summary>
	const int END_TIMER = 10;

	bool IsActive = false;
	int SubProc = SUB_PROC_START;
	bool IsUpdate = false;
	int EndTimer = 0;

    public const int START_TYPE_GAME = 0;

    int StartType = START_TYPE_GAME;
	int ConnectType = 0;

	//フリーズ避け関係
	bool IsNowBuyState = false;
	/// <summary>
	/// Ad-removal ownership before the request (Prev) and after it (Now); premium is granted only
	/// on a false-to-true change.
	/// </summary>
	bool IsPrevBuyState = false;

	public void Create()
	{
		Initialize();
	}

	void Initialize()
	{
		IsActive = false;
		SubProc = SUB_PROC_START;
		IsUpdate = false;
	}

	public void StartUp(int _connectType,int _startType)
	{
		// Reset first so a run never resumes mid-state from a previous one.
		Initialize();
		ConnectType = _connectType;
		StartType = _startType;

		ProcStart();
	}

	//スタート時処理
	void ProcStart()
	{
        IsActive = true;
		// Clearing the timer keeps a leftover countdown from a previous run from ending this one.
		EndTimer = 0;
	}

	//終了
	void ProcEnd()
	{
        IsActive = false;
        // Dropping IsShopProc stops Billing.Update from calling ProcMain again.
        Billing.Instance.IsShopProc = false;
        SingletonMonoBehaviour<OriginalGameData>.Instance.ShopEndAfterProc();
	}

	//下の方で待機動かしてやる形だね
	void ProcEndStart()
	{
		if (StartType == START_TYPE_GAME)
		{
			// The end is delayed: ProcMain counts EndTimer down and calls ProcEnd when it reaches
			// zero.
			EndTimer = END_TIMER;
		}
		else
		{
			ProcEnd();
		}
	}

	//現在の購入状態にする
	void SetNowState()
	{
		// Both flags are cleared first, so for a premium user Prev stays false.
		IsPrevBuyState = false;
		IsNowBuyState = false;

		//購入済みでなければ購入チェック
		if (!SingletonMonoBehaviour< OriginalGameData>.Instance.IsPremium()) {
			IsPrevBuyState = SingletonMonoBehaviour<Billing>.Instance.IsBougthAdsDelete();
		}
	}

	//メイン処理（起動時に使用）
	public void ProcMain()
	{
		// ゲーム内フレームワークから呼び出される
		// 終了カウンタ処理
		if (EndTimer > 0)
		{
			// Trace: SUB_PROC_END sets EndTimer to 10. The next ten calls count 9, 8 and on down
			// to 0, and the tenth call runs ProcEnd. The state switch is skipped on every counting
			// call.
			EndTimer--;
			if (EndTimer <= 0)
			{
                ProcEnd();
			}
			return;
		}
		
		// shopがアクティブでなければ
		if (!IsActive)
		{
			// なにもしない
			return;
		}

		switch (SubProc)
		{
			// スタート処理
		case SUB_PROC_START:
			SubProc = SUB_PROC_MAIN;
			break;
			// メイン処理
		case SUB_PROC_MAIN:
            IsUpdate = false;
			switch (ConnectType)
			{
				// 通常の起動シーケンス
			case 0:	//CONNECT_BUY
				// If the access check fails nothing changes, and the same connect step is retried
				// on the next call.
				if (!Util.IsCheckAccess())
				{
				}
				else
				{
					// Resetting the slot first keeps a result left over from an earlier request
					// from being read as this one's.
					Billing.Instance.SetRetCoin(Billing.RET_INIT);
					SubProc = SUB_PROC_BUY_END_WAIT_0;
					SetNowState();
					Billing.Instance.RequestBilling();
				}
				break;

			case 1://CONNECT_UPDATE
				if (!Util.IsCheckAccess())
				{
				}
				else
				{
					IsUpdate = true;
					SubProc = SUB_PROC_BUY_END_WAIT_1;
					SetNowState();
					Billing.Instance.RequestRestore();
				}
				break;

			}
			break;

		    // 購入完了待ち処理
		case SUB_PROC_BUY_END_WAIT_0:
		case SUB_PROC_BUY_END_WAIT_1:
			// Any value other than RET_SUCCESS or RET_FAILED, including RET_INIT and the -1
			// fallback, leaves the state unchanged, so polling continues on the next call.
			RetCoinVal = Billing.Instance.GetRetCoin();
			switch (RetCoinVal)
			{
			case Billing.RET_SUCCESS:	//処理成功

                if (!SingletonMonoBehaviour<OriginalGameData>.Instance.IsPremium())
                {
                    IsNowBuyState = Billing.Instance.IsBougthAdsDelete();
                    // Premium is granted only when the item went from not owned to owned during
                    // this run.
                    if (IsNowBuyState && !IsPrevBuyState)
                        SingletonMonoBehaviour<OriginalGameData>.Instance.UpdatePremium();

                    SubProc = SUB_PROC_END;
                }
				break;

			case Billing.RET_FAILED:	//処理失敗
				SubProc = SUB_PROC_END;
				break;

			default:	//処理待ち
				break;
			}
			break;

		case SUB_PROC_BUY_FAILED:
			break;

		case SUB_PROC_END:

            // IsShopProc is cleared in ProcEnd, so the end timer still counts down.
            ProcEndStart();
			// Parks the machine so ProcEndStart runs once; until ProcEnd, the EndTimer branch
			// returns before reaching this switch.
			SubProc = SUB_PROC_OTHER;
			break;
		case SUB_PROC_OTHER:
			break;

		default:
			break;
		}
	}

    //アプデ完了で終了した時
    public bool IsShopGoToUpdate()
    {
        if (this.ConnectType == Billing.CONNECT_UPDATE)
            return true;
        return false;
    }

    //商品ボタン押してユーザーが完了した後
	public void BuyItemProc()
	{
        if (!SingletonMonoBehaviour<OriginalGameData>.Instance.IsPremium())
        {
            IsNowBuyState = SingletonMonoBehaviour<Billing>.Instance.IsBougthAdsDelete();
            if (IsNowBuyState && !IsPrevBuyState)
            {
                SingletonMonoBehaviour<OriginalGameData>.Instance.UpdatePremium();
                // Prev is set after granting premium so a later success poll in the wait state
                // cannot grant it a second time.
                IsPrevBuyState = true;
            }
            SubProc = SUB_PROC_END;
        }
	}
}
