/*
 * Links a UI Image to two managers. On Start it registers with HardKeyManager when its
 * HardKeyGroup has a non-negative value, registers with ButtonFlashManager if IsEntryFlash is set,
 * then hides the image and stops it from catching pointer raycasts. Two private flags ensure each
 * registration and removal happens at most once per pairing, and OnDestroy undoes both.
 * OnImageEnter and OnImageExit only show or hide the image.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ハードキー入力でガイド表示するイメージを扱うクラスです
/// また画像の点滅イベントも残しています。
/// </summary>
public class HKImageEntry : MonoBehaviour
{
    /********************/
    /*  public メソッド  */
    /********************/
    public void EntryHardKeyGroup()
    {
        // Returns early when already registered, so repeated calls never add this image twice.
        if (this.IsHardKeyEntry == true)
        {
            return;
        }

        if ((int)this.HardKeyGroup < 0)
        {
            return;
        }

        this.IsHardKeyEntry = true;
        HardKeyManager.Instance.EntryImage(this);
    }


    /// <summary>
    /// ハードキーマネージャから取り除く処理
    /// </summary>
    public void RemoveHardKeyGroup()
    {
        if (this.IsHardKeyEntry == false)
        {
            return;
        }

        if ((int)this.HardKeyGroup < 0)
        {
            return;
        }

        this.IsHardKeyEntry = false;
        // Removal passes only the group value, not this instance.
        HardKeyManager.Instance.RemoveImageGroup((int)this.HardKeyGroup);
    }

    public void EntryFlashManager()
    {
        if (this.IsFlashEntryed == true)
        {
            return;
        }

        ButtonFlashManager.Instance.AddImage(this.SelfImage, (int)this.FlashKind);
        this.IsFlashEntryed = true;
    }

    public void RemoveFlashManager(bool _isDestroy)
    {
        if (this.IsFlashEntryed == false)
        {
            return;
        }

        ButtonFlashManager.Instance.RemoveImage(this.SelfImage);

        this.IsFlashEntryed = false;
    }

    public void OnImageEnter()
    {
        this.SelfImage.enabled = true;
    }

    public void OnImageExit()
    {
        this.SelfImage.enabled = false;
    }

    /********************/
    /*  private メソッド */
    /********************/
    private void Start()
    {
        // The image is hidden after registration and stays invisible until OnImageEnter is called.
        this.EntryHardKeyGroup();

        if (this.IsEntryFlash == true)
        {
            this.EntryFlashManager();
        }

        this.OnImageExit();

        // With raycastTarget off, the guide image does not intercept clicks meant for UI
        // underneath it.
        this.SelfImage.raycastTarget = false;
    }

    private void OnDestroy()
    {
        this.RemoveFlashManager(true);
        this.RemoveHardKeyGroup();
    }

    /********************/
    /* private 変数    */
    /********************/
    [SerializeField]
    public Image SelfImage;

    [SerializeField]
    private bool                    IsEntryFlash = false;
    [SerializeField]
    private eFlashKind              FlashKind;

    [SerializeField]
    public eHardKeyButtonKind     HardKeyGroup = eHardKeyButtonKind.None;
    [SerializeField]
    public int                      HardKeyGroupIndex = -1;

    private bool                    IsHardKeyEntry = false;
    private bool                    IsFlashEntryed = false;
}
