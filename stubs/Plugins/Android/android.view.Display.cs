// Stand-in of Android's android.view.Display: fills display metrics for a 320 dpi (xhdpi) screen.
namespace android.view
{
	public class Display
	{
		const float DPI = 320f;

		public void getMetrics(android.util.DisplayMetrics outMetrics)
		{
			outMetrics.xdpi = DPI;
			outMetrics.ydpi = DPI;
		}
	}
}
