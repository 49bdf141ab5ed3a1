/*
 * Wires the capture canvas inside the field scene's FieldUI tree. It sets up a hold-to-shoot
 * camera button, a no-permission button, a review panel for the taken shot, a logo and a
 * permission dialog. The canvas and its dialogs start hidden. Field calls this right after
 * FieldUI, because the lookup starts from Engine.FindPath( "FieldUI" ), which needs that tree
 * already built.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UserUI;

/* フィールドのスクリーンショット（CaptureManager が読む Canvas_Capture の中身）
 * カメラのアイコン（押したまま横に引くと撮る）、権限がないときのアイコンと権限の確認、
 * 撮った画像の確認（保存・SNS で共有・戻る＝削除の確認）、撮影中のロゴ
 */
public static partial class Scenes
{
	static void FieldCapture()
	{
		GameObject capture = Child( Engine.FindPath( "FieldUI" ).gameObject, eUIKind.Canvas_Capture.ToString() );

		// カメラのアイコン：押している間を ButtonAnimation が EventTrigger で知る
		GameObject area = Child( capture, "CameraArea" );
		area.AddComponent<Image>();
		area.AddComponent<Button>();
		area.AddComponent<EventTrigger>();
		area.AddComponent<CanvasGroup>();
		area.AddComponent<ButtonAnimation>().IsHold = true;
		Child( area, "Icon" ).AddComponent<Image>();
		// Shot is given an empty sprite at build time, unlike Icon, which gets only an Image.
		Child( area, "Shot" ).AddComponent<Image>().sprite = new Sprite();

		Button( capture, "CaptureNotPermit", eButtonUniquType.CaptureNotPermit );

		// 撮った画像の確認
		GameObject check = Child( capture, "CaptureSpace" );
		check.AddComponent<CanvasGroup>();
		Child( check, "CaptureFrame/CaptureImage" ).AddComponent<Image>();
		Child( check, "Window/Text" ).AddComponent<Text>();
		Button( check, "Window/ButtonSpace/OK", eButtonUniquType.Capture_OK );
		Button( check, "Window/ButtonSpace/SNS", eButtonUniquType.SNS );
		Button( check, "Window/ButtonSpace/Back", eButtonUniquType.Back );
		YesNo( check, "DeleteCheck/Window/ButtonSpace" );
		check.SetActive( false );

		GameObject logo = Child( capture, "CaptureLogo" );
		logo.AddComponent<Image>();
		logo.SetActive( false );

		YesNo( capture, "PermissionCheck/Window/ButtonSpace" );
		Child( capture, "PermissionCheck" ).SetActive( false );
		capture.SetActive( false );
	}
}
