/*
 * Exercises the inventory: adding, deleting and replacing items, a save reloaded with
 * World.ContinueP1, the delayed count of an item added with its fly-in, and the fold-out list with
 * its item text.
 */
using UnityEngine;
using Xunit;

public class InventoryTests
{
	[Fact]
	public void StacksDeleteReplaceAndSaveRoundTrip()
	{
		World.P1();
		Inventory inv = Inventory.instance;
		inv.AddItem("bone", 25, false);
		Assert.Equal(25, inv.GetNumItems("bone"));
		// The starting items plus 25 bones count as 3 entries, but as 2 once only 3 bones remain,
		// so the large bone count spans more than one entry.
		Assert.Equal(3, inv.GetNumDifferentItems());
		Assert.Equal(22, inv.DeleteItem("bone", 22));
		Assert.Equal(3, inv.GetNumItems("bone"));
		Assert.Equal(2, inv.GetNumDifferentItems());
		// DeleteItem returns how many it removed, capped at what is held: asking for 5 of 3 bones
		// removes 3.
		Assert.Equal(3, inv.DeleteItem("bone", 5));
		Assert.True(inv.ReplaceItem("phone1", "phone2"));
		Assert.False(inv.ReplaceItem("phone1", "phone3"));
		inv.AddItem("flower_red", 3, false);
		GameState.instance.Save();

		World.ContinueP1();
		Assert.Equal(1, Inventory.instance.GetNumItems("phone2"));
		Assert.Equal(3, Inventory.instance.GetNumItems("flower_red"));
		Assert.Equal(2, Inventory.instance.GetNumDifferentItems());
		Assert.True(Inventory.instance.AddItem("spoon", 650, false));
		Assert.Equal(650, Inventory.instance.GetNumItems("spoon"));
	}

	[Fact]
	public void AddedItemFliesInBeforeItCounts()
	{
		World.P1();
		// Without the third argument, the item counts only after its fly-in box has been drawn and
		// a unit has passed.
		Inventory.instance.AddItem("spoon", 1);
		Assert.Equal(0, Inventory.instance.GetNumItems("spoon"));
		Host.Frame();
		Assert.Contains(Host.LastScreen, e => e.Kind == "Box" && e.Text == "spoon");
		Host.Run(1);
		Assert.Equal(1, Inventory.instance.GetNumItems("spoon"));
	}

	[Fact]
	public void FoldOutListPagesAndSelectsWithItemText()
	{
		World.P1();
		Hero.instance.curPotions = 7;
		Inventory.instance.AddItem("bottle_full", 1, false);
		for (int i = 0; i < 10; i++)
			Inventory.instance.AddItem("spoon", 10, false);
		Host.PressKey(KeyCode.I);
		Host.Run(0.5f);
		Assert.True(Host.Shows("downbtn") || Host.LastScreen.Exists(e => e.Text == "down"));
		Host.QueueClick("bottle_full");
		Host.Run(0.1f);
		Assert.True(Inventory.instance.IsItemSelected("bottle_full"));
		Assert.True(Host.Shows("Holy water: 7/20 doses."));
		Assert.True(Host.Shows("Ready"));
	}
}
