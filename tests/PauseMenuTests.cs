/*
 * Drives the pause menu in the P1 world: each test pauses by Escape or by focus loss, clicks menu
 * entries by their visible text, and asserts on the game's static instances and on what the last
 * drawn screen shows. The first test also saves and continues, so the chosen options must outlive
 * a reload. The last test steers the site-lock label through the page URL, the viral-mode switch
 * and the platform.
 */
using UnityEngine;
using Xunit;

public class PauseMenuTests
{
	/// <summary>
	/// Queues the click and then runs one frame, because the assertions that follow expect the
	/// click to be handled within that frame.
	/// </summary>
	static void Click(string text)
	{
		Host.QueueClick(text);
		Host.Frame();
	}

	[Fact]
	public void EscapePausesAndOptionsTakeEffectAndAreSaved()
	{
		World.P1();
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.True(PauseMenu.instance.IsGamePaused);
		Assert.Equal(0, Time.timeScale);

		GameObject fps = GameObject.Find("FPS");
		GameObject projector = GameObject.Find("Hero").transform.Find("blob shadow projector").gameObject;
		Click("Mute Audio");
		Click("Show FPS Counter");
		Click("Auto-Lower Graphics When Necessary");
		Click("Slow");
		Click("Fastest");
		// After these clicks the projector is still active; it only goes inactive once Good is
		// chosen below.
		Assert.Equal(0, AudioListener.volume);
		Assert.True(fps.GetComponent<GUIText>().enabled);
		Assert.True(fps.GetComponent<HUDFPS>().AutoDegrade);
		Assert.Equal(5f, MyGUI.instance.messageMinDuration);
		Assert.True(projector.active);
		Click("Good");
		Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
		Assert.False(projector.active);

		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.False(PauseMenu.instance.IsGamePaused);
		Assert.Equal(1, Time.timeScale);
		GameState.instance.Save();

		// The quality level is forced to Fastest before continuing, so the inactive projector
		// after the reload has to come from the saved Good setting.
		QualitySettings.currentLevel = QualityLevel.Fastest;
		World.ContinueP1();
		Assert.True(GameObject.Find("FPS").GetComponent<GUIText>().enabled);
		Assert.Equal(5f, MyGUI.instance.messageMinDuration);
		Assert.False(GameObject.Find("Hero").transform.Find("blob shadow projector").gameObject.active);
	}

	[Fact]
	public void FocusLossPausesAndPagesReachCreditsHardwareAndSuddenDeath()
	{
		World.P1();
		Host.Focus(false);
		Host.Frame();
		Assert.True(PauseMenu.instance.IsGamePaused);
		Click("Credits");
		Assert.True(Host.Shows("Bluefin Studio is:"));
		Click("Help");
		Assert.True(Host.Shows("Use WASD"));
		Click("Show Hardware Information");
		Host.Frame();
		Assert.True(Host.Shows("Game version:1.0"));
		Assert.True(Host.Shows("Unity player version"));
		Click("Options");
		Click("Help");
		Click("Get Un-Stuck");
		Click("Sudden Death Fix");
		Assert.False(PauseMenu.instance.IsGamePaused);
		Host.Frame();
		Assert.True(Hero.instance.IsDead());
		Assert.True(Host.Shows("You Have Died"));
	}

	[Fact]
	public void SiteLockShowsOnlyInAWebPlayerOnAnotherSite()
	{
		World.P1();
		Application.absoluteURL = "http://games.other.example/plum.html";
		Host.Frame();
		Assert.False(Host.Shows("ONLY PLAYABLE"));
		// The label stays hidden while viral mode is on, so viral mode is turned off before the
		// foreign URL can show it.
		PauseMenu.instance.IsViralMode = false;
		Host.Frame();
		Assert.True(Host.Shows("ONLY PLAYABLE"));
		Application.absoluteURL = "http://www.flashgamelicense.com/view/plum.html";
		Host.Frame();
		Assert.False(Host.Shows("ONLY PLAYABLE"));
		Application.absoluteURL = "http://games.other.example/plum.html";
		// This is the same foreign URL as before, but on a desktop platform the label is expected
		// to stay hidden.
		Application.platform = RuntimePlatform.WindowsPlayer;
		Host.Frame();
		Assert.False(Host.Shows("ONLY PLAYABLE"));
	}
}
