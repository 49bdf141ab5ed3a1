// Stand-in of Android's android.media.MediaScannerConnection: prints the files it would add to the gallery.
using UnityEngine;

namespace android.media
{
	public class MediaScannerConnection
	{
		public static void scanFile(android.content.Context context, string[] paths, string[] mimeTypes, object callback)
		{
			Engine.Print("media scan: " + string.Join(", ", paths));
		}
	}
}
