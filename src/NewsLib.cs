/*
 * Shows and hides a Java-side view on demand. The Java object is built lazily with the current
 * activity on the first show. IsAdvShow stops repeated show or hide calls from reaching Java.
 * NewsRelease frees the object so that a later show builds a new one.
 */
using UnityEngine;

public class NewsLib{

	private string mClassPath = "priritec.melretor.news_lib.priritecAdvPop" ;
	private string mMethodShowName = "adv_view" ;
	private string mMethodHideName = "adv_view_off" ;
	private string mMethodRelName = "freeAdvView" ;
	private AndroidJavaObject mJavaClass = null; // JavaClassのインスタンス

	public NewsLib(){

	}
	public void NewsShow(){
		if (this.mJavaClass == null) {
			this.mJavaClass = new AndroidJavaObject (mClassPath, Util.GetCurrentActivity());
			// A freshly built object starts hidden, so the show call below always goes through.
			this.IsAdvShow = false;
		}
		if (this.IsAdvShow == true)return;


			this.mJavaClass.Call (mMethodShowName,0,Screen.height);
		this.IsAdvShow = true;
	}

	public void NewsHide(){
		if (this.mJavaClass == null)
			return;
		if (this.IsAdvShow == false)
			return;

		this.mJavaClass.Call (mMethodHideName);
		this.IsAdvShow = false;
	}

	public void NewsRelease(){
		if (this.mJavaClass == null)
			return;

		// Frees the native view, then drops the reference, so the next NewsShow builds a new
		// object.
		this.mJavaClass.Call (mMethodRelName);
		this.mJavaClass = null;
	}

	bool IsAdvShow;

}
