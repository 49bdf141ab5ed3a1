/*
 * Passes UI slider values into the shared OriginalGameData instance. The BGM and SE handlers store
 * the value and then call UpdateSysBgm or UpdateSysSe, while the minimap and pad alpha handlers
 * only store theirs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSliderMethod : MonoBehaviour {
    public void BgmVolumeChange(float _val) {
        var data = SingletonMonoBehaviour<OriginalGameData>.Instance;
        data.SysBgmVol = _val;
        data.UpdateSysBgm();
    }

    public void SeVolumeChange(float _val) {
        var data = SingletonMonoBehaviour<OriginalGameData>.Instance;
        data.SysSeVol = _val;
        data.UpdateSysSe();
    }

    public void MiniMapAlphaChange(float _val) {
        var data = SingletonMonoBehaviour<OriginalGameData>.Instance;
        data.SysMapAlpha = _val;
    }

    public void PadAlphaChange(float _val) {
        var data = SingletonMonoBehaviour<OriginalGameData>.Instance;
        data.SysPadAlpha = _val;
    }
}
