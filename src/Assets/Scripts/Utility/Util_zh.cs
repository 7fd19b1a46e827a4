/*
 * Static helpers and extension methods. They convert between Unix-second timestamps and DateTime,
 * parse enums and MiniJSON dictionaries, start or kill DOTween tweens on a GameObject's transform,
 * and wrap TextMesh text at a pixel width. They also set single components of a Transform's local
 * position.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;
using MiniJSON;


public static class Util_zh
{
	// 根据长整型生成时间
	public static DateTime GetTimer(long _time)
	{
		// Treats the value as seconds since the Unix epoch in UTC, then converts to local time: 0
		// gives the epoch in the machine's time zone.
		DateTime time = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
		time = time.AddSeconds(_time).ToLocalTime();
		return time;
	}
	
	/// <summary>
	/// Gets the timestamp.根据时间取时间戳
	/// </summary>
	/// <returns>The timestamp.</returns>
	/// <param name="dateTime">Date time.</param>
	public static int GetTimestamp(DateTime dateTime)
	{
		DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// Local times are converted to UTC first; Utc and Unspecified kinds are used as they are,
		// so an Unspecified value is read as UTC.
		DateTime utcTime = dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime;
    	// Convert.ToInt32 rounds the fractional seconds, and throws OverflowException when the
    	// total falls outside the Int32 range.
    	return Convert.ToInt32((utcTime - startTime).TotalSeconds);
	}
	
	//根据字符串取对象
	public static T ParseEnum<T>(string value)
	{
		try
		{
			// Case-insensitive; any failure, such as null, an unknown name or a T that is not an
			// enum, returns default(T).
			return (T)Enum.Parse(typeof(T), value, true);
		}
		catch
		{
			return default(T);
		}
	}
	
	/// <summary>
	/// Jsons to dic.根据json获取dic
	/// </summary>
	/// <returns>The dic.</returns>
	/// <param name="iJsonString">I json string.</param>
	public static Dictionary<string, object> JsonToDic(string iJsonString)
	{
		// The as-cast yields null when the JSON's top level is not an object, for example an
		// array.
		Dictionary<string, object> dicRet = Json.Deserialize(iJsonString) as Dictionary<string, object>;
		return dicRet;
	}

	/// <summary>
	/// Dics to json.根据dic获取json
	/// </summary>
	/// <returns>The json.</returns>
	/// <param name="iDic">I dic.</param>
	public static string DicToJson(Dictionary<string, object> iDic) {
		string jsonRet = string.Empty;
		// A null dictionary gives an empty string, not "null".
		if (iDic != null) {
			return Json.Serialize(iDic);
		}
		return jsonRet;
	}
	
	//介质动画
	public static void DoTweenHandle(mITweenType itweenType, Ease easyType, float time, Vector3 targetVct, GameObject obj, bool isLocal = false, float delay = 0) {
		Tween iTween = null;
		if (mITweenType.MoveTo == itweenType) {
			if (isLocal) {
				iTween = obj.transform.DOLocalMove(targetVct, time);
			} else {
				iTween = obj.transform.DOMove(targetVct, time);
			}
		} else if (mITweenType.MoveAdd == itweenType) {
			if (isLocal) {
				// MoveAdd treats targetVct as a displacement added to the current position, so (0,
				// 1, 0) moves the object up one unit.
				targetVct += obj.transform.localPosition;
				iTween = obj.transform.DOLocalMove(targetVct, time);
			} else {
				targetVct += obj.transform.position;
				iTween = obj.transform.DOMove(targetVct, time);
			}
		} else if (mITweenType.RotateTo == itweenType) {
			if (isLocal) {
				iTween = obj.transform.DOLocalRotate(targetVct, time, RotateMode.Fast);
			} else {
				iTween = obj.transform.DORotate(targetVct, time, RotateMode.Fast);
			}
		} else if (mITweenType.ScaleTo == itweenType) {
			// Scale is always applied to the local scale; isLocal has no effect here.
			iTween = obj.transform.DOScale(targetVct, time);
		}
		
		iTween.SetEase(easyType);
		// A delay of 0 skips SetDelay; the tween starts at once.
		if (delay != 0) {
			iTween.SetDelay(delay);
		}
	}
	
	//终止对象的所有动画及其子对象的动画
	public static void DoTweenKill(GameObject obj, bool complete = false) {
		obj.transform.DOKill(complete);
	}
	
	//Alpha Creator
	public static void AlphaTo(this GameObject obj, float fromA, float toB, float time) {
		// Each call adds a new ObjAlphaTo component and passes it the start alpha, end alpha and
		// duration.
		ObjAlphaTo iMyTo = obj.AddComponent<ObjAlphaTo>();
		iMyTo.changeAlpha(fromA, toB, time);
	}
	
	
	
	//----------------加上你的代码处理方法-----------------
	
	public static string NewlineOfText(TextMesh textMesh,string text,int lineWidth)
	{
		// The three wrappers each rerun HandleText and pick one slot: the wrapped text, the line
		// count, or the input length.
		return HandleText(textMesh,text,lineWidth)[0];
	}
    
	public static int LineOfText(TextMesh textMesh,string text,int lineWidth){
		return int.Parse(HandleText(textMesh,text,lineWidth)[1]);
	}
	
	public static int LenthOfText(TextMesh textMesh,string text,int lineWidth){
		return int.Parse(HandleText(textMesh,text,lineWidth)[2]);
	}
	
	public static string[] HandleText (TextMesh textMesh, string text, int lineWidth){
		string[] result=new string[4];
	    Font myFont = textMesh.font;
    	// Asks the font to rasterize these characters at the mesh's size and style, so
    	// GetCharacterInfo below can return their widths.
    	myFont.RequestCharactersInTexture(text,textMesh.fontSize,textMesh.fontStyle);
	    CharacterInfo characterInfo;
	    float lineWidthTemp=0;
		string newText=string.Empty;
		int lineCount=1;
		for (int i = 0; i < text.Length; i++) {
			// The width is checked before the next character is added, so a line can run one
			// character past lineWidth. With widths of 30 and lineWidth 100, the break falls after
			// 4 characters, at 120.
			if(lineWidthTemp>lineWidth){
				lineWidthTemp=0;
				newText+="\n";
				lineCount++;
			}
			myFont.GetCharacterInfo(text[i], out characterInfo, textMesh.fontSize);
			lineWidthTemp+= characterInfo.width;
			newText+=text[i];
		}
		textMesh.text=newText;
		result[0]=newText;
		result[1]=lineCount.ToString();
		// Slot 2 holds the original length without inserted newlines; slot 3 holds the width of
		// the last line.
		result[2]=text.Length.ToString();
		result[3]=lineWidthTemp.ToString();
		return result;
	    
	}
    
    //---------------------------------END
	
	public static void SetLocalX(this Transform t, float x) {
		// On a Transform, t.transform is t itself; only x changes, and y and z are kept.
		t.transform.localPosition = new Vector3(x, t.transform.localPosition.y, t.transform.localPosition.z);
	}
	
	public static void SetLocalY(this Transform t, float y) {
		t.transform.localPosition = new Vector3(t.transform.localPosition.x, y, t.transform.localPosition.z);
	}

	public static void SetLocalZ(this Transform t, float z) {
		t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, z);
	}
}
