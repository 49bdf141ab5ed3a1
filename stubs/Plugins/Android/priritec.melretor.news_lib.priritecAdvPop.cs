// Stand-in of the maker's Java news pop-up priritec.melretor.news_lib.priritecAdvPop: prints shown/hidden/released.
using UnityEngine;

namespace priritec.melretor.news_lib
{
	public class priritecAdvPop
	{
		public priritecAdvPop(com.unity3d.player.UnityPlayerActivity activity)
		{
		}

		public void adv_view(int x, int y)
		{
			Engine.Print("news shown");
		}

		public void adv_view_off()
		{
			Engine.Print("news hidden");
		}

		public void freeAdvView()
		{
			Engine.Print("news released");
		}
	}
}
