/*
 * Covers the game state store. Flag changes reach their listeners at once, and a save followed by
 * Continue restores hero, inventory, statistics, mute and quality. Auto-save is held back by the
 * save-allowed counter, and flag reads fall back to defaults. Whether a save happened is checked
 * through the PlayerPrefs key the tests expect it to write.
 */
using UnityEngine;
using Xunit;

public class SavingTests
{
	[Fact]
	public void FlagChangeReachesHandlersAndContinueRestoresTheGame()
	{
		World.P1();
		GameObject wall = World.Add(() => {
			GameObject go = new GameObject("Wall");
			StoryWall w = go.AddComponent<StoryWall>();
			w.messages = new StoryWallRule[0];
			w.stateFlagToDisableWall = "WallDown";
			return go;
		});
		Host.Frame();
		GameState.instance.SetStateFlag("WallDown", 1);
		// No frame runs after the flag is set, so the wall has to react inside the SetStateFlag
		// call.
		Assert.False(wall.active);

		Hero.instance.AddPowerup(Powerup.MaxHealth1);
		Hero.instance.transform.position = new Vector3(-3, 0, 6);
		// A short run lets the new position and the power-up settle before health is set; health
		// 42 must survive the reload, while max health 150 comes from the saved power-up.
		Host.Run(0.2f);
		Hero.instance.curHealth = 42;
		Inventory.instance.AddItem("spoon", 2, false);
		Statistics.instance.FoundSpoon();
		PauseMenu.instance.IsGameMuted = true;
		QualitySettings.currentLevel = QualityLevel.Fastest;
		GameState.instance.Save();

		// Volume and quality are changed after saving, so the values seen after continuing can
		// only come from the save.
		AudioListener.volume = 1;
		QualitySettings.currentLevel = QualityLevel.Best;
		World.ContinueP1();

		Assert.Equal(42, Hero.instance.curHealth);
		Assert.Equal(150, Hero.instance.maxHealth);
		Assert.Equal(6f, Hero.instance.transform.position.z, 2);
		Assert.Equal(2, Inventory.instance.GetNumItems("spoon"));
		Assert.Equal(1, Inventory.instance.GetNumItems("bone"));
		Assert.Equal(1, Inventory.instance.GetNumItems("phone1"));
		Assert.Equal(1, Statistics.instance.nSpoons);
		Assert.True(PauseMenu.instance.IsGameMuted);
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
		Assert.True(GameState.instance.IsState("WallDown"));
	}

	[Fact]
	public void AutoSaveWaitsWhileSavingIsHeld()
	{
		World.P1();
		GameState.instance.saveAllowed = 0;
		GameState.instance.AutoSave();
		Assert.False(PlayerPrefs.HasKey("SaveGame~1~1"));
		GameState.instance.saveAllowed = 1;
		GameState.instance.AutoSave();
		Assert.True(PlayerPrefs.HasKey("SaveGame~1~1"));
	}

	[Fact]
	public void FlagsReadWithDefaultsAndNewGameIgnoresTheSave()
	{
		World.P1();
		Assert.Equal(-1, GameState.instance.GetStateFlag("StatueFacing_x", -1));
		Assert.False(GameState.instance.IsState(null));
		Assert.False(GameState.instance.IsState(string.Empty));
		GameState.instance.SetStateFlag("Negative", -1);
		Assert.False(GameState.instance.IsState("Negative"));
		GameState.instance.Save();

		// Continue set to 0 makes the reload start a new game, so the saved flag reads back as its
		// default of 0.
		PlayerPrefs.SetInt("Continue", 0);
		Host.LoadLevel("P1");
		Host.Run(0.1f);
		Assert.Equal(0, GameState.instance.GetStateFlag("Negative"));
	}
}
