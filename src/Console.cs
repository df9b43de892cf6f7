using UnityEngine;

/// <summary>
/// The game's debug console (shadows System.Console in the game's scripts). Lines go to the log.
/// </summary>
public class Console
{
	private static Console _instance;

	public static Console instance
	{
		get
		{
			if (_instance == null)
				_instance = new Console();
			return _instance;
		}
	}

	public void AddLine(string line, ConsoleMessageType type)
	{
		if (type == ConsoleMessageType.Error)
			Debug.LogError(line);
		else
			Debug.Log(line);
	}
}
