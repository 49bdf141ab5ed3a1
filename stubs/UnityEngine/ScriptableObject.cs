// Stand-in of the Unity engine's ScriptableObject: a data asset (Resources loads it from JSON).
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			var asset = new T();
			Engine.InitSerializedFields(asset, false);
			return asset;
		}
	}
}
