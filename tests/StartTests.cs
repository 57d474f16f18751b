/*
 * Walks the game from the preloader splash through the introduction cutscene and main menu into
 * P1, and also loads the ending. Splash resets the host, clears the logged analytics events and
 * the cached game variables, sets the page URL and registers the levels before loading the
 * preloader, so each test starts from the same state. Assertions read the last drawn screen, the
 * external calls the host recorded and the name of the loaded level.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	static void Splash(string url)
	{
		Host.Reset();
		Playtomic.Log.Events.Clear();
		PlaytomicGameVarStorage.vars = null;
		Application.absoluteURL = url;
		Levels.Register();
		Host.LoadLevel("Preloader");
	}

	static void RunWhile(string level)
	{
		// Steps frames until the level changes, capped at 3600 frames so the loop always ends.
		for (int i = 0; i < 3600 && Application.loadedLevelName == level; i++)
			Host.Frame();
	}

	[Fact]
	public void SplashShowsTheSponsorAndLoadsTheIntroduction()
	{
		Splash("http://www.portal.example/games/plum.html");
		Host.Run(1.15f);
		Assert.Contains(Host.LastScreen, e => e.Kind == "Button" && e.Image == "sponsor_logo" && e.Rect.x == 412 && e.Rect.y == 334);
		Assert.InRange(Camera.main.backgroundColor.g, 0.33f, 0.4f);
		Assert.DoesNotContain(Host.LastScreen, e => e.Image == "cursor");
		// With a hot point of 4, 8 and the mouse at 512, 384, the cursor image is drawn at 508,
		// 376, offset back by the hot point.
		GameObject.Find("Daltavik").GetComponent<MouseCursor>().cursorHotPoint = new Vector2(4, 8);
		Host.SetMouse(512, 384);
		Host.Frame();
		Assert.Contains(Host.LastScreen, e => e.Kind == "Label" && e.Image == "cursor" && e.Rect.x == 508 && e.Rect.y == 376);
		Assert.False(Screen.showCursor);

		Host.QueueClick("sponsor_logo");
		Host.Frame();
		Assert.Contains("CustomMetric VisitSponsor p1", Playtomic.Log.Events);
		// For this page host the link carries network=external and the host as site; the web
		// player opens it with a single script call.
		Assert.Equal("ExternalEval: window.open('http://www.sponsor-one.example/?network=external&game=curse_of_plum_mountain&site=www.portal.example','_blank')", Assert.Single(Host.External));
		Host.Run(1);
		Assert.Equal("Preloader", Application.loadedLevelName);
		Host.Run(0.3f);
		Assert.Equal("Introduction", Application.loadedLevelName);
		Assert.True(Screen.showCursor);
	}

	[Fact]
	public void InternalHostIsMarkedAndADesktopPlayerOpensTheLinkItself()
	{
		Splash("http://www8.sponsor-two.example/plum/index.html");
		// On a desktop player the same link goes through OpenURL instead of a script call, and
		// this host gives network=internal.
		Application.platform = RuntimePlatform.WindowsPlayer;
		Host.QueueClick("sponsor_logo");
		Host.Frame();
		Assert.Equal("OpenURL: http://www.sponsor-one.example/?network=internal&game=curse_of_plum_mountain&site=www8.sponsor-two.example", Assert.Single(Host.External));
	}

	[Fact]
	public void CutsceneTellsTheStoryAndReachesTheMainMenu()
	{
		World.Load("Introduction");
		Host.Run(0.5f);
		// The first label is read while its text is still being revealed: it is 5 to 30 characters
		// long and, given the argument order of StartsWith, a prefix of the full opening line.
		string shown = Host.LastScreen.Find(e => e.Kind == "Label").Text;
		Assert.InRange(shown.Length, 5, 30);
		Assert.StartsWith(shown, "One year ago today, my husband died of fright.");
		Animation husband = GameObject.Find("DeadHusband").animation;
		Assert.True(husband.IsPlaying("run"));
		Host.Run(4.5f);
		Assert.True(husband.IsPlaying("die"));
		Assert.True(Host.Shows("Nobody knows why."));
		Host.Run(8.5f);
		GrayscaleEffect gray = Camera.main.GetComponent<GrayscaleEffect>();
		Assert.True(gray.enabled);
		// The grayscale ramp is part way up 13.5 seconds in and reaches 1 about 3.5 seconds later.
		Assert.InRange(gray.rampOffset, 0.1f, 0.5f);
		Host.Run(3.5f);
		Assert.Equal(1f, gray.rampOffset, 2);
		RunWhile("Introduction");
		Assert.True(Host.Shows("Loading..."));
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ClickSkipsTheCutsceneToLoading()
	{
		World.Load("Introduction");
		Host.Run(1);
		// A click queued with empty text skips the cutscene straight to loading within one frame.
		Host.QueueClick(string.Empty);
		Host.Frame();
		Assert.True(Host.Shows("Loading..."));
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void MenuRisesOffersItsButtonsAndNewGameLoadsP1()
	{
		Splash("http://www.portal.example/plum.html");
		Host.Run(2.4f);
		Host.QueueClick(string.Empty);
		Host.Run(1);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(Host.Shows("The Curse of Plum Mountain"));
		Assert.False(Host.Shows("New Game"));
		float low = Camera.main.transform.position.y;
		Host.Run(3);
		Assert.True(Camera.main.transform.position.y > low + 2);
		// With no save yet, Continue is drawn as a box rather than a button, so it cannot be
		// clicked.
		Assert.Contains(Host.LastScreen, e => e.Kind == "Box" && e.Text == "Continue");
		Assert.DoesNotContain(Host.LastScreen, e => e.Kind == "Button" && e.Text == "Continue");

		Host.QueueClick("More Games");
		Host.Frame();
		Assert.Contains("CustomMetric VisitSponsor p1", Playtomic.Log.Events);
		Host.QueueClick("New Game");
		Host.Run(0.1f);
		// A new game logs View before Play, and sets Continue to 0 so that P1 starts fresh.
		Assert.Equal(new[] { "View", "Play" }, Playtomic.Log.Events.Where(e => e == "View" || e == "Play"));
		Assert.Equal(0, PlayerPrefs.GetInt("Continue", -1));
		Assert.True(Host.Shows("Loading..."));
		Host.Run(1.2f);
		Assert.Equal("P1", Application.loadedLevelName);
	}

	[Fact]
	public void ContinueShowsOnceASaveExistsAndLoadsP1()
	{
		World.P1();
		GameState.instance.Save();
		Host.LoadLevel("MainMenu");
		Host.Run(4);
		Host.QueueClick("Continue");
		Host.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("Continue"));
		Host.Run(1.3f);
		Assert.Equal("P1", Application.loadedLevelName);
	}

	[Fact]
	public void EndingScoresThePreviewAddsTheGameVarsTextAndShowsTheSponsor()
	{
		string vars = Path.GetTempFileName();
		File.WriteAllText(vars, "GameOverText=Part 2 is on its way!\n");
		Environment.SetEnvironmentVariable("PLAYTOMIC_GAMEVARS", vars);
		try {
			Splash("http://www.portal.example/plum.html");
			Host.Run(2.4f);
			// These values feed the score line: 7 points, flags for secrets 2 and 5 giving 2 of 5,
			// and 4 spoons.
			PlayerPrefs.SetInt("PreviewHeroPointsEarned", 7);
			PlayerPrefs.SetInt("PreviewSecret2", 1);
			PlayerPrefs.SetInt("PreviewSecret5", 1);
			PlayerPrefs.SetInt("PreviewSpoonsFound", 4);
			Host.LoadLevel("Ending");
			Host.Run(11);
			Assert.True(Host.Shows("Our soup was made"));
			Assert.True(GameObject.Find("DeadHusband").animation.IsPlaying("die"));
			Host.Run(27);
			Assert.InRange(GameObject.Find("Hero").transform.position.x, 1.5f, 2.5f);
			Assert.False(Host.Shows("sponsor_logo"));
			Host.Run(16);
			// The text from the game variables file follows the score after a blank line.
			Assert.True(Host.Shows("Score: 7/13  Secrets: 2/5  Spoons: 4/10\n\nPart 2 is on its way!"));
			Assert.Contains(Host.LastScreen, e => e.Kind == "Button" && e.Image == "sponsor_logo");
		} finally {
			Environment.SetEnvironmentVariable("PLAYTOMIC_GAMEVARS", null);
			File.Delete(vars);
		}
	}
}
