// A test for each thing the game does, started where the engine or a button starts it, in the scenes the example builds.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so the constructor resets the static state that the
/// engine, prefs, input and ads keep between tests.
/// </summary>
public class GameTests
{
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Input.mouseHeld = false;
		EventSystem.current.pointerOverUI = false;
		Advertisement.result = ShowResult.Finished;
		// Debug.Log writes to the console, so the stubs' log lines land in output for the Contains
		// checks.
		Console.SetOut(output);
		SceneManager.sceneBuilder = Scenes.Build;
	}

	// A frame in which a button is pressed and the scene loads at its end, then the next frame.
	static void Frames() => Engine.Run(0.2f);

	/// <summary>
	/// The load is only queued here; Frames runs it and then the new scene's Start.
	/// </summary>
	static void Load(int scene)
	{
		Application.LoadLevel(scene);
		Frames();
	}

	/// <summary>
	/// Saves reached as LevelNo before the menu loads, then asks for levelNo and runs the frames of
	/// its load.
	/// </summary>
	static void Level(int levelNo, int reached = 1)
	{
		PlayerPrefs.SetInt("LevelNo", reached);
		Load(0);
		Scenes.Selection.StartLevel(levelNo);
		Frames();
	}

	/// <summary>
	/// Runs one frame per point at height 100, then one frame with the button up to end the stroke.
	/// </summary>
	static void Draw(params int[] xs)
	{
		Input.mouseHeld = true;
		foreach (var x in xs) {
			Input.mousePosition = new Vector3(x, 100, 0);
			Engine.Run();
		}
		Input.mouseHeld = false;
		Engine.Run();
	}

	static LineRenderer Line(int index) => Scenes.Draw.transform.GetChild(index).GetComponent<LineRenderer>();

	/// <summary>
	/// Nothing simulates physics, so trigger messages go straight to the glass for cubes 0 to count
	/// - 1 of set 0.
	/// </summary>
	static void Cubes(string message, int count)
	{
		for (int i = 0; i < count; i++)
			Scenes.Glass.gameObject.SendMessage(message, Scenes.Mission.cubes[0].transform.GetChild(i).GetComponent<Collider2D>());
	}

	static int Shown(params GameObject[] objects) => objects.Count(o => o.activeInHierarchy);

	[Fact]
	public void MenuLogsPlaysTheSavedLevelAndNewWipesProgress()
	{
		PlayerPrefs.SetInt("LevelNo", 3);
		PlayerPrefs.SetInt("Stars1", 3);
		Load(0);
		Assert.Contains("Analytics: screen Menu", output.ToString());
		Scenes.Menu.Play();
		Frames();
		Assert.Equal("Level 3", Scenes.Mission.LevelText.text);
		Scenes.Mission.Home();
		Frames();
		Scenes.Menu.New();
		Frames();
		Assert.Equal("Level 1", Scenes.Mission.LevelText.text);
		// The sum is zero only if both saved values are gone or 0.
		Assert.Equal(0, PlayerPrefs.GetInt("Stars1") + PlayerPrefs.GetInt("NoOfLevelsUnlocked1"));
	}

	[Fact]
	public void LevelListUnlocksReachedLevelsWithTheirStars()
	{
		PlayerPrefs.SetInt("LevelNo", 3);
		PlayerPrefs.SetInt("Stars1", 3);
		PlayerPrefs.SetInt("music", 1);
		Load(0);
		var s = Scenes.Selection;
		// With LevelNo 3, three levels unlock: the first three have their locks hidden, and only
		// those three are interactable.
		Assert.Equal(3, PlayerPrefs.GetInt("NoOfLevelsUnlocked1"));
		Assert.Equal(Scenes.Levels, Shown(s.Levels));
		Assert.Equal(new[] { false, false, false, true }, s.Locks.Take(4).Select(l => l.activeInHierarchy));
		Assert.Equal(3, s.Levels.Count(l => l.GetComponent<Button>().interactable));
		// The expected stars per row are 3 from Stars1, then 1 each for levels 2 and 3, which have
		// no saved stars, and 0 for the locked fourth.
		Assert.Equal(new[] { 3, 1, 1, 0 }, s.Stars.Take(4).Select(row => Enumerable.Range(0, 3).Count(m => row.transform.GetChild(m).GetChild(0).gameObject.activeInHierarchy)));
		// A saved music value of 1 means muted.
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(1, Shown(s.soundOff) - Shown(s.soundOn));
		var music = GameObject.Find("BgMusic");
		Load(1);
		// The menu's music object outlives the load of scene 1.
		Assert.True(music);
		PlayerPrefs.SetInt("ChapterNo", 2);
		PlayerPrefs.SetInt("LevelNo", 4);
		Load(0);
		// Chapter 2's unlock count follows LevelNo, while chapter 1 keeps its 3.
		Assert.Equal(new[] { 3, 4 }, new[] { "NoOfLevelsUnlocked1", "NoOfLevelsUnlocked2" }.Select(k => PlayerPrefs.GetInt(k)));
	}

	[Fact]
	public void StartLevelRefusesALockedLevelAndLoadsAReachedOne()
	{
		Level(3, reached: 2);
		// Level 3 is past the reached level 2, so nothing loads and no loading screen shows.
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(0, Shown(Scenes.Selection.LoadingScreen));
		Scenes.Selection.StartLevel(2);
		// The loading screen and the interstitial show at once, and the level loads on the next
		// frames.
		Assert.Equal(1, Shown(Scenes.Selection.LoadingScreen));
		Assert.Contains("AdMob: interstitial shown", output.ToString());
		Frames();
		Assert.Equal("Level 2", Scenes.Mission.LevelText.text);
		PlayerPrefs.SetInt("ChapterNo", 3);
		Level(1);
		// For level 1, ChapterNo 3 and 4 are expected to load scenes 8 and 13.
		Assert.Equal(8, Application.loadedLevel);
		PlayerPrefs.SetInt("ChapterNo", 4);
		Level(1);
		Assert.Equal(13, Application.loadedLevel);
	}

	[Fact]
	public void AudioToggleMutesUnmutesAndRemembers()
	{
		Load(0);
		Scenes.Selection.AudioToggle();
		// The first toggle mutes and saves 1, and the second unmutes and saves 0.
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Equal(0, Shown(Scenes.Selection.soundOn));
		Scenes.Selection.AudioToggle();
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		Assert.Equal(1, Shown(Scenes.Selection.soundOn) - Shown(Scenes.Selection.soundOff));
	}

	[Fact]
	public void MenuButtonsQuitRateAndGoBackToTheLevel()
	{
		Load(0);
		Scenes.Selection.QuitGame();
		Scenes.Selection.Rateus("market://game");
		// The stub logs come in order: quit, then the interstitial, then the store link opened by
		// Rateus.
		Assert.Contains("Application: quit\nAdMob: interstitial shown\nApplication: open market://game", output.ToString());
		Scenes.Selection.Back();
		Assert.Equal(1, Shown(Scenes.Selection.LoadingScreen));
		Frames();
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void LevelSetUpShowsItsMissionAndMusic()
	{
		Level(1);
		// The level puts its own clip on the music source that survived from the menu.
		Assert.Same(Scenes.Mission.BgMusic, GameObject.Find("BgMusic").GetComponent<AudioSource>().clip);
		Assert.Equal("Level 1", Scenes.Mission.LevelText.text);
		Assert.Equal(1, Shown(Scenes.Mission.MissionStuff));
		Assert.True(Scenes.Mission.MissionStuff[0].activeInHierarchy);
		Assert.Contains("Analytics: screen Playing 1 Level", output.ToString());
	}

	[Fact]
	public void DrawnLineGetsVerticesInkColliderAndDropsTheCubes()
	{
		Level(1);
		Draw(100, 100, 200, 300);
		// The repeated first point adds no vertex, so four points give three vertices.
		Assert.Equal(3, Line(0).positionCount);
		// Ink starts at 100, as the guard test shows; these three vertices leave 97, and two
		// vertices leave 98 there.
		Assert.Equal(97, IsLevelCompleted.LineLimit);
		var points = Line(0).GetComponent<PolygonCollider2D>().points;
		Assert.Equal(5, points.Length);
		// Of the five collider points, point 3 lies colliderThickness above point 1.
		Assert.Equal(points[1].y + Scenes.Draw.colliderThickness, points[3].y, 4);
		Assert.NotNull(Line(0).GetComponent<Rigidbody2D>());
		Assert.Equal(0, Shown(Scenes.Draw.Pencil) + Shown(Scenes.Draw.TutorialStuff));
		Assert.True(MissionManagement.DropCubes);
		// With one unit of ink left, the next stroke stops after its first vertex.
		IsLevelCompleted.LineLimit = 1;
		Draw(400, 500);
		Assert.Equal(1, Line(1).positionCount);
	}

	[Fact]
	public void NoLineStartsOverUiOrOverTheGuard()
	{
		Level(1);
		EventSystem.current.pointerOverUI = true;
		Draw(100, 200);
		EventSystem.current.pointerOverUI = false;
		Scenes.Guard.SendMessage("OnMouseOver");
		Draw(100, 200);
		// No stroke starts over UI or while the pointer is over the guard, so ink stays at 100.
		Assert.Equal(100, IsLevelCompleted.LineLimit);
		Scenes.Guard.SendMessage("OnMouseExit");
		Draw(100, 200);
		Assert.Equal(98, IsLevelCompleted.LineLimit);
	}

	[Fact]
	public void InkBarLosesStarsUnder66And33Percent()
	{
		Level(1);
		// 60 ink gives a 0.6 bar, 60% and two stars; 20 ink gives one star, and completing the
		// level then saves 1 star.
		IsLevelCompleted.LineLimit = 60;
		Engine.Run();
		Assert.Equal(0.6f, Scenes.Glass.LineBar.fillAmount);
		Assert.Equal("60%", Scenes.Glass.BarPercentage.text);
		Assert.Equal(2, Shown(Scenes.Glass.GamePlaystars));
		IsLevelCompleted.LineLimit = 20;
		Engine.Run();
		Assert.Equal(1, Shown(Scenes.Glass.GamePlaystars));
		Cubes("OnTriggerEnter2D", 31);
		Assert.Equal(1, PlayerPrefs.GetInt("Stars1", 1));
	}

	[Fact]
	public void CubesFallAndTheCountdownEndsInGameOver()
	{
		Level(1);
		Draw(100, 200);
		Engine.Run();
		var glass = Scenes.Glass;
		Assert.True(Scenes.Mission.cubes[0].activeInHierarchy);
		// Drawing a line shows the cubes, sets both gravity scales to 1, and shows the wondering
		// emoji.
		Assert.Equal(2, glass.GetComponent<Rigidbody2D>().gravityScale + glass.Rbies[0].gravityScale);
		Assert.Same(glass.WonderEmojy, glass.Emoji.sprite);
		Engine.Run(7);
		// Seven seconds later the countdown reads 3; 3.5 s after that the game is over, with the
		// game over panel shown and the countdown hidden.
		Assert.Equal("3", Scenes.Draw.TimeText.text);
		Assert.True(glass.timer.activeInHierarchy);
		Engine.Run(3.5f);
		Assert.True(IsLevelCompleted.GameOver);
		Assert.Equal(1, Shown(glass.GameOverPanel) - Shown(glass.timer));
	}

	[Fact]
	public void FillingTheGlassInALevelCompletesIt()
	{
		Load(0);
		// Builds the level scene by hand, without StartLevel, where filling the glass must not
		// complete a level.
		Scenes.Build(1);
		Engine.Run();
		Cubes("OnTriggerEnter2D", 31);
		Assert.False(IsLevelCompleted.LevelCompleted);

		Scenes.Selection.StartLevel(1);
		Frames();
		Draw(100, 200);
		Engine.Run(7.5f);
		// Events are counted, not distinct cubes: 30 entries, then an exit and a re-entry of cube
		// 0, stay short, and one more entry of cube 0 completes the level.
		Cubes("OnTriggerEnter2D", 30);
		Cubes("OnTriggerExit2D", 1);
		Cubes("OnTriggerEnter2D", 1);
		Assert.False(IsLevelCompleted.LevelCompleted);
		Cubes("OnTriggerEnter2D", 1);
		var glass = Scenes.Glass;
		Assert.Same(glass.HappyEmojy, glass.Emoji.sprite);
		Assert.Equal(0, Shown(glass.timer, glass.LevelText));
		// Full ink gives 3 stars, and level 2 unlocks and becomes the saved level.
		Assert.Equal(new[] { 3, 2, 2 }, new[] { "Stars1", "NoOfLevelsUnlocked1", "LevelNo" }.Select(k => PlayerPrefs.GetInt(k)));
		Engine.Run(1.3f);
		// The complete panel stays hidden past 1.3 s, then shows its stars one at a time, and the
		// countdown never ends in game over.
		Assert.False(glass.LevelCompletePanel.activeInHierarchy);
		Engine.Run(1.5f);
		Assert.Equal(1, Shown(glass.LevelCompletionStars));
		Engine.Run(11);
		Assert.Equal(3, Shown(glass.LevelCompletionStars));
		Assert.False(glass.GameOverPanel.activeInHierarchy);
	}

	[Fact]
	public void ResultPanelHidesGamePlayThenShowsStarsAndButtons()
	{
		Level(1);
		var panel = Scenes.Glass.GameOverPanel.GetComponent<OnLevelComplete>();
		panel.gameObject.SetActive(true);
		// Showing the panel hides game play at once.
		Assert.Equal(0, Shown(panel.GamePlay));
		Engine.Run(0.2f);
		Assert.Equal(0, Shown(panel.Stars));
		Engine.Run(0.1f);
		// Stars show between 0.2 and 0.3 s after the panel appears, the first button by 2.5 s, and
		// all three buttons by 3.1 s.
		Assert.Equal(3, Shown(panel.Stars));
		Engine.Run(2.1f);
		Assert.Equal(0, Shown(panel.Btns));
		Engine.Run(0.1f);
		Assert.Equal(1, Shown(panel.Btns));
		Engine.Run(0.6f);
		Assert.Equal(3, Shown(panel.Btns));
	}

	[Fact]
	public void LevelButtonsRestartNextRetryRateAndHome()
	{
		Level(2, reached: 2);
		var first = Scenes.Mission;
		first.Restart();
		Frames();
		// Restart reloads the scene, giving a new MissionManagement at the same level.
		Assert.NotSame(first, Scenes.Mission);
		Assert.Equal("Level 2", Scenes.Mission.LevelText.text);
		Scenes.Mission.Retry();
		Frames();
		// Retry from level 2 is expected to play level 1.
		Assert.Equal("Level 1", Scenes.Mission.LevelText.text);
		Cubes("OnTriggerEnter2D", 31);
		Scenes.Mission.Restart();
		Frames();
		Assert.Equal("Level 1", Scenes.Mission.LevelText.text);
		Cubes("OnTriggerEnter2D", 31);
		Scenes.Mission.Next();
		Frames();
		// After a fill, Restart stays on level 1, and Next moves on to level 2.
		Assert.Equal("Level 2", Scenes.Mission.LevelText.text);
		Scenes.Mission.Rate("market://game");
		Assert.Contains("Application: open market://game", output.ToString());
		var music = GameObject.Find("BgMusic");
		Scenes.Mission.Home();
		Frames();
		// Home destroys the music object and returns to scene 0.
		Assert.False(music);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void SkipPlaysAVideoOnTheNewestLevelOnly()
	{
		Level(1);
		Scenes.Mission.ShowUnityAd();
		Frames();
		Assert.Contains("Unity Ads: rewardedVideo Finished", output.ToString());
		// A finished video on the newest level unlocks level 2 and moves to it, while a skipped
		// video unlocks nothing.
		Assert.Equal(new[] { 2, 2 }, new[] { "NoOfLevelsUnlocked1", "LevelNo" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal("Level 2", Scenes.Mission.LevelText.text);
		Advertisement.result = ShowResult.Skipped;
		Scenes.Mission.ShowUnityAd();
		Frames();
		Assert.Equal(new[] { 2, 2 }, new[] { "NoOfLevelsUnlocked1", "LevelNo" }.Select(k => PlayerPrefs.GetInt(k)));
		Scenes.Mission.Retry();
		Frames();
		output.GetStringBuilder().Clear();
		Scenes.Mission.ShowUnityAd();
		Frames();
		// Back on level 1, which is no longer the newest, Skip plays no video but still moves on
		// to level 2.
		Assert.DoesNotContain("Unity Ads", output.ToString());
		Assert.Equal("Level 2", Scenes.Mission.LevelText.text);
		PlayerPrefs.SetInt("ChapterNo", 2);
		Advertisement.result = ShowResult.Finished;
		Level(1);
		Scenes.Mission.ShowUnityAd();
		Assert.Contains("Unity Ads", output.ToString());
		// In chapter 2, only that chapter's count rises, and chapter 1 keeps its 2.
		Assert.Equal(new[] { 2, 2 }, new[] { "NoOfLevelsUnlocked1", "NoOfLevelsUnlocked2" }.Select(k => PlayerPrefs.GetInt(k)));
	}
}
