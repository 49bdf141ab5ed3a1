/*
 * Calls one static Java method with a fixed code and the billing purchase ID, which is an empty
 * string until Billing has been created; the using block disposes the temporary Java object.
 */
using UnityEngine;

public class Otoiawase {

	const string CLASS_PATH = "priritec.melretor.mail_lib.SendMail";
	const string PROC_METHOD_NAME = "otoiawase";
	public static void OtoiawaseProc(float _yPosRate)
	{
		using (AndroidJavaObject Ajo = new AndroidJavaObject (CLASS_PATH , new object[]{})) {
			Ajo.CallStatic (PROC_METHOD_NAME,  new object[]{ "AD01330000",
															Billing.Instance.GetPurchaseID()});
		}
	}
}
