/*
 * Makes a clickable logo that opens an outbound link. Awake runs first: it reads the host name
 * from the page URL, tags the host as internal or external, and fills the placeholders in
 * url_base. BeginLogo then sets the logo's rectangle and hands it to the MouseCursor component.
 * DrawLogo draws and checks the logo during GUI passes, and EndLogo closes that span and releases
 * the cursor.
 */
using UnityEngine;

public class Daltavik : MonoBehaviour {
	
	const string gamename="curse_of_plum_mountain";
	static string spilnetwerk = "";
	static string hostingdomain = "unknown";
	
	public Texture2D logo;
	public string url_base;
	public int language_nr;
	public int branding_nr;
	
	public string portal;
	public string url;
	
	GUIStyle invisible_style;
	
	MouseCursor mouseCursor;
	
	private bool working = false;
	
	private Rect logoRect;
	
	void Awake()
	{
		Application.runInBackground = true;
		DontDestroyOnLoad(gameObject);
		invisible_style = new GUIStyle();
		
		mouseCursor = GetComponent<MouseCursor>();
		
		string[] d = Application.absoluteURL.Split(new string[]{"://"},System.StringSplitOptions.None);
		if(d.Length>=2)
		{
			string[] s = d[1].Split(new string[]{"/"},System.StringSplitOptions.None);
			hostingdomain = s[0];
			if(hostingdomain==string.Empty)
				hostingdomain = "unknown";
		}
		string dev_domain = "gamedev.dev.sponsor-one.example";
		string localhost_domain = "www8.sponsor-two.example";
		
		if(hostingdomain==dev_domain||hostingdomain==localhost_domain)
			spilnetwerk = "internal";
			else
			spilnetwerk = "external";
		
		url = url_base.Replace("%INTERNAL%",spilnetwerk);
		url = url.Replace("%GAMENAME%", gamename);
		url = url.Replace("%DOMAIN%", hostingdomain);
	}
	
	public bool DrawLogo()
	{
		// GUI.Button only works inside OnGUI. A click opens the link at once and returns true.
		if(GUI.Button(logoRect, logo, invisible_style))
		{
			OpenURL();
			return true;
		}
		
		return false;
	}
	
	public void BeginLogo()
	{
		// Places the logo in the bottom-left corner at half the texture size: a 200x100 logo gives
		// Rect(0, Screen.height-50, 100, 50).
		BeginLogo(new Rect(0, Screen.height - (logo.height / 2), logo.width / 2, logo.height / 2));
	}
	
	public void BeginLogo(Rect r)
	{
		working = true;
		logoRect = r;
		mouseCursor.InitCursor(logoRect);
	}
	
	public void EndLogo()
	{
		working = false;
		mouseCursor.DoneCursor();
	}
	
	public bool IsLogoBeingDrawn()
	{
		return working;
	}
	
	public void OpenURL()
	{
		Playtomic.Log.CustomMetric("VisitSponsor", "p1");
		
		// Open the Daltavik site in a new window
		SuperOpenURL.OpenURL(url);
	}
}
