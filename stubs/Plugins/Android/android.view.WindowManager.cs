// Stand-in of Android's android.view.WindowManager: the way to the default display.
namespace android.view
{
	public class WindowManager
	{
		public Display getDefaultDisplay()
		{
			return new Display();
		}
	}
}
