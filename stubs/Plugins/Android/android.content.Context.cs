// Stand-in of Android's android.content.Context: the application context handed back to Android calls.
namespace android.content
{
	public class Context
	{
	}
}
