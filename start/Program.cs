// The start program: boots the game as its first scene does, logs in (as a guest unless the first step
// names the other login button), then does each step given on the command line and prints the screen.
//   dotnet run --project start -- [FB_Login|Guest_Login] [step ...]
// Steps: a tap on an object by name (a GuiButton is named after its ButtonType, e.g. tapToPlay),
// tap (on the screen), swipe:left|right|up|down, wait:seconds, hit:name (a collision of the player),
// put:name[:count] (objects of that name stand 10 units ahead of the player), tilt:x (the phone tilted sideways,
// in g), key:Escape, resume (the player leaves the app and comes back). A tap reaches only what shows. When the
// game quits, the program ends.
// PlayerPrefs and the back end's rows persist in run/ unless PLAYERPREFS_FILE / PARSE_DATA_FILE say otherwise.
using System;
using System.IO;
using System.Linq;

public static class Program
{
	public static int Main(string[] args)
	{
		Directory.CreateDirectory("run");
		foreach (var (name, file) in new[] { ("PLAYERPREFS_FILE", "run/playerprefs.json"), ("PARSE_DATA_FILE", "run/backend.json") })
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)))
				Environment.SetEnvironmentVariable(name, Path.GetFullPath(file));
		Host.Boot();
		System.Console.WriteLine(Host.Show());
		var steps = args.ToList();
		if (steps.Count == 0 || (steps[0] != "FB_Login" && steps[0] != "Guest_Login"))
			steps.Insert(0, "Guest_Login");
		foreach (string step in steps)
		{
			System.Console.WriteLine("> " + step);
			Host.Do(step);
			if (UnityEngine.Engine.QuitRequested)
				break;	// the game has quit: the app has closed
			System.Console.WriteLine(Host.Show());
		}
		return 0;
	}
}
