/*
 * Serializable item record with its stack counts; Clone copies every field memberwise but gives
 * the copy its own usageInfo from UsageInfo.Clone.
 */
using UnityEngine;


[System.Serializable]
public class ItemTemplate
{
	public string	id;
	public string	name;
	public string	desc;
	public string	iconName;

	public	UsageInfo	usageInfo;

	int				_curStackSize = 1;

	public int		maxStackSize = 1;		// # of total itesm that can be in a stack


	public int		curStackSize {
		get {
			return _curStackSize;
		}
		set {
			_curStackSize = value;
		}
	}


	public ItemTemplate Clone()
	{
		ItemTemplate copy = (ItemTemplate) this.MemberwiseClone();

		if (usageInfo != null) {
			copy.usageInfo = usageInfo.Clone();
		}

		return copy;
	}



}
