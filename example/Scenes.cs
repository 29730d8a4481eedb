// The two scenes' objects as the Unity editor would hold them, built in code when the engine loads a
// scene, with the public fields set in the inspector's place. Art is blank placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The static fields point at the objects of the latest build; after another load, the old scene's
/// objects are destroyed and test false.
/// </summary>
public static class Scenes
{
	public const int Levels = 13;
	public static UiFun Menu;
	public static LevelSelection Selection;
	public static MissionManagement Mission;
	public static DrawLine2D Draw;
	public static IsLevelCompleted Glass;
	public static GameObject Guard;

	/// <summary>
	/// Index 0 builds the menu, and any other index builds the same level scene.
	/// </summary>
	public static void Build(int scene)
	{
		if (scene == 0)
			BuildMenu();
		else
			BuildLevel();
	}

	/// <summary>
	/// During a load, Wake does nothing until the builder returns, so every field set below is in
	/// place before any Awake, as the inspector would have it.
	/// </summary>
	static GameObject New(string name, Transform parent = null, bool active = true)
	{
		var obj = new GameObject { name = name };
		obj.transform.SetParent(parent);
		obj.SetActive(active);
		return obj;
	}

	static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
	{
		return New(name, parent, active).AddComponent<T>();
	}

	static GameObject[] Many(string name, int count, Transform parent = null, bool active = true)
	{
		return Enumerable.Range(1, count).Select(i => New(name + i, parent, active)).ToArray();
	}

	static void BuildMenu()
	{
		// The analytics object survives loads, so a new one is made only when none is alive; one
		// destroyed by Engine.Reset tests false and is replaced.
		if (!GoogleAnalytics.instance)
			Object.DontDestroyOnLoad(Add<GoogleAnalytics>("GoogleAnalytics").gameObject);
		Menu = Add<UiFun>("Menu");
		Selection = Add<LevelSelection>("LevelSelection");
		Selection.BGMusic = New("BgMusic");
		Selection.BGMusic.AddComponent<AudioSource>();
		Selection.LoadingScreen = New("LoadingScreen", null, false);
		Selection.soundOn = New("SoundOn");
		Selection.soundOff = New("SoundOff");
		// Level buttons start hidden and not interactable, and the level list is left to show and
		// enable them.
		Selection.Levels = Many("Level", Levels, Selection.transform, false);
		foreach (var level in Selection.Levels)
			level.AddComponent<Button>().interactable = false;
		// Each level gets its lock as child 0 and its stars row as child 1; each row holds three
		// slots, each with one hidden star.
		Selection.Locks = Selection.Levels.Select(level => New("Lock", level.transform)).ToArray();
		Selection.Stars = Selection.Levels.Select(level => New("Stars", level.transform)).ToArray();
		foreach (var row in Selection.Stars)
			foreach (var slot in Many("Slot", 3, row.transform))
				New("Star", slot.transform, false);
	}

	static void BuildLevel()
	{
		Mission = Add<MissionManagement>("MissionManagement");
		Mission.BgMusic = new AudioClip();
		Mission.LevelText = Add<Text>("LevelText");
		Mission.MissionStuff = Many("Mission", Levels, null, false);
		Mission.cubes = Many("Cubes", Levels, null, false);

		Glass = Add<IsLevelCompleted>("Glass");
		Glass.LastMissionIndex = Levels;
		// The glass and its bottom start at zero gravity, and the tests expect both at 1 once a
		// line is drawn.
		Glass.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
		Glass.Rbies = new[] { Add<Rigidbody2D>("GlassBottom", Glass.transform) };
		Glass.Rbies[0].gravityScale = 0;
		// The cubes field takes an AudioSource.
		Glass.cubes = Glass.gameObject.AddComponent<AudioSource>();
		Glass.Emoji = Add<SpriteRenderer>("Emoji");
		Glass.HappyEmojy = new Sprite();
		Glass.WonderEmojy = new Sprite();
		Glass.LineBar = Add<Image>("LineBar");
		Glass.BarPercentage = Add<Text>("BarPercentage", Glass.LineBar.transform);
		Glass.GamePlaystars = Many("GamePlayStar", 3, Glass.LineBar.transform);
		Glass.LevelText = Mission.LevelText.gameObject;
		// Each cube set gets CubesToFill + 1 tagged cubes with colliders, one more than the fill
		// count.
		foreach (var set in Mission.cubes)
			foreach (var cube in Many("Cube", Glass.CubesToFill + 1, set.transform)) {
				cube.tag = "IceCubes";
				cube.AddComponent<Collider2D>();
			}

		Draw = Add<DrawLine2D>("DrawLine");
		Draw.Pencil = New("Pencil", null, false);
		// The tutorial sits under mission 0, so it shows only while that mission is active.
		Draw.TutorialStuff = Many("Tutorial", 2, Mission.MissionStuff[0].transform);
		Glass.timer = New("Countdown", null, false);
		Draw.TimeText = Add<Text>("TimeText", Glass.timer.transform);

		Guard = New("HintButton");
		Guard.AddComponent<OnMouseOverExample>();
		// The panels are built after LineBar and Guard because Panel reads both.
		Glass.LevelCompletePanel = Panel("LevelCompletePanel");
		Glass.LevelCompletionStars = Many("Star", 3, Glass.LevelCompletePanel.transform, false);
		Glass.GameOverPanel = Panel("GameOverPanel");
	}

	static GameObject Panel(string name)
	{
		// Each panel starts hidden and holds the game-play objects it hides, plus three hidden
		// star slots and three hidden buttons.
		var panel = Add<OnLevelComplete>(name, null, false);
		panel.GamePlay = new[] { Glass.LineBar.gameObject, Guard };
		panel.Stars = Many("StarSlot", 3, panel.transform, false);
		panel.Btns = Many("Button", 3, panel.transform, false);
		panel.Rate = New("Rate", panel.transform, false);
		return panel.gameObject;
	}
}
