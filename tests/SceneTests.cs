/*
 * Builds small objects inside the P1 world and checks how they respond to state flags, frames and
 * the hero's movement. The objects are a hint region with a story wall that follows message rules,
 * a particle toggle, a screenshot camera that writes a PNG, the dead husband components, and a
 * mesh whose triangle count is logged. Each object is made inside World.Add, and the test then
 * acts on what it returns.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SceneTests
{
	static StoryWallRule Rule(string flag, string message, bool high, int min)
	{
		return new StoryWallRule { stateFlag = flag, message = message, highPriority = high, minStateValue = min };
	}

	[Fact]
	public void WalkingThroughAHintRegionIntoAStoryWallThatFollowsItsRules()
	{
		World.P1();
		GameObject wall = World.Add(() => {
			Levels.Box("HintRegion", new Vector3(0, 0, 6), new Vector3(6, 3, 4), true).AddComponent<HintRegion>().hintText = "Mind the wall.";
			GameObject go = Levels.Box("StoryWall", new Vector3(0, 0, 14), new Vector3(6, 3, 1), false);
			StoryWall w = go.AddComponent<StoryWall>();
			w.messages = new StoryWallRule[] { Rule("Lit", "The lamp shows a path.", false, 2), Rule("Met", "Christopher said to wait.", true, 1) };
			w.defaultMessage = "A high wall blocks the way.";
			w.stateFlagToDisableWall = "WallDown";
			return go;
		});
		// Holding the vertical axis walks the hero along z, first into the hint region at z 6 and
		// then against the wall at z 14.
		Host.SetAxis("Vertical", 1);
		Host.Run(0.5f);
		Assert.True(Host.Shows("Mind the wall."));
		Host.Run(1);
		Assert.False(Host.Shows("Mind the wall."));
		Assert.True(Host.Shows("A high wall blocks the way."));

		// With Lit at 1, only the Met rule reaches its minimum of 1 (Lit needs 2), so only that
		// rule's message is expected.
		GameState.instance.SetStateFlag("Lit", 1);
		GameState.instance.SetStateFlag("Met", 1);
		Host.Run(0.05f);
		Assert.True(Host.Shows("Christopher said to wait."));
		GameState.instance.SetStateFlag("Lit", 2);
		// Clearing the message first means the next shown message has to come from the wall's
		// rules re-evaluated with Lit at 2.
		MyGUI.instance.ClearMessageText();
		Host.Run(0.05f);
		Assert.True(Host.Shows("The lamp shows a path."));
		Assert.True(Hero.instance.transform.position.z < 14);
		// Setting the disable flag even to 0 takes the wall down, and this happens inside the
		// call.
		GameState.instance.SetStateFlag("WallDown", 0);
		Assert.False(wall.active);
		Host.Run(0.5f);
		Assert.True(Hero.instance.transform.position.z > 14);
	}

	[Fact]
	public void ParticleToggleFollowsItsFlagsAndDeactivationWins()
	{
		World.P1();
		ParticleEmitter emitter = World.Add(() => {
			GameObject go = new GameObject("Torch");
			go.AddComponent<ParticleEmitter>().emit = false;
			ParticleToggle t = go.AddComponent<ParticleToggle>();
			t.stateFlagToActivate = "TorchLit";
			t.stateFlagToDeactivate = "TorchOut";
			return go;
		}).GetComponent<ParticleEmitter>();
		Host.Frame();
		Assert.False(emitter.emit);
		GameState.instance.SetStateFlag("TorchLit", 1);
		Assert.True(emitter.emit);
		// Out is set before Lit is raised again, and the emitter stays off, so deactivation
		// outranks activation.
		GameState.instance.SetStateFlag("TorchOut", 1);
		GameState.instance.SetStateFlag("TorchLit", 2);
		Assert.False(emitter.emit);
	}

	[Fact]
	public void ScreenshotWritesAPngOfItsSizeToTheDataFolder()
	{
		World.P1();
		string dir = Directory.CreateTempSubdirectory().FullName;
		Application.dataPath = dir;
		ScreenShotCam cam = World.Add(() => {
			GameObject go = new GameObject("ScreenShotCam");
			go.AddComponent<Camera>();
			go.AddComponent<Light>();
			ScreenShotCam s = go.AddComponent<ScreenShotCam>();
			s.resWidth = 64;
			s.resHeight = 40;
			s.takeShot = true;
			return go;
		}).GetComponent<ScreenShotCam>();
		Host.Frame();
		byte[] png = File.ReadAllBytes(Path.Combine(dir, "screenshot.png"));
		// Checks the PNG signature and that IHDR is the first chunk; width and height are then
		// read as big-endian 32-bit integers from bytes 16 to 19 and 20 to 23.
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png[0..8]);
		Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(png, 12, 4));
		Assert.Equal(64, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
		Assert.Equal(40, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
		Assert.False(cam.takeShot);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void DeadHusbandSinksTurnsToANearHeroAndResurrectsUnderAPulsingLight()
	{
		World.P1();
		GameObject husband = World.Add(() => {
			GameObject go = new GameObject("DeadHusband");
			go.transform.position = new Vector3(10, 4, 0);
			go.AddComponent<CharacterController>();
			Levels.Anim(go, "die:2", "idle:1:loop");
			go.AddComponent<Tweak_DeadHusband>();
			go.AddComponent<Tweak_DeadHusbandAnims>();
			go.AddComponent<Light>();
			go.AddComponent<Tweak_DeadHusbandLight>();
			return go;
		});
		Animation anim = husband.animation;
		Host.Frame();
		Assert.Equal(0f, husband.transform.position.y, 3);
		// After one frame the body has dropped from y 4 to 0, and its forward axis points mostly
		// up with a slight lean towards negative x.
		Assert.True(husband.transform.forward.x < -0.05f && husband.transform.forward.y > 0.9f);
		Host.Run(0.5f);
		Assert.True(anim.IsPlaying("resurrect"));
		// Between 0.5 and 1.2 seconds the resurrect clip gives way to idle, while the light's red
		// channel rises from about 0.5 to 0.8.
		Assert.Equal(1f, anim["resurrect"].time, 1);
		Assert.Equal(0.5f, husband.light.color.r, 1);
		Host.Run(0.7f);
		Assert.True(anim.IsPlaying("idle") && !anim.IsPlaying("resurrect"));
		Assert.Equal(0.8f, husband.light.color.r, 1);

		Hero.instance.transform.position = new Vector3(60, 0, 0);
		Host.Frame();
		Assert.True(husband.transform.forward.x < -0.05f);
	}

	[Fact]
	public void SkirtFixCountsTheMeshTriangles()
	{
		World.P1();
		World.Add(() => {
			GameObject go = new GameObject("Heroine");
			Mesh mesh = go.AddComponent<SkinnedMeshRenderer>().sharedMesh;
			mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
			go.AddComponent<Tweak_HeroineSkirtFix>();
			return go;
		});
		// Six indices make two triangles, three indices each.
		Assert.True(Host.Logged("There are 2 triangles!"));
	}
}
