/*
 * Opens the store review page, using the iOS link on an iPhone player and the Android link on
 * every other platform.
 */
using UnityEngine;
using GameDataHeader;

/// <summary>
/// ストアのレビューページを開く
/// </summary>
public static class ReviewLibrary
{
	public static void ReviewOn()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			Application.OpenURL( GDH.REVIEW_URL_IOS );
		}else{
			Application.OpenURL( GDH.REVIEW_URL_ANDROID );
		}
	}
}
