// Stand-in of Android's android.os.Environment (external storage = Application.persistentDataPath).
// The public pictures folder is its "Pictures" folder.
using System.IO;
using UnityEngine;

namespace android.os
{
	public class Environment
	{
		public static readonly string DIRECTORY_PICTURES = "Pictures";

		public static java.io.File getExternalStorageDirectory()
		{
			return new java.io.File(Application.persistentDataPath);
		}

		public static java.io.File getExternalStoragePublicDirectory(string type)
		{
			return new java.io.File(Path.Combine(Application.persistentDataPath, type));
		}
	}
}
