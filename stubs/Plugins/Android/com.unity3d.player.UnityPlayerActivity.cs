// Stand-in of the game's Android activity (the maker's UnityPlayerActivity subclass, UnityPlayer.currentActivity).
// It answers permission requests and gives the SDK version, the display metrics and the context.
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayerActivity
	{
		/// <summary>Android 8.0; runtime permissions exist from 23 on.</summary>
		const int SDK_VERSION = 26;

		string permissionObject;
		string permitMethod;
		string notPermitMethod;

		/// <summary>Where the answer to the next permission request goes: a GameObject's name and its two
		/// methods.</summary>
		public void setPermissionMethod(string objectName, string onPermit, string notPermit)
		{
			permissionObject = objectName;
			permitMethod = onPermit;
			notPermitMethod = notPermit;
		}

		/// <summary>Sends the permission answer to the object set by setPermissionMethod, on the next frame.</summary>
		internal void AnswerPermission(bool granted)
		{
			if (permissionObject == null) return;
			string target = permissionObject;
			string method = granted ? permitMethod : notPermitMethod;
			Plugins.NextFrame.Run("UnitySendMessage", () => UnityPlayer.UnitySendMessage(target, method, ""));
		}

		public int GetAndroidSDKVersion()
		{
			return SDK_VERSION;
		}

		public android.view.WindowManager getWindowManager()
		{
			return new android.view.WindowManager();
		}

		public android.content.Context getApplicationContext()
		{
			return new android.content.Context();
		}
	}
}
