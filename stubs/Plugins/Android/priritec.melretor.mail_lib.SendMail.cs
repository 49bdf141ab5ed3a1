// Stand-in of the maker's Java mail helper priritec.melretor.mail_lib.SendMail: prints the inquiry mail.
using UnityEngine;

namespace priritec.melretor.mail_lib
{
	public class SendMail
	{
		public static void otoiawase(string code, string purchaseId)
		{
			Engine.Print("mail: inquiry " + code + " purchase id=" + purchaseId);
		}
	}
}
