using System;
using System.Globalization;
using System.Linq;
using System.Text;
using OHM.UnityToolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene, then runs one typed command a line and prints what the screen
/// would show. GAME_SAVE_DIR, when set, is the folder of the save file.
/// </summary>
public static class Program
{
	public const float FrameTime = 1f / 60f;

	public static void Main()
	{
		string saveDir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
		if (!string.IsNullOrEmpty(saveDir))
		{
			StandIn.SetPersistentDataPath(saveDir);
		}
		Scene scene = Scene.Build();
		StandIn.Frame(FrameTime);
		Console.Write(Screen(scene));

		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			if (line.Trim().Length > 0)
			{
				Console.WriteLine("> " + line.Trim());
				Console.Write(Run(scene, line));
			}
		}
	}

	/// <summary>Runs one command and returns the screen after it, or names a command it cannot read.</summary>
	public static string Run(Scene scene, string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
		bool numeric = numbers.All(n => !float.IsNaN(n));
		if (words.Length == 3 && words[0] == "tap" && numeric)
		{
			Drag(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[0], numbers[1]));
		}
		else if (words.Length == 5 && words[0] == "drag" && numeric)
		{
			Drag(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[2], numbers[3]));
		}
		else if (words.Length == 2 && words[0] == "click")
		{
			Button button = UnityEngine.Object.FindObjectsOfType<Button>().LastOrDefault(b => b.name == words[1]);
			if (button == null)
			{
				return "no active button " + words[1] + "\n";
			}
			Drag(button.transform.position, button.transform.position);
		}
		else if (words.Length == 2 && words[0] == "wait" && numeric)
		{
			Wait(numbers[0]);
		}
		else
		{
			return "cannot read: " + line.Trim() + "\n";
		}
		return Screen(scene);
	}

	/// <summary>Press, move over a few frames, release.</summary>
	public static void Drag(Vector2 from, Vector2 to)
	{
		for (int i = 0; i <= 5; i++)
		{
			StandIn.SetMouse(from + (to - from) * (i / 5f), true);
			StandIn.Frame(FrameTime);
		}
		StandIn.SetMouse(to, false);
		StandIn.Frame(FrameTime);
	}

	public static void Wait(float seconds)
	{
		for (float t = 0; t < seconds - FrameTime * 0.5f; t += FrameTime)
		{
			StandIn.Frame(FrameTime);
		}
	}

	public static string Screen(Scene scene)
	{
		StringBuilder screen = new StringBuilder();
		screen.AppendLine("menus: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<UIMenuBase>().Select(m => m.name)));
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			screen.AppendLine("  " + text.name + ": " + text.text);
		}
		foreach (TextMeshPro text in UnityEngine.Object.FindObjectsOfType<TextMeshPro>())
		{
			screen.AppendLine("  " + text.name + ": " + text.text);
		}
		Character character = scene.CoreGame.Character;
		TileZone tile = character.TileHandler == null ? null : character.TileHandler.LastTile;
		screen.AppendLine(string.Format(CultureInfo.InvariantCulture,
			"character: {0} alive {1} score {2} fire {3}\ntile: {4}, timeScale {5}, paused {6}, resuming {7}, game-over area {8:F2}, tiles {9}",
			character.transform.position, character.Alive, character.scorer.Score, character.scorer.OnFire,
			tile == null ? "none" : tile.tile.name, Time.timeScale, scene.CoreGame.pauseController.Paused,
			scene.CoreGame.pauseController.Resuming, UnityEngine.Object.FindObjectOfType<GameOverArea>().transform.position.y,
			UnityEngine.Object.FindObjectsOfType<TileZone>().Length));
		return screen.ToString();
	}
}
