/*
 * Tests mouse picking in the P1 world. The pointer is placed over an object's screen position, and
 * the left button is pressed and released in separate frames. The tests then assert on the hover
 * colour of the material, the target selected in the GUI, and the description and usage buttons it
 * draws. Distance is varied by moving the hero or by shrinking the use distance.
 */
using UnityEngine;
using Xunit;

public class PickingTests
{
	static void PointAt(GameObject go)
	{
		// Aims half a unit above the object's pivot before converting to screen space, so the
		// pointer lands on the object's body rather than its base.
		Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position + new Vector3(0, 0.5f, 0));
		Host.SetMouse(p.x, p.y);
		Host.Frame();
	}

	static void Button(bool down)
	{
		Host.SetMouseButton(0, down);
		Host.Frame();
	}

	[Fact]
	public void HoverGlowsAndClickSelectsWithUsagesWhenCloseEnough()
	{
		World.P1();
		GameObject flower = GameObject.Find("Flower");
		Selectable sel = flower.GetComponent<Selectable>();
		PointAt(flower);
		Assert.Equal(new Color(2.5f, 2.5f, 2.5f), flower.renderer.material.color);
		Button(true);
		Button(false);
		Host.Frame();
		Assert.Same(sel, MyGUI.instance.curSelected);
		Assert.True(Host.Shows("A red flower, growing by the path."));
		Assert.Contains(Host.LastScreen, e => e.Kind == "Button" && e.Text == "Take");

		// Shrinking the use distance to 3 keeps the description but swaps the Take button for a
		// hint to come closer.
		sel.useDistance = 3;
		Host.Frame();
		Assert.True(Host.Shows("(Get Closer To Use.)"));
		Assert.DoesNotContain(Host.LastScreen, e => e.Text == "Take");

		GameObject bone = (GameObject)Object.Instantiate(Hero.instance.lootProfiles[0].template, new Vector3(-1, 0, 3), Quaternion.identity);
		PointAt(bone);
		Button(true);
		Button(false);
		Host.QueueClick("Pick Up");
		Host.Run(1);
		Assert.Equal(1, Inventory.instance.GetNumItems("bone"));
		Assert.False(bone);
	}

	[Fact]
	public void GlowAndSelectionFollowThePointerAndTheDistance()
	{
		World.P1();
		GameObject flower = GameObject.Find("Flower");
		Selectable sel = flower.GetComponent<Selectable>();
		PointAt(flower);
		PointAt(Hero.instance.gameObject);
		Assert.Equal(Color.white, flower.renderer.material.color);

		Button(true);
		// Pressing over the hero and releasing over the flower selects nothing, so a selection
		// needs the press and the release on the same target.
		PointAt(flower);
		Button(false);
		Assert.Null(MyGUI.instance.curSelected);
		MyGUI.instance.SelectTarget(sel);
		Button(true);
		// Dragging to a screen corner before release clears a selection that already exists.
		Host.SetMouse(5, 5);
		Host.Frame();
		Button(false);
		Assert.Null(MyGUI.instance.curSelected);

		MyGUI.instance.SelectTarget(sel);
		Hero.instance.transform.position = new Vector3(2, 0, -6);
		Host.Frame();
		Assert.True(Host.Shows("(Get closer to view.)"));
		Assert.False(Host.Shows("A red flower"));
		Hero.instance.transform.position = new Vector3(2, 0, -38);
		Host.Frame();
		Assert.Same(sel, MyGUI.instance.curSelected);
		Assert.False(Host.Shows("Red Flower"));
		Hero.instance.transform.position = new Vector3(2, 0, -44);
		Host.Frame();
		Assert.Null(MyGUI.instance.curSelected);
	}
}
