// Stand-in of the SocialConnector share plug-in, a service stand-in: prints what would be shared.
using UnityEngine;

namespace SocialConnector
{
	public static class SocialConnector
	{
		public static void Share(string text, string url, string textureUrl)
		{
			Engine.Print("share: text=" + text + " url=" + url + " image=" + textureUrl);
		}
	}
}
