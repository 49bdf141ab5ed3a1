/*
 * Shows a damage number as sprite digits. CreateImage splits the value into decimal digits and
 * hides every Digit_ child of Parent. It then turns on one child per digit, using the sprite for
 * that digit from the array chosen by the damage kind. Finally it sets the battle damage canvas to
 * full alpha and asks UIManager to fade it over DrawTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NumberImageCreate : MonoBehaviour
{
    /// <summary> 数値の最大数：0〜9 </summary>
    private const int NUMBER_MAX = 10;

    // ダメージ種類
    public const int NORMAL_DAMAGE = 0;                             // 通常
    /// <summary>
    /// Kind codes passed to CreateImage; GetDamageSprite maps each one to its sprite array.
    /// </summary>
    public const int HEAL_DAMAGE = 1;                               // 回復
    public const int CRITICAL_DAMAGE = 2;                           // クリティカル

    private const string PARENT_PATH = "Parent";
    /// <summary>
    /// Each digit slot is found by this prefix plus its index, and Digit_0 holds the ones place.
    /// </summary>
    private const string DIGIT_PATH = "Parent/Digit_";              // 桁表示へのパス

    [Tooltip("ダメージ種類の数を設定してください。\n画像の種類の数になります。")]
    [SerializeField][Range(1, 10)] private int damageCount = 3;     // 使用するダメージ種類の数

    [Tooltip("使用できる桁数を設定してください。\n設定した数分Parent以下のDigitが必要になります")]
    [SerializeField][Range(1, 20)]private int digitCount = 9;       // 使用できる桁数の数

    [Tooltip("表示時間を設定してください。")]
    [SerializeField][Range(0f, 3f)] private float drawTime = 0.8f;  // 数値を表示する時間

    [Tooltip("使用するダメージSpriteを設定してください。")]
    [SerializeField]public Sprite[] normalDamageSprite = new Sprite[NUMBER_MAX];     // 通常ダメージ表示Sprite

    [Tooltip("使用するダメージSpriteを設定してください。")]
    [SerializeField]public Sprite[] healDamageSprite = new Sprite[NUMBER_MAX];       // 回復ダメージ表示Sprite

    [Tooltip("使用するダメージSpriteを設定してください。")]
    [SerializeField]public Sprite[] criticalDamageSprite = new Sprite[NUMBER_MAX];   // クリティカルダメージ表示Sprite

    public int DamageCount { get { return damageCount; } set { damageCount = value; } }
    public int DigitCount { get { return digitCount; } }
    public float DrawTime { get { return drawTime; } }
    private float NowDrawTime { get; set; } = 0f;                   // 数値を表示した時間
    private bool IsDraw { get; set; } = false;                      // 数値を表示中か

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        NowDrawTime = 0f;
        IsDraw = false;
    }

    private void SetDigitImageActive(bool _isActive)
    {
        // Every slot from Digit_0 up to digitCount - 1 must exist, since a missing one makes Find
        // return null.
        for (int NumCnt = 0; NumCnt < digitCount; NumCnt++)
            this.transform.Find(DIGIT_PATH + NumCnt.ToString()).gameObject.SetActive(_isActive);
    }

    //------ダメージSpriteの取得------
    private Sprite GetDamageSprite(int _kind, int _num)
    {
        // An unknown kind returns null, which leaves that digit with no sprite.
        switch (_kind)
        {
            case NORMAL_DAMAGE:
                return normalDamageSprite[_num];

            case HEAL_DAMAGE:
                return healDamageSprite[_num];

            case CRITICAL_DAMAGE:
                return criticalDamageSprite[_num];

            default:
                break;
        }
        return null;
    }

    //------ダメージ数値画像作成処理------
    //	menberdata:_kind	ダメージの色数値（危険色・回復色・クリの画像必要）
    public void CreateImage(int _kind, int _damage)
    {
        int Damage = _damage;

        //------ダメージ数値表示------
        //------桁数情報リスト作成------
        List<int> DigitList = new List<int>();

        // Digits come out least significant first. Example: 345 gives [5, 4, 3], so Digit_0 shows
        // 5 and Digit_2 shows 3. A damage of 0 leaves the list empty, so every digit stays hidden.
        while (Damage != 0)
        {
            _damage = Damage % NUMBER_MAX;          // 10で余りを求める	1の位の取得
            Damage /= NUMBER_MAX;                 // 10で打ち切り		10の位へ
            DigitList.Add(_damage);
        }

        //------画像作成------
        SingletonMonoBehaviour<UIManager>.Instance.SetUIAlpha(UserUI.eUIKind.Canvas_Battle_Damage, 1f);
        // Hiding every slot first clears digits left over from a longer previous number.
        SetDigitImageActive(false);
        // The number of digits must not exceed the Digit_ children under Parent, since each one is
        // looked up by its index.
        for (int DigitCnt = 0; DigitCnt < DigitList.Count; DigitCnt++)
        {
            GameObject DigitObj = this.transform.Find(DIGIT_PATH + DigitCnt.ToString()).gameObject;
            DigitObj.SetActive(true);
            DigitObj.GetComponent<Image>().sprite = GetDamageSprite(_kind, DigitList[DigitCnt]);
        }

        //------数値表示開始------
        SingletonMonoBehaviour<UIManager>.Instance.SetUIFade(UserUI.eUIKind.Canvas_Battle_Damage, DrawTime);
    }
}
