using UnityEngine;
using System;

public class EggData : MonoBehaviour {
	public int quality;
	public int state;
	public DateTime time;

	//无参数构造方法

	public EggData(){
	}

	//有参数构造方法
	public EggData(string iSaveDictionary)
	{
		if(iSaveDictionary != string.Empty)
		{
			// Expects "quality,state,time" as written by ConvertToSavedDictionary. An empty string
			// keeps the defaults, and fewer than three fields throws.
			string[] i_Result =iSaveDictionary.Split(',');
			quality = int.Parse(i_Result[0]);
			state = int.Parse(i_Result[1]);
			time = Convert.ToDateTime(i_Result[2]);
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
		i_FinalString +=quality.ToString() + ",";
		i_FinalString += state.ToString()+ ",";
		// The time is written and parsed in the current culture, so saving and loading must use
		// the same culture.
		i_FinalString += time.ToString();
		return i_FinalString;
	}
}
