/*
 * Holds one owned mount and converts it to and from a comma-separated save string in the order id,
 * mountId, level, skillLevel.
 */
using UnityEngine;
using System;

public class MountData :BaseModel{
	public int id ;
	public MOUNTID mountId;
	public int level ;
	public int skillLevel=1;

	//无参数构造方法
	public MountData(){
	}
	//有参数构造方法
	public MountData(string iSaveDictionary)
	{
		if(iSaveDictionary !=null)
		{
			string[] i_Result =iSaveDictionary.Split(',');
			id = int.Parse(i_Result[0]);

			mountId = (MOUNTID)(int.Parse(i_Result[1]));
			level = int.Parse(i_Result[2]);
			// A three-field string such as "5,2,3" leaves skillLevel at 1, and saving it then
			// writes "5,2,3,1".
			if(i_Result.Length  > 3)
			{
				skillLevel = int.Parse (i_Result[3]);
			}
			i_Result = null;
		}
	}
	/// <summary>
	/// Spaces the data to save dictionary.
	/// 转换成string
	/// </summary>
	/// <returns>The data to save dictionary.</returns>
	public string ConvertToSavedDictionary()
	{
		string i_FinalString = string.Empty;
		i_FinalString += id.ToString() + ",";
		i_FinalString +=((int)mountId).ToString() + ",";
		i_FinalString +=level.ToString() + ",";
		i_FinalString +=skillLevel.ToString();
		return i_FinalString;
	}
}
