/*
 * Instantiates enemy images under this object, sizes each from its sprite and a scale, adds a
 * shadow copy, and spreads the enemies horizontally around the center. CreateEnemyCount must set
 * MaxCreateCount before the first CreateEnemyImage, because the layout width divides by it. Each
 * CreateEnemyImage call uses CreateCount as its slot index, then increments it. Each finished
 * enemy and shadow pair goes to the EnemyMoveController on the same object.
 */
using UnityEngine;
using UnityEngine.UI;


//-------------------------------------
// 敵を作成する
//-------------------------------------
public class EnemyCreator : MonoBehaviour {

    #region メンバ変数
    [SerializeField] GameObject enemyPrefab;
    public GameObject EnemyPrefab
    {
        get { return this.enemyPrefab; }
        set { this.enemyPrefab = value; }
    }
    /// <summary>
    /// Slot index of the next enemy; reset to 0 only in Awake.
    /// </summary>
    public int CreateCount { get; set; } //現在作成数
    public int MaxCreateCount { get; set; } //作成総数
    public float MarginX_0 { get; set; }    //左マージン
    public float MarginX_1 { get; set; }    //右マージン

    [SerializeField] Transform EnemyShadowParent;   //敵の影格納場

    const string SHADOW_PATH = "Shadow";    //影へのパス
    #endregion

    //-------------------------------------
    // メンバ初期化
    //-------------------------------------
    void Awake()
    {
        this.CreateCount = 0;
        this.MarginX_0 = 0;
        this.MarginX_1 = 0;
    }

    //-------------------------------------
    // メンバセット
    //-------------------------------------

    //敵総数セット
    public void CreateEnemyCount(int _count)
    {
        this.MaxCreateCount = _count;
    }


    //-------------------------------------
    // 敵の画像を生成
    //-------------------------------------
    public bool CreateEnemyImage(int _enemyID, float _scale)
    {
        OriginalGameData gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;
        RectTransform enemy = (RectTransform)GameObject.Instantiate(this.EnemyPrefab).transform;
        enemy.SetParent(this.transform, false);
        enemy.name = this.CreateCount.ToString();
        // The enemy's texture row in enemyData picks the sprite, and each instance is named by its
        // slot index.
        Sprite sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.EnemySprite[gameData.enemyData[_enemyID, (int)SbAttdef.enm.S_ROWOFTEX]];
        enemy.GetComponent<Image>().sprite = sprite;
        // Size is the sprite's pixel rect times _scale; e.g. 200x100 at 1.5 gives 300x150.
        enemy.sizeDelta = new Vector2(sprite.rect.width * _scale, sprite.rect.height * _scale);

        //影設定
        //Shadow敵設定
        RectTransform shadowEnemy = (RectTransform)enemy.transform.Find(EnemyCreator.SHADOW_PATH).transform;
        //Y補正値を入れる
        shadowEnemy.anchoredPosition = new Vector2(shadowEnemy.anchoredPosition.x, 
            gameData.enemyData[_enemyID, (int)SbAttdef.enm.EASFD_CORRECTING_SHADOW_Y] / 1000.0f);
        //敵イメージ設定
        shadowEnemy.GetComponent<Image>().sprite = sprite;
        // enemyData values are in thousandths, so a shadow length of 500 halves the shadow's
        // height; the Y offsets use the same scale.
        shadowEnemy.sizeDelta = new Vector2(
            sprite.rect.width * _scale,    //画像x*表示スケール
            sprite.rect.height * _scale * (gameData.enemyData[_enemyID, (int)SbAttdef.enm.EASFE_SHADOW_LEN] / 1000.0f));    //あわせてサイズもShadow使用

        //敵位置算出
        enemy.anchoredPosition = this.GetEnemyPos(this.CreateCount, enemy.anchoredPosition, 
            gameData.enemyData[_enemyID, (int)SbAttdef.enm.EASFC_CORRECTING_Y] / 1000.0f);
        // Reparented only after the enemy is positioned, keeping world position, so the shadow
        // sits at the enemy's final slot while drawn under EnemyShadowParent.
        shadowEnemy.SetParent(this.EnemyShadowParent, true);

        //EnemyMoveControllerコンポーネントに適用、他パラメータを入力
        this.gameObject.GetComponent<EnemyMoveController>().AddList(enemy, shadowEnemy, gameData.enemyData[_enemyID, (int)SbAttdef.enm.ENMD_MOVE]);
        // Incremented last, so GetEnemyPos sees 0 for the first enemy.
        this.CreateCount++;

        return true;
    }


    //-------------------------------------
    // 敵のポジション取得
    // _count  現在のカウント
    // _vec    ポジションを取得する
    // _yCor  y補正値
    //-------------------------------------
    Vector2 GetEnemyPos(int _count, Vector2 _vec, float _yCor = 0f)
    {
        // Divides a 1334-unit width into one slot per enemy; e.g. 4 enemies give 333.5.
        float oneWidth = 1334f / this.MaxCreateCount; //一体あたりの幅

        //最初一体目は中心から-x方向から始める
        if (_count == 0)
        {
            //偶数ならばマージン余らせのために左に詰めて配置
            if (this.MaxCreateCount % 2 == 0)
            {
                // For an even total, the whole parent shifts left by half a slot on the first
                // enemy (166.75 for 4), so the slots sit symmetric around the center.
                RectTransform parentPos = (RectTransform)this.transform;
                parentPos.anchoredPosition = new Vector2(parentPos.anchoredPosition.x - oneWidth * 0.5f, parentPos.anchoredPosition.y);
            }
        }
        //二体目以降
        else
        {
            //奇数ならば正の方向にシフト
            if (_count % 2 == 1)
            {
                //奇数時の繰り上がり分
                int shiftCount = ((_count / 2) + 1);
                // Odd indices go right: 1 moves +1 slot and 3 moves +2 slots.
                _vec.x += oneWidth * shiftCount;
            }
            //偶数ならば負の方向にシフト
            else
            {
                //偶数時の繰り上がり分
                int shiftCount = (_count / 2);
                // Even indices go left: 2 moves -1 slot and 4 moves -2 slots. With 4 enemies, x
                // offsets are 0, +333.5, -333.5 and +667 before the parent shift.
                _vec.x -= oneWidth * shiftCount;
            }
        }

        // The Y correction applies to every slot, the first included.
        _vec.y += _yCor;    //y補正入ってたらいれとく
        return _vec;    //返却
    }
        
}
