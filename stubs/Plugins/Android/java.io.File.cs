// Stand-in of Java's java.io.File as Android hands it back: a path.
namespace java.io
{
	public class File
	{
		readonly string path;

		public File(string path)
		{
			this.path = path;
		}

		public string toString()
		{
			return path;
		}
	}
}
