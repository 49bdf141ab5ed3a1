/*
 * Abstract message base whose Awake runs the base Awake and then Init, a hook that is empty here
 * for subclasses to override.
 */
using UnityEngine;
using UserLibrary;

namespace UserLibrary
{
	public abstract class AdventureMessage<T> : HpLib_Message<T> where T : SingletonMonoBehaviour<T>
	{
		// Use this for initialization
		protected void Awake ()
		{
			base.Awake ();
			Init ();
		}

		protected virtual void Init()
		{

		}
	}
}
