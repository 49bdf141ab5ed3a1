// Stand-in of the maker's EULA plug-in priritecEulaUnity: the EULA's version and the player's agreement.
// The agreed version is kept in a small file under Application.persistentDataPath.
using System.IO;
using UnityEngine;

public class priritecEulaUnity : MonoBehaviour
{
	/// <summary>The EULA's current version; a new one asks for agreement again.</summary>
	const string VERSION = "1.0";
	const string AGREED_FILE = "priritecEula.txt";

	string agreedVersion;

	static string AgreedPath { get { return Path.Combine(Application.persistentDataPath, AGREED_FILE); } }

	public void eulaInit()
	{
		agreedVersion = File.Exists(AgreedPath) ? File.ReadAllText(AgreedPath).Trim() : "";
	}

	public void eulaView()
	{
		Engine.Print("eula shown");
	}

	/// <summary>True while the current version still needs the player's agreement.</summary>
	public bool eulaCheck()
	{
		return agreedVersion != VERSION;
	}

	public void eulaCheckOK()
	{
		agreedVersion = VERSION;
		File.WriteAllText(AgreedPath, VERSION);
	}

	public string eulaVer()
	{
		return VERSION;
	}
}
