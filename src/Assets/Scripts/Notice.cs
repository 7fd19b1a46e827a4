/*
 * Base component for one notice panel. AnalysisData copies id, type, name, title and content from
 * a server dictionary, then uses SendMessage so components on the same GameObject build their view
 * through InitData and ShowPanel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Notice : MonoBehaviour {
	public int noticeIndex;
	protected long noticeID;//公告id
	protected int prmState;//1  可用   0  不可用   -1不存在
	protected int noticeType;
	protected string noticeName;
	protected string noticeTitle;
	protected string noticeContent;
	protected DateTime startTime;
	protected DateTime endTime;
	protected object extern_info;
	protected Dictionary<string,object> contentDataDic;
	[HideInInspector]public int completeNum;//用于控制公告图标的红点显示
	public int CompleteNum{
		get{
			return completeNum;
		}
		// Negative assignments are ignored, so the count never drops below 0.
		set{
			if(value>=0) completeNum = value;
		}
	}

	public void AnalysisData(Dictionary<string,object> info){
		noticeID = Convert.ToInt64(info["id"]);
		noticeType = Convert.ToInt32(info["type"]);
		noticeName = info["name"] as string;
		noticeTitle = info["title"] as string;
		noticeContent = info["content"] as string;
		
		gameObject.SendMessage("InitData");
	}

	public void showPanel(bool isShow){
		gameObject.SendMessage("ShowPanel",isShow);
	}
}
