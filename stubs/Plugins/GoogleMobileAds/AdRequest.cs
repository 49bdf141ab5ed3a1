// Stand-in of the Google Mobile Ads plug-in's AdRequest: an ad request, which carries nothing here.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		AdRequest() { }

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}
}
