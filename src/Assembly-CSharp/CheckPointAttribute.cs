/*
 * Stores whether a checkpoint is unlocked and its star count, and converts to and from the saved
 * forms.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CheckPointAttribute
{
	public bool isUnlock;
	public int star;

	public CheckPointAttribute()
	{
	}

	/// <summary>
	/// Expects bool.Parse text such as "True" in the first entry, unlike the "1"/"0" used by the
	/// other forms.
	/// </summary>
	public CheckPointAttribute(string[] str)
	{
		this.isUnlock = bool.Parse(str[0]);
		this.star = int.Parse(str[1]);
	}

	public CheckPointAttribute(Dictionary<string, object> iSaveDictionary)
	{
		if (iSaveDictionary != null)
		{
			// A missing or null key leaves that field at its default: locked, or 0 stars.
			if (iSaveDictionary.ContainsKey("1") && iSaveDictionary["1"] != null)
			{
				if (iSaveDictionary["1"].ToString() == "1")
				{
					this.isUnlock = true;
				}
				else
				{
					this.isUnlock = false;
				}
			}
			if (iSaveDictionary.ContainsKey("2") && iSaveDictionary["2"] != null)
			{
				this.star = int.Parse(iSaveDictionary["2"].ToString());
			}
		}
	}

	/// <summary>
	/// Reads the form that ConvertToSavedDictionary writes: "1,3" means unlocked with 3 stars, and
	/// any first field other than "1" means locked.
	/// </summary>
	public CheckPointAttribute(string iSaveDictionary)
	{
		if (iSaveDictionary != null)
		{
			string[] array = iSaveDictionary.Split(',');
			this.isUnlock = (array[0] == "1");
			this.star = int.Parse(array[1]);
		}
	}

	public string ConvertToSavedDictionary()
	{
		string text = string.Empty;
		if (this.isUnlock)
		{
			text += "1,";
		}
		else
		{
			text += "0,";
		}
		return text + this.star.ToString();
	}
}
