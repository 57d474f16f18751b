/*
 * Keeps the player's item stacks in a growable array with a live count. It draws them as a
 * fold-out HUD list with paging and tracks one selected stack, whose description and usage other
 * code reads. AddItem fills existing stacks before starting new ones, and DeleteItem empties
 * stacks and shifts later ones down while keeping selectedIdx on the same stack. An animated add
 * is only recorded at first: OnGUI flies the icon from screen centre to the Items button while
 * Update counts down, and then Update makes the real, unanimated AddItem. Save writes id~count
 * pairs, including a pending animated add, and Load replays them through AddItem.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Fold-out item list in the HUD. The backing array starts with 64 stacks and doubles when a new
/// stack needs more.
/// </summary>
public class Inventory : MonoBehaviour
{
	public static Inventory instance;    // Singleton instance
	
	public GUISkin skin;
	public GUISkin extraStyles;
	public Texture downArrow;
	public Texture upArrow;
	public ItemTemplate[] itemTemplates;
	private bool isOpen;
	private float openTimestamp;
	/// <summary>
	/// Starts at -1 so the first Update always sees a size change and sets the window rectangle.
	/// </summary>
	private Vector2 knownScreenSize = new Vector2(-1.0f, -1.0f);
	
	private Rect inventoryWindowPos;
	
	/// <summary>
	/// Only the first nItems entries are stacks; the rest of the array is spare capacity.
	/// </summary>
	private ItemTemplate[] items;
	private int nItems;
	/// <summary>
	/// Absolute index into items across all pages, or -1 when nothing is selected.
	/// </summary>
	private int selectedIdx = -1;
	
	private bool usedShortcutKey;
	
	/// <summary>
	/// Page size of the list; the stacks on page p start at index p * maxIconsToShow.
	/// </summary>
	private int maxIconsToShow = 10;
	private int curPage;

	//
	// Used to make items animate when they get added to the inventory
	//
	string animatingItemID;
	int animatingItemNumCopies;
	/// <summary>
	/// Seconds left of the add animation; while it is above zero an add is pending, and further
	/// animated adds go into the list directly.
	/// </summary>
	float animatingItemDuration;
	public static float animationFullDuration = 0.9f;
	
	private EHtml_Renderer htmlSelectedItem;
	
	// Used on the screen to show "how" the selected icon is used. For eg, if you
	// select a treat, it will show "feed cat" on the inventory slot
	Usage selectedItemUsage;
	
	void Awake()
	{
		instance = this;

		items = new ItemTemplate[64];
	}
	
	
	//
	// Use this for initialization
	//
	void Start()
	{
		// Expects a scene object named Main Camera that carries both an EHtml_Config and a MyGUI
		// component.
		htmlSelectedItem = new EHtml_Renderer(GameObject.Find("Main Camera").GetComponent<EHtml_Config>());
		htmlSelectedItem.defaultFontName = "itemdesc";
		htmlSelectedItem.defaultBackgroundColor = Color.clear;
		htmlSelectedItem.imageLookup = GameObject.Find("Main Camera").GetComponent<MyGUI>();
		
		// Passing false adds the phone at once instead of starting the fly-in animation.
		if (nItems == 0)
		{
			// Start the player off with a phone
			instance.AddItem("phone1", 1, false);
		}
	}
	
	//
	// Update is called once per frame
	//
	void Update () 
	{
		if (knownScreenSize.x != Screen.width || knownScreenSize.y != Screen.height)
		{
			inventoryWindowPos = new Rect((Screen.width-200), 50, 200, 200);
			knownScreenSize = new Vector2(Screen.width, Screen.height);
		}
		
		if (Input.GetKeyDown(KeyCode.I) || Input.GetKeyDown(KeyCode.KeypadPlus))
		{
			usedShortcutKey = true;	
		}
		
		// When the countdown crosses zero the pending add is committed without animation, so the
		// item lands in the list only after the fly-in has finished.
		if (animatingItemDuration > 0)
		{
			animatingItemDuration -= Time.deltaTime;
			if (animatingItemDuration <= 0)
			{
				animatingItemDuration = 0;
				this.AddItem(this.animatingItemID, this.animatingItemNumCopies, false);
			}
		}
		
		
		//
		// Check to see if the mouse left the Inventory box
		//
		MyGUI.CheckForMouseOverGUI(inventoryWindowPos);
	}
	
	//
	// Render the item icons in the HUD
	//
	void OnGUI()
	{
		// The whole HUD list, including any fly-in icon, is hidden while the hero is dead, the
		// game is paused or the powerup window is shown.
		if (Hero.instance.IsDead())
			return;
		if (PauseMenu.instance.IsGamePaused)
			return;
		if (Hero.instance.GetComponent<PowerupGUI>().showWindow == true)
			return;
		
		if (skin)
			GUI.skin = skin;
		
		// The rectangle is reset to the closed button size on every GUI pass, and the open branch
		// grows its height from here.
		inventoryWindowPos = new Rect(Screen.width - 94, 10, 84, 32);
		
		//
		// Animate the item icon if it is currently animating
		//
		if (this.animatingItemDuration > 0)
		{
			Texture animatingIcon = null;
			for (int idx = 0; idx < itemTemplates.Length; idx++)
			{
				if (itemTemplates[idx].id == this.animatingItemID)
				{
					animatingIcon = MyGUI.instance.GetIcon(itemTemplates[idx].iconName);
					break;
				}
			}
			if (animatingIcon == null)
			{
				Debug.LogError("There is no icon for "+this.animatingItemID);
			}
			else
			{
				// Quadratic ease-out of the elapsed time. At half of 0.9 s, t/d is 0.5 and scale
				// is -0.5*(0.5-2) = 0.75, so the icon has covered three quarters of the way from
				// screen centre to the button.
				float scale = (float)Inventory.ease(Inventory.animationFullDuration - this.animatingItemDuration, 0.0d, 1.0d, Inventory.animationFullDuration);
				
				Rect animatingIconPos = new Rect(
									Mathf.Lerp(inventoryWindowPos.x, Screen.width / 2, 1.0f - scale), 
									Mathf.Lerp(inventoryWindowPos.y, Screen.height / 2, 1.0f - scale),
									animatingIcon.width + 4,
									animatingIcon.height + 4);
				GUI.Box(animatingIconPos, animatingIcon);
			}
		}
		
		if (!isOpen)
		{
			// Either a click or a pending shortcut key opens the list and records the time for the
			// unfolding animation.
			if (GUI.Button(inventoryWindowPos, new GUIContent("Items", downArrow),
				GetStyle("niceButton"))
					|| usedShortcutKey)
			{
				openTimestamp = Time.time;
				isOpen = true;
				GUI.FocusWindow(1);
				usedShortcutKey = false;
			}
		}
		else
		{
			
			// Multiplying by 4 makes the unfolding take a quarter second before the factor is
			// capped at 1.
			float openAmount = (Time.time - openTimestamp) * 4;
			
			// The height fits between 6 and 10 rows of 33 pixels, plus 45 for the header and
			// margins. For example, 3 items give 6*33+45 = 243, and 12 items give 10*33+45 = 375
			// plus 17 for the page arrows.
			float newHeight = Mathf.Min(Mathf.Max(6, nItems), maxIconsToShow) * (32 + 1) + 33 + 12;
			
			// Add extra space if there are too many to display
			if (nItems > maxIconsToShow)
				newHeight += 17;
				
			// Animate the inventory window
			inventoryWindowPos = new Rect(
				inventoryWindowPos.x, 
				inventoryWindowPos.y,
				inventoryWindowPos.width,
				inventoryWindowPos.height + (newHeight - inventoryWindowPos.height) * Mathf.Min(openAmount, 1.0f));
			
			GUI.Window(1, inventoryWindowPos, DrawInventoryWindow, string.Empty);
		}
	}
	
	
	/// <summary>
	/// Looks the style up in skin first, then in extraStyles; if neither has it, logs an error and
	/// returns a default style so drawing continues.
	/// </summary>
	private GUIStyle GetStyle(string stylename)
	{
		GUIStyle retval = null;
		if (retval == null && skin)
		{
			retval = skin.FindStyle(stylename);
		}
		if (retval == null && extraStyles)
		{
			retval = extraStyles.FindStyle(stylename);	
		}
		
		if (retval == null)
		{
			Debug.LogError("Inventory: No style "+stylename);
			retval = new GUIStyle();
		}
		return retval;
	}
	
	//
	// Draw the HUD inventory window
	//
	void DrawInventoryWindow(int id)
	{
		// The header button inside the window closes the list and clears the selection, and it
		// also consumes a pending shortcut key.
		Rect openStateButtonPos = new Rect(0, 0, inventoryWindowPos.width, 32);
		if (GUI.Button(openStateButtonPos, new GUIContent("Items", upArrow),
			GetStyle("niceButton"))
			|| usedShortcutKey)
		{
			isOpen = false;
			SelectItem(-1);
			usedShortcutKey = false;
		}
	
		// With 23 items there are 3 pages. A page index left out of range, for example after
		// deletions, falls back to the first page, and with no items totalPages is 0 and curPage
		// resets to 0.
		int totalPages = Mathf.CeilToInt((float)this.nItems / maxIconsToShow);
		//
		// Don't draw past the end of the list
		//
		if (curPage >= totalPages)
			curPage = 0;
		
		// The last page shows only the remainder: page 2 of 23 items shows 23 - 20 = 3 icons.
		int numToDisplay = Mathf.Min(nItems - (curPage * maxIconsToShow), maxIconsToShow);
		GUIContent[] icons = new GUIContent[numToDisplay];
		for (int i = 0; i < numToDisplay; i++)
		{
			// A stack of one shows just its icon; larger stacks add a count label such as x5.
			if (items[i + (curPage * maxIconsToShow)].curStackSize == 1)
				icons[i] = new GUIContent(MyGUI.instance.GetIcon(items[i + (curPage * maxIconsToShow)].iconName));
			else
				icons[i] = new GUIContent("x"+items[i + (curPage * maxIconsToShow)].curStackSize, MyGUI.instance.GetIcon(items[i + (curPage * maxIconsToShow)].iconName));
		}
		
		if (inventoryWindowPos.height - 20 > 0 && inventoryWindowPos.width - 24 > 0)
		{
			GUILayout.BeginArea(new Rect(12, 27, inventoryWindowPos.width - 24, inventoryWindowPos.height - 20));
			// The grid works in page-relative indexes, so the absolute selection is shifted down
			// by the page offset going in and back up when a change is reported.
			int newSelectedIdx = GUILayout.SelectionGrid(selectedIdx - (curPage * maxIconsToShow), icons, 1, skin.button);
			if (GUI.changed)
			{
				SelectItem(newSelectedIdx + (curPage * maxIconsToShow));
			}
			GUILayout.EndArea();
		
			//
			// Display the up/down arrows to pick the pages if there are too many icons to display
			//
			if (nItems > maxIconsToShow)
			{
				GUILayout.BeginArea(new Rect(skin.window.padding.left, inventoryWindowPos.height - (skin.window.padding.bottom + 18), inventoryWindowPos.width - skin.window.padding.horizontal, 16));
					GUILayout.BeginHorizontal();
						// Down goes to the next page and up to the previous one; the checks below
						// wrap past either end.
						if (GUILayout.Button(downArrow, GetStyle("downbtn")))
						{
							curPage++;
						}
						if (GUILayout.Button(upArrow, GetStyle("upbtn")))
						{
							curPage--;
						}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				
				if (curPage < 0)
					curPage = totalPages - 1;
				if (curPage >= totalPages)
					curPage = 0;
			}
		}
	}
	
	//
	// Create a copy of the item template with the given ID
	//
	ItemTemplate MakeItem(string itemID)
	{
		// Returns Clone() of the first template whose id matches, or logs an error and returns
		// null when none does.
		for (int idx = 0; idx < itemTemplates.Length; idx++)
		{
			if (itemTemplates[idx].id == itemID)
			{
				return itemTemplates[idx].Clone();
			}
		}
		Debug.LogError("Inventory.MakeItem("+itemID+"): No such item!");
		return null;
	}
	
	/// <summary>
	/// Callers that don't pass animate get the fly-in animation.
	/// </summary>
	public bool AddItem(string itemID, int nCopies)
	{
		return AddItem(itemID, nCopies, true);
	}
	
	/// <summary>
	/// Returns false only when a new stack is needed for an unknown id, and copies already added to
	/// existing stacks stay added. An animated request returns true at once, before the id is
	/// checked.
	/// </summary>
	public bool AddItem(string itemID, int nCopies, bool animate)
	{
		if (animate && this.animatingItemDuration <= 0)
		{
			this.animatingItemID = itemID;
			this.animatingItemNumCopies = nCopies;
			this.animatingItemDuration = Inventory.animationFullDuration;
			return true;
		}
	
		//
		// Add to inventory stacks
		//
		for (int idx = 0; idx < nItems && nCopies > 0; idx++)
		{
			if (items[idx].id == itemID && items[idx].curStackSize < items[idx].maxStackSize)
			{
				 int nAddedToStack = Mathf.Min(items[idx].maxStackSize - items[idx].curStackSize, nCopies);
				 items[idx].curStackSize += nAddedToStack;
				 nCopies -= nAddedToStack;
			}
		}
		
		//
		// Start new stacks if necessary
		//
		while (nCopies > 0)
		{
			ItemTemplate newItem = MakeItem(itemID);
			if (newItem != null)
			{
				// Continuing the example, the 7 remaining copies become new stacks of 5 and 2.
				newItem.curStackSize = Mathf.Min(nCopies, newItem.maxStackSize);
				nCopies -= newItem.curStackSize;
				// The array doubles when full, so 64 slots grow to 128.
				if (nItems == items.Length)
					System.Array.Resize(ref items, nItems * 2);
				items[nItems++] = newItem;
			}
			else
			{
				Debug.LogError("Inventory.AddItem("+itemID+"): No such item!");
				
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Replaces only the first stack with the old id with a new item made from the new id. If that
	/// stack is selected it is selected again, so the description and usage follow the new item.
	/// </summary>
	public bool ReplaceItem(string orgItemID, string newItemID)
	{
		for (int idx = 0; idx < nItems; idx++)
		{
			if (items[idx].id == orgItemID)
			{
				items[idx] = MakeItem(newItemID);
				if (selectedIdx == idx)
					SelectItem(selectedIdx);
				return true;
			}
		}
		
		return false;
	}
	
	public int DeleteItem(string itemID)
	{
		return DeleteItem(itemID, 1);
	}
	
	/// <summary>
	/// Returns how many copies were actually removed, which is less than nToDelete when fewer
	/// exist.
	/// </summary>
	public int DeleteItem(string itemID, int nToDelete)
	{
		int nStillToDelete = nToDelete;
		int idx = 0;
		// Take stacks a:3, b:1, a:2 and 4 copies of a to delete. The first stack empties and is
		// removed, b moves to index 0, and the last stack drops to 1, so the result is 4.
		while (idx < nItems && nToDelete > 0)
		{
			bool advance = true;
			if (items[idx].id == itemID)
			{
				int nDeleteFromStack = Mathf.Min(nToDelete, items[idx].curStackSize);
				items[idx].curStackSize -= nDeleteFromStack;
				nToDelete -= nDeleteFromStack;
				
				//
				// Delete entire stack, move last guy down
				//
				if (items[idx].curStackSize == 0)
				{
					// Shifting every later stack down one place keeps the list order; idx is not
					// advanced because the next stack now sits at it.
					for (int j = idx; j < nItems-1; j++)
					{
						items[j] = items[j+1];
					}
					// The selection is cleared if its own stack vanished, or moved down with its
					// stack if that stack shifted.
					if (selectedIdx == idx)
						SelectItem(-1);
					else
					if (selectedIdx > idx)
						selectedIdx--;
					nItems--;
					advance = false;
				}
			}
			if (advance)
				idx++;
		}
		
		return nStillToDelete - nToDelete;
	}
	
	/// <summary>
	/// Sums over all stacks, since one id can span several.
	/// </summary>
	public int GetNumItems(string itemID)
	{
		int nCopies = 0;
		
		for (int idx = 0; idx < nItems; idx++)
		{
			if (items[idx].id == itemID)
				nCopies += items[idx].curStackSize;
		}

		return nCopies;
	}
	
	public int GetNumDifferentItems()
	{
		return nItems;
	}
	
	public bool IsItemSelected(string id) 
	{
		if (selectedIdx >= 0)
		{
			return items[selectedIdx].id == id;
		}
		return false;
	}
	
	public void RefreshSelectedItemDesc()
	{
		// Placeholders in the description are replaced with the hero's current and maximum potion
		// counts, so running this again rebuilds the text with the latest numbers.
		if (selectedIdx >= 0)
		{
			string htmlStr = items[selectedIdx].desc;
			htmlStr = htmlStr.Replace("%CUR_POTIONS%", ""+Hero.instance.curPotions);
			htmlStr = htmlStr.Replace("%MAX_POTIONS%", ""+Hero.instance.maxPotions);
			// An img tag with the item's icon name goes in front of the text, so the renderer
			// shows the icon at the left of the description.
			htmlSelectedItem.processHtml("<img src='"+items[selectedIdx].iconName+"' align=left padding=2>"+htmlStr);
		}
	}
	
	//
	// Functions related to selecting the items
	//
	protected void SelectItem(int idx)
	{
		// A non-negative index also clears MyGUI's selected target, and it builds a Usage only
		// when the item's usage info has a display verb.
		if (idx >= 0)
		{
			MyGUI.instance.SelectTarget(null);
			
			this.selectedIdx = idx;
			
			selectedItemUsage = items[selectedIdx].usageInfo.displayVerb != string.Empty ? Usage.factoryInstantiate(items[selectedIdx].usageInfo) : null;
			
			RefreshSelectedItemDesc();
		}
		else
		{
			selectedIdx = -1;
			selectedItemUsage = null;
		}
	}
	
	public void DeselectItem()
	{
		selectedIdx = -1;
	}
	
	public ItemTemplate GetSelectedItem()
	{
		if (selectedIdx != -1)
		{
			return items[selectedIdx];
		}
		else
		{
			return null;
		}
	}
	
	public EHtml_Renderer GetSelectedItemHtml()
	{
		if (selectedIdx != -1)
		{
			return htmlSelectedItem;
		}
		else
		{
			return null;
		}
	}
	
	// Get the position
	public Vector2 GetSelectedItemXY()
	{
		// Gives the left edge and vertical middle of the inventory rectangle, with y flipped from
		// GUI space, which is measured from the top, to screen space, which is measured from the
		// bottom.
		return new Vector2(inventoryWindowPos.x, Screen.height - (inventoryWindowPos.y + inventoryWindowPos.height / 2));
	}
	
	/// <summary>
	/// Wraps the single usage in a one-element array, or returns null when there is none.
	/// </summary>
	public Usage[] GetSelectedItemUsages()
	{
		if (selectedItemUsage != null)
		{
			Usage[] ret = new Usage[1];
			ret[0] = selectedItemUsage;
			return ret;
		}
		else
		{
			return null;
		}
	}
	
	//
	// Functions to save and restore inventory data
	//
	public void Save()
	{
		// Each stack is written as id~count~, so two stacks give a string like a~3~b~1~.
		StringBuilder invPersist = new StringBuilder(string.Empty);
		for (int idx = 0; idx < nItems; idx++)
		{
			invPersist.Append(items[idx].id);
			invPersist.Append('~');
			invPersist.Append(items[idx].curStackSize);
			invPersist.Append('~');
		}
		// A pending animated add is saved as one more pair, so it is not lost when saving happens
		// during the animation.
		if (this.animatingItemDuration > 0)
		{
			invPersist.Append(this.animatingItemID);
			invPersist.Append('~');
			invPersist.Append(this.animatingItemNumCopies);
			invPersist.Append('~');
		}
		GameState.instance.SaveString("Inventory", invPersist.ToString());
	}
	
	public void Load()
	{
		// Resets the list, the selection, the page and any pending animation before replaying the
		// saved pairs.
		nItems = 0;
		SelectItem(-1);
		curPage = 0;
		animatingItemDuration = 0;
		string[] invPersist = GameState.instance.LoadString("Inventory", string.Empty).Split('~');
		// The trailing ~ leaves an empty last element, so a~3~b~1~ splits into five parts and
		// stopping at Length-1 reads only the two pairs. An empty save splits to one element and
		// adds nothing.
		for (int idx = 0; idx < invPersist.Length-1; idx += 2)
		{
			// Pairs go through the normal stacking logic, so saved stacks of one id may be merged.
			AddItem(invPersist[idx], int.Parse(invPersist[idx+1]), false);
		}
		Debug.Log("Inventory.Load() loaded "+nItems+" out of "+GameState.instance.LoadString("Inventory", string.Empty));
	}
	
	/// <summary>
	/// Quadratic ease-out: with b = 0 and c = 1 it returns 0 at t = 0 and 1 at t = d, slowing
	/// toward the end.
	/// </summary>
	static double ease (double t, double b , double c, double d)
	{
		t /= d;
		return -c * t * (t - 2) + b;
	}

}
