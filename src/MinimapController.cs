/*
 * Draws a minimap. Set sizes the map image to cover its mask, spawns one icon per unopened
 * treasure and gate, then places the map and the player marker. After that, LateUpdate repositions
 * them when the camera or player moves, or when CharacterManager raises IsMinimapUpdate.
 * UpdateCamera slides the map image so the camera's place in the tracking rect sets the image's
 * edges, then clamps the image to the mask, keeping that clamp offset in CorrectX and CorrectY.
 * UpdatePlayer places the marker relative to the map's current edges. Icons and the characters
 * they follow are kept in two parallel lists, and DestroyMinimapIcon removes from both together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MinimapController : MonoBehaviour
{
    /// <summary>
    /// Stays false until Set runs, so LateUpdate does nothing while the camera, player and mask
    /// references are still unset.
    /// </summary>
    private bool IsSet = false;
    private MoveCamera CameraCtrl;
    private Transform TargetCamera = null, TargetPlayer = null;
    [SerializeField] private Image PlayerImage = null, SelfImage = null, OtherIcon = null;
    [SerializeField] public float MinimapScale = 10f;
    private RectTransform SelfMask = null;
    /// <summary>
    /// Positions seen at the last update; LateUpdate compares against them to skip work while
    /// nothing moves.
    /// </summary>
    private Vector3 PrevCameraPos = Vector3.zero, PrevPlayerPos = Vector3.zero;
    /// <summary>
    /// Offset last added to both the map and player images to keep the map covering its mask;
    /// UpdateCamera subtracts it first, so each clamp starts from the unclamped position.
    /// </summary>
    private float CorrectX = 0f, CorrectY = 0f;
    /// <summary>
    /// Parallel lists: IconList[i] is the spawned icon for the character whose transform is
    /// IconObjList[i], so adding or removing must touch both at the same index.
    /// </summary>
    private List<Transform> IconList = new List<Transform>(), IconObjList = new List<Transform>();

    public void Set(Sprite _sprite, Transform _camera, Transform _player)
    {
        IsSet = true;
        SelfImage.sprite = _sprite;
        SelfImage.SetNativeSize();
        SelfImage.rectTransform.sizeDelta = new Vector2(SelfImage.sprite.rect.width * MinimapScale, SelfImage.sprite.rect.height * MinimapScale);

        // The map image's direct parent is taken as the mask, so the image must sit directly under
        // it.
        SelfMask = (RectTransform)SelfImage.transform.parent;
        // If the scaled map is still smaller than the mask on either axis, both axes grow by the
        // larger mask/map ratio. That keeps the aspect ratio and makes both axes cover the mask.
        if (SelfMask.sizeDelta.x > SelfImage.rectTransform.sizeDelta.x || SelfMask.sizeDelta.y > SelfImage.rectTransform.sizeDelta.y)
        {
            // Example: a 64x32 sprite with MinimapScale 10 becomes 640x320; in a 400x400 mask the
            // ratios are 0.625 and 1.25, so both axes grow by 1.25 to 800x400.
            float x = SelfMask.sizeDelta.x / SelfImage.rectTransform.sizeDelta.x;
            float y = SelfMask.sizeDelta.y / SelfImage.rectTransform.sizeDelta.y;
            float scale = x > y ? x : y;
            SelfImage.rectTransform.sizeDelta = new Vector2(SelfImage.rectTransform.sizeDelta.x * scale, SelfImage.rectTransform.sizeDelta.y * scale);
        }

        CameraCtrl = _camera.gameObject.GetComponent<MoveCamera>();
        TargetCamera = _camera;
        PrevCameraPos = TargetCamera.localPosition;
        TargetPlayer = _player;
        PrevPlayerPos = TargetPlayer.localPosition;

        // Calling Set again clears the icons from a previous call before new ones are spawned.
        foreach (Transform icon in IconList)
        {
            Destroy(icon.gameObject);
        }
        IconList.Clear();
        IconObjList.Clear();
        var FieldScene = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
        var OriginalTexture = SingletonMonoBehaviour<OriginalTexture>.Instance;

        // World size of the map, used to turn a character's local position into a fraction of the
        // map.
        float mapwidth = FieldScene.MapData.MapTileWidth * FieldScene.MapData.CellSize.x;
        float mapheight = FieldScene.MapData.MapTileHeight * FieldScene.MapData.CellSize.y;

        //------宝箱関連--------------------
        for (int icons = 0; icons < 2; icons++)
        {
            // The loop counter is compared with the CharacterKind values Treasure and Gate, and a
            // kind whose whole category is no longer alive is skipped. A counter matching neither
            // leaves charactes null and is skipped below.
            switch (icons)
            {
                case (int)NonPlayerController.CharacterKind.Treasure:
                    if (!CharacterManager.Instance.IsTreasureAlive)
                        continue;
                    break;

                case (int)NonPlayerController.CharacterKind.Gate:
                    if (!CharacterManager.Instance.IsGateAlive)
                        continue;
                    break;
            };

            NonPlayerController[] charactes = null;
            switch (icons)
            {
                case (int)NonPlayerController.CharacterKind.Treasure:
                    // GetComponentsInChildren is called without includeInactive, so inactive
                    // characters under NpcParent are not found.
                    charactes = FieldScene.NpcParent.GetComponentsInChildren<TreasureController>();
                    break;

                case (int)NonPlayerController.CharacterKind.Gate:
                    charactes = FieldScene.NpcParent.GetComponentsInChildren<GateController>();
                    break;
            };

            if (charactes == null)
                continue;

            foreach (var chara in charactes)
            {
                switch (icons)
                {
                    case (int)NonPlayerController.CharacterKind.Treasure:
                        // Opened treasures and gates get no icon.
                        if (chara.IsCheckOpenTreasure())
                            continue;
                        break;

                    case (int)NonPlayerController.CharacterKind.Gate:
                        if (chara.IsCheckOpenGate())
                            continue;
                        break;
                };

                {
                    // Each icon clones the OtherIcon template under the same parent, and
                    // SetActive(true) makes the clone visible whatever the template's own state.
                    GameObject icon = Instantiate(OtherIcon.gameObject, OtherIcon.transform.parent);
                    icon.gameObject.SetActive(true);
                    IconList.Add(icon.transform);
                    // The anchored position below scales the character's fraction of the map to
                    // the map image size. For example, x 25 on a 100-wide map with an 800-wide
                    // image gives 200. Icons are placed only here, not in the update methods.
                    IconObjList.Add(chara.transform);
                    ((RectTransform)icon.transform).anchoredPosition = new Vector2((chara.transform.localPosition.x / mapwidth) * SelfImage.rectTransform.sizeDelta.x,
                                                                               (chara.transform.localPosition.y / mapheight) * SelfImage.rectTransform.sizeDelta.y);
                    switch (icons)
                    {
                        case (int)NonPlayerController.CharacterKind.Treasure:
                            {
                                // A treasure for which IsCheckTreasureHero is true gets the
                                // Treasure_active sprite; every other treasure gets Treasure.
                                if (chara.IsCheckTreasureHero())
                                {
                                    icon.GetComponent<Image>().sprite
                                    = OriginalTexture.MapIconSprite[(int)OriginalTexture.eMapIcon.Treasure_active];
                                }
                                else
                                {
                                    icon.GetComponent<Image>().sprite
                                    = OriginalTexture.MapIconSprite[(int)OriginalTexture.eMapIcon.Treasure];
                                }
                            }
                            break;

                        case (int)NonPlayerController.CharacterKind.Gate:
                            {
                                icon.GetComponent<Image>().sprite
                                = OriginalTexture.MapIconSprite[(int)OriginalTexture.eMapIcon.Goal];
                            }
                            break;
                    }
                }
            }
        }

        // Both placements run here so the map and marker are already in place before the first
        // LateUpdate.
        UpdateCamera();
        UpdatePlayer();
    }

    /// <summary>
    /// Unity runs LateUpdate after Update, so camera and player moves made this frame are already
    /// applied when it checks them.
    /// </summary>
    private void LateUpdate()
    {
        if (!IsSet)
            return;

        bool _Update = false;

        // The flag is cleared here, so one request forces exactly one full refresh.
        if (CharacterManager.Instance.IsMinimapUpdate)
        {
            CharacterManager.Instance.IsMinimapUpdate = false;

            _Update = true;
        }

        if (_Update || PrevCameraPos != TargetCamera.localPosition)
            UpdateCamera();

        // UpdateCamera also records PrevPlayerPos, so once it has run this frame, this comparison
        // matches and UpdatePlayer runs only when _Update is set.
        if (_Update || PrevPlayerPos != TargetPlayer.localPosition)
            UpdatePlayer();
    }

    private void UpdateCamera()
    {
        // The previous clamp is undone on both images, so the new position is computed from the
        // unclamped one.
        SelfImage.rectTransform.anchoredPosition = new Vector2(SelfImage.rectTransform.anchoredPosition.x - CorrectX,
                                                           SelfImage.rectTransform.anchoredPosition.y - CorrectY);
        PlayerImage.rectTransform.anchoredPosition = new Vector2(PlayerImage.rectTransform.anchoredPosition.x - CorrectX,
                                                           PlayerImage.rectTransform.anchoredPosition.y - CorrectY);
        Rect TargetRect = CameraCtrl.TrakingRect, CameraRect = CameraCtrl.GetCameraRect();

        // The camera center is divided by the tracking rect's far edge (x + width), not by its
        // width, giving its fraction along that range. A far edge of 0 makes the float result
        // infinite or NaN.
        float x = CameraRect.center.x / (TargetRect.x + TargetRect.width);
        float y = CameraRect.center.y / (TargetRect.y + TargetRect.height);

        // The result is negated because the map moves opposite to the camera: the target edge sits
        // at minus that fraction of the image size.
        x *= -1f;
        y *= -1f;

        x = SelfImage.rectTransform.sizeDelta.x * x;
        y = SelfImage.rectTransform.sizeDelta.y * y;

        // These formulas treat anchoredPosition as the image's center, so xdiff is its left edge
        // and ydiff its top edge. Adding x - xdiff and y - ydiff below moves those edges to x and
        // y.
        float xdiff = SelfImage.rectTransform.anchoredPosition.x - (SelfImage.rectTransform.sizeDelta.x / 2);
        float ydiff = SelfImage.rectTransform.anchoredPosition.y + (SelfImage.rectTransform.sizeDelta.y / 2);

        // Example: a 400-wide image and a camera at x 50 in a rect from 0 to 100 give fraction 0.5
        // and x -200. The left edge goes to -200, which puts the image's center at 0.
        SelfImage.rectTransform.anchoredPosition = new Vector2(SelfImage.rectTransform.anchoredPosition.x + (x - xdiff), SelfImage.rectTransform.anchoredPosition.y + (y - ydiff));

        CorrectX = 0f;
        CorrectY = 0f;

        xdiff = SelfImage.rectTransform.anchoredPosition.x - (SelfImage.rectTransform.sizeDelta.x / 2);
        // The mask's anchoredPosition is also treated as its center. If the map's left edge lies
        // right of the mask's left edge, CorrectX pulls the map left by the gap; otherwise the
        // right edges are compared the same way.
        float left = SelfMask.anchoredPosition.x - (SelfMask.sizeDelta.x / 2);

        if (xdiff > left)
            CorrectX = left - xdiff;
        else
        {
            xdiff = SelfImage.rectTransform.anchoredPosition.x + (SelfImage.rectTransform.sizeDelta.x / 2);
            float right = SelfMask.anchoredPosition.x + (SelfMask.sizeDelta.x / 2);

            if (xdiff < right)
                CorrectX = right - xdiff;
        }

        // The vertical clamp works the same way with the bottom and top edges, and only one side
        // per axis is checked.
        ydiff = SelfImage.rectTransform.anchoredPosition.y - (SelfImage.rectTransform.sizeDelta.y / 2);
        float bottom = SelfMask.anchoredPosition.y - (SelfMask.sizeDelta.y / 2);

        if (ydiff > bottom)
            CorrectY = bottom - ydiff;
        else
        {
            ydiff = SelfImage.rectTransform.anchoredPosition.y + (SelfImage.rectTransform.sizeDelta.y / 2);
            float top = SelfMask.anchoredPosition.y + (SelfMask.sizeDelta.y / 2);

            if (ydiff < top)
                CorrectY = top - ydiff;
        }

        // The player marker gets the same shift so it stays on the same map spot. The offset is
        // kept so the next call can undo it.
        if (CorrectX != 0f || CorrectY != 0f)
        {
            SelfImage.rectTransform.anchoredPosition = new Vector2(SelfImage.rectTransform.anchoredPosition.x + CorrectX,
                                                                   SelfImage.rectTransform.anchoredPosition.y + CorrectY);
            PlayerImage.rectTransform.anchoredPosition = new Vector2(PlayerImage.rectTransform.anchoredPosition.x + CorrectX
                                                                   , PlayerImage.rectTransform.anchoredPosition.y + CorrectY);
        }

        PrevCameraPos = TargetCamera.localPosition;
        PrevPlayerPos = TargetPlayer.localPosition;
    }

    private void UpdatePlayer()
    {
        // CameraRect serves only to hold the player position as its center, so the mapping matches
        // the one UpdateCamera uses.
        Rect TargetRect = CameraCtrl.TrakingRect, CameraRect = CameraCtrl.GetCameraRect();
        CameraRect.center = (Vector2)TargetPlayer.localPosition;

        float x = CameraRect.center.x / (TargetRect.x + TargetRect.width);
        float y = CameraRect.center.y / (TargetRect.y + TargetRect.height);

        x *= -1f;
        y *= -1f;

        x = SelfImage.rectTransform.sizeDelta.x * x;
        y = SelfImage.rectTransform.sizeDelta.y * y;

        float xdiff = SelfImage.rectTransform.anchoredPosition.x - (SelfImage.rectTransform.sizeDelta.x / 2);
        float ydiff = SelfImage.rectTransform.anchoredPosition.y + (SelfImage.rectTransform.sizeDelta.y / 2);

        // The marker lands at the map's edge plus the player's fraction of the image, measured
        // from the map's current, already clamped position. Example: left edge -200, width 400,
        // player x 25 in a 0 to 100 range gives fraction 0.25 and x -100, so the marker goes to x
        // -100.
        PlayerImage.rectTransform.anchoredPosition = new Vector2(0 - (x - xdiff), 0 - (y - ydiff));

        PrevPlayerPos = TargetPlayer.localPosition;
    }

    /// <summary>
    /// Removes the icon paired with a tracked character. An unknown transform is ignored, and if
    /// the transform appears twice only its first match is removed.
    /// </summary>
    public void DestroyMinimapIcon(Transform _obj)
    {
        int Index = IconObjList.IndexOf(_obj);

        if (Index < 0)
            return;

        IconObjList.RemoveAt(Index);
        Destroy(IconList[Index].gameObject);
        IconList.RemoveAt(Index);
    }
}
