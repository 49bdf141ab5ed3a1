// Stand-in of the maker's Java permission plug-in priritec.melretor.permission_lib.PermissionManager.
// A request is granted, kept (as Android keeps it) in a small file under Application.persistentDataPath,
// and answered through the activity's setPermissionMethod target on the next frame.
using System.IO;
using System.Linq;
using UnityEngine;

namespace priritec.melretor.permission_lib
{
	public class PermissionManager
	{
		const string GRANTED_FILE = "permissions.txt";

		static string GrantedPath { get { return Path.Combine(Application.persistentDataPath, GRANTED_FILE); } }

		public static void requestPermission(string permission)
		{
			if (!hasPermission(permission)) File.AppendAllLines(GrantedPath, new[] { permission });
			Engine.Print("permission " + permission + " granted");
			com.unity3d.player.UnityPlayer.currentActivity.AnswerPermission(true);
		}

		public static bool hasPermission(string permission)
		{
			return File.Exists(GrantedPath) && File.ReadAllLines(GrantedPath).Contains(permission);
		}
	}
}
