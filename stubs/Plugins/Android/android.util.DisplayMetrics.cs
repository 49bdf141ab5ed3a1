// Stand-in of Android's android.util.DisplayMetrics: the physical dots per inch that Display.getMetrics fills.
namespace android.util
{
	public class DisplayMetrics
	{
		public float xdpi;
		public float ydpi;
	}
}
