// The engine's part: loads scene 0 and plays one session with its own input, printing what the scripts did.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	// A button's frame, where a scene loads at its end, then the next one.
	static void Step(string what)
	{
		// Two frames of 0.1 s each: a load queued by the button runs at the end of the first, and
		// the new scene's scripts, woken after it is built, get Start and Update in the second.
		Engine.Run(0.2f);
		Console.WriteLine("> " + what);
	}

	static void ShowLevels()
	{
		var s = Scenes.Selection;
		// Prints each level as its number and either :locked, when its lock shows, or the count of
		// shown stars (the first child of each of its three slots), for example 1:3* 2:1*
		// 4:locked.
		Console.WriteLine(string.Join(" ", Enumerable.Range(0, Scenes.Levels).Select(i => (i + 1) + (s.Locks[i].activeInHierarchy ? ":locked"
			: ":" + Enumerable.Range(0, 3).Count(m => s.Stars[i].transform.GetChild(m).GetChild(0).gameObject.activeInHierarchy) + "*"))));
	}

	static void DrawLine(params int[] xs)
	{
		Input.mouseHeld = true;
		foreach (var x in xs) {
			Input.mousePosition = new Vector3(x, 200 - x / 4, 0);
			Engine.Run();
		}
		Input.mouseHeld = false;
		Step("line drawn");
		// The finished stroke is the first child of the drawing object.
		var line = Scenes.Draw.transform.GetChild(0);
		Console.WriteLine($"vertices {line.GetComponent<LineRenderer>().positionCount}, collider points {line.GetComponent<PolygonCollider2D>().points.Length}, ink {Scenes.Glass.BarPercentage.text}");
	}

	static void Main()
	{
		// Without the builder, the queued load would build no objects.
		SceneManager.sceneBuilder = Scenes.Build;
		Application.LoadLevel(0);
		Step("menu");
		ShowLevels();
		Scenes.Selection.StartLevel(2);
		Step("level 2 asked for: scene " + Application.loadedLevel);
		Scenes.Selection.StartLevel(1);
		Step("level 1 started");
		Console.WriteLine(Scenes.Mission.LevelText.text);
		DrawLine(100, 150, 200, 250, 300);
		Engine.Run(0.5f);
		Console.WriteLine($"cubes shown {Scenes.Mission.cubes[0].activeInHierarchy}, glass gravity {Scenes.Glass.GetComponent<Rigidbody2D>().gravityScale}");
		// Nothing simulates physics, so the cubes' entries into the glass are sent by hand, one
		// more than CubesToFill.
		foreach (Transform cube in Enumerable.Range(0, Scenes.Glass.CubesToFill + 1).Select(Scenes.Mission.cubes[0].transform.GetChild))
			Scenes.Glass.gameObject.SendMessage("OnTriggerEnter2D", cube.GetComponent<Collider2D>());
		Engine.Run(4);
		Console.WriteLine($"> glass filled: complete panel {Scenes.Glass.LevelCompletePanel.activeInHierarchy}, stars {PlayerPrefs.GetInt("Stars1")}, stars shown {Scenes.Glass.LevelCompletionStars.Count(s => s.activeInHierarchy)}");
		Scenes.Mission.Next();
		Step("next");
		Console.WriteLine(Scenes.Mission.LevelText.text);
		DrawLine(100, 400);
		for (int i = 0; i < 12; i++) {
			Engine.Run(1);
			Console.WriteLine($"countdown {(Scenes.Glass.timer.activeInHierarchy ? Scenes.Draw.TimeText.text : "-")}, game over panel {Scenes.Glass.GameOverPanel.activeInHierarchy}");
		}
		Scenes.Mission.Home();
		Step("home");
		ShowLevels();
		Scenes.Selection.AudioToggle();
		Console.WriteLine("sound toggled: volume " + AudioListener.volume);
		Scenes.Selection.QuitGame();
	}
}
