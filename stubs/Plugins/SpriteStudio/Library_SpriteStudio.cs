// Stand-in of the SpriteStudio 5 player's Library_SpriteStudio: the user-data cue an animation key carries.
public static class Library_SpriteStudio
{
	public static class Data
	{
		public class AttributeUserData
		{
			public bool IsNumber { get; set; }
			public bool IsText { get; set; }
			public int Number;
			public string Text;
		}
	}
}
