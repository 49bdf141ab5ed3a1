using UnityEngine;

/* 文字の縁取り（周囲を囲む輪郭）
 * 縁の色 m_EffectColor を持つ（uGUI の Outline と同じ名前・初期値）。
 */
public class CircleOutline : MonoBehaviour
{
	public Color m_EffectColor = new Color( 0f, 0f, 0f, 0.5f );
}
