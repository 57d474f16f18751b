using System.Collections.Generic;

/// <summary>
/// Game object for storong game vars retriebed from Playtomic or set by the user
/// </summary>
public class PlaytomicGameVarStorage
{
	/// <summary>
	/// Null until filled.
	/// </summary>
	public static Dictionary<string, string> vars = null;
}
