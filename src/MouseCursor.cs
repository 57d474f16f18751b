/*
 * Replaces the system cursor with a drawn texture while the mouse is inside any registered
 * rectangle and the application has focus. InitCursor sets the rectangles and enables the
 * component. Update then picks the system or software cursor each frame, and OnGUI draws the
 * texture. DoneCursor restores the system cursor and disables the component, so both stop.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouseCursor : MonoBehaviour 
{
	public Texture2D cursor;
	public Vector2 desiredCursorSize;
	public Vector2 cursorHotPoint;
	
	private bool showSoftwareCursor;
	private List<Rect> cursorBoxes = new List<Rect>();
	
	//  For Web Player support
	private bool hasFocus = true;
	
	void Start()
	{
		if (SuperOpenURL.IsJavaScriptAvailable)
		{
		}
		
		hasFocus = true;
		
		// A non-positive width or height falls back to the texture's own size, one axis at a time.
		if (desiredCursorSize.x <= 0.0f)
			desiredCursorSize = new Vector2(cursor.width, desiredCursorSize.y);
		if (desiredCursorSize.y <= 0.0f)
			desiredCursorSize = new Vector2(desiredCursorSize.x, cursor.height);
	}
	
	void OnGUI() 
	{
		GUI.depth = -1;
		if (showSoftwareCursor)
		{
			float cursorPosX = Input.mousePosition.x;
			float cursorPosY = Input.mousePosition.y;
			cursorPosX -= cursorHotPoint.x;
			cursorPosY += cursorHotPoint.y;
			
			// Input y is measured from the bottom, so it is flipped for GUI space, where the hot point
			// lies below the texture's top.
			GUI.Label (new Rect(cursorPosX, Screen.height - cursorPosY, desiredCursorSize.x, desiredCursorSize.y), cursor);
		}
	}
	
	//
	// Show the mouse depending on the position
	//
	void Update()
	{
		bool shouldShowCustomCursor = false;
		// Flipped so the point is in the same top-left-origin space as the rectangles.
		Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		foreach(Rect cursorBox in this.cursorBoxes)
		{
			if (cursorBox.Contains(mousePosition))
			{
				shouldShowCustomCursor = true;
				break;
			}	
		}
		
		// Without focus the system cursor is always shown, whatever the rectangles say.
		if (!hasFocus)
		{
			Screen.showCursor = true;
        	showSoftwareCursor = false;
		}
		else
		if (shouldShowCustomCursor == true)
		{
			Screen.showCursor = false;
        	showSoftwareCursor = true;
		}
		else
		{
			Screen.showCursor = true;
        	showSoftwareCursor = false;
		}
	}
	
	void OnApplicationFocus(bool focused) 
	{
		hasFocus = focused;
	}
	
	public void InitCursor(List<Rect> rects)
	{
		// Keeps the caller's list object itself, so later changes to that list change the boxes,
		// and InitCursor(Rect) would clear it.
		this.cursorBoxes = rects;
		showSoftwareCursor = true;
		this.enabled = true;
	}
	
	public void InitCursor(Rect r)
	{
		this.cursorBoxes.Clear();
		this.cursorBoxes.Add(r);
		showSoftwareCursor = true;
		this.enabled = true;
	}
	
	public void DoneCursor()
	{
		
        Screen.showCursor = true;
        showSoftwareCursor = false;
		this.enabled = false;
	}
}
