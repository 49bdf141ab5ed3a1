/*
 * Animates a single digit sprite from the settings of a BattleNumberMotionCtrl. Create assigns the
 * sprite, slot index and base position and hides the image. PlayMotionSet starts playback and
 * applies the curves at time 0. PlayMotion then advances a normalised 0-1 time each frame,
 * evaluates the move, alpha and scale curves, and on reaching the end hides the digit and fires
 * PlayEnd once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BattleNumberRoot : MonoBehaviour {

	private bool IsInit;
	private bool IsPlaying;
	private bool IsEnded;
	/// <summary>
	/// Seconds one run of the motion takes, copied from the controller at start.
	/// </summary>
	private float PlayTime;
	/// <summary>
	/// Normalised progress, grows past 1 before being clamped.
	/// </summary>
	private float EndTime;

	public int ListIndex { get; set; }

	private RectTransform ___selfRect;
	private RectTransform SelfRect {
		get{
			if (___selfRect == null) {
				___selfRect = this.gameObject.GetComponent<RectTransform> ();
			}
			return ___selfRect;
		}
	}

	private Image ___selfImage;
	private Image SelfImage {
		get{
			if (___selfImage == null) {
				___selfImage = this.gameObject.GetComponent<Image> ();
			}
			return ___selfImage;
		}
	}

	private BattleNumberMotionCtrl MotionCtrl;
	private Vector2 BasePosition = new Vector2();

	private void Awake() {
		IsInit = false;
		IsPlaying = false;
		IsEnded = false;
		ListIndex = -1;
	}

	/// <summary>
	/// Resets the flags, so a pooled root can be played again.
	/// </summary>
	public void Create(BattleNumberMotionCtrl _ctrl, Sprite _sprite, int _index) {
		if (!IsInit) {
			IsInit = true;
		}
		MotionCtrl = _ctrl;
		IsPlaying = false;
		IsEnded = false;
		ListIndex = _index;
		BasePosition = SelfRect.anchoredPosition;
		SelfImage.sprite = _sprite;
		SelfImage.color = new Color (1, 1, 1, 0);
	}

	public void PlayMotionSet() {//生成・非表示化処理をまとめたモノ
		// Repeated calls do not restart a motion already running.
		if (IsPlaying) {
			return;
		}
		IsPlaying = true;
		PlayTime = MotionCtrl.PlayTime;
		EndTime = 0.0f;
		//    α
		if (MotionCtrl.IsAlphaUse) {
			SelfImage.color = new Color (1, 1, 1, MotionCtrl.AlphaCurve.Evaluate (0.0f));
		} else {
			SelfImage.color = new Color (1, 1, 1, 1);
		}
		//サイズ
		SelfRect.sizeDelta = new Vector2 (MotionCtrl.SizeWidth, MotionCtrl.SizeHeight);
		//拡大縮小
		if (MotionCtrl.IsScaleUse) {
			SelfRect.localScale = new Vector3 (MotionCtrl.ScaleXCurve.Evaluate(0.0f), MotionCtrl.ScaleYCurve.Evaluate(0.0f), 1);
		} else {
			SelfRect.localScale = new Vector3 (1, 1, 1);
		}
	}

	public void StopMotion() {
		IsPlaying = false;
	}

	public void PlayMotion() {
		if (!IsPlaying) {
			return;
		}
		if (IsEnded) {
			return;
		}
		// With a PlayTime of 0.5 at 60 frames per second each frame adds about 0.033, so the
		// motion ends after about 30 frames.
		EndTime += Time.deltaTime / PlayTime;
		//0.0f <= NowTime <= 1.0f として利用するのでClampで裾切り
		float _nowTime = Mathf.Clamp (EndTime, 0.0f, 1.0f);
		//    移動
		SelfRect.anchoredPosition = new Vector2 (BasePosition.x + (MotionCtrl.MoveXDiff * MotionCtrl.MoveXCurve.Evaluate (_nowTime)), BasePosition.y + (MotionCtrl.MoveYDiff * MotionCtrl.MoveYCurve.Evaluate (_nowTime)));
		//    α
		if (MotionCtrl.IsAlphaUse) {
			SelfImage.color = new Color (1, 1, 1, MotionCtrl.AlphaCurve.Evaluate (_nowTime));
		}
		//拡大縮小
		if (MotionCtrl.IsScaleUse) {
			SelfRect.localScale = new Vector3 (MotionCtrl.ScaleXCurve.Evaluate(_nowTime),MotionCtrl.ScaleYCurve.Evaluate(_nowTime), 1);
		}
		//今の時間が指定した再生時間に達したので終了
		if (_nowTime > 0.9999f) {
			// IsEnded keeps later PlayMotion calls inert until Create resets it.
			IsPlaying = false;
			IsEnded = true;
			SelfImage.color = new Color (1, 1, 1, 0);
			if (PlayEnd != null) {
				PlayEnd (this);
				// Cleared so the end callback fires only once per assignment.
				PlayEnd = null;
			}
		}
	}

	public Action<BattleNumberRoot> PlayEnd;
}
