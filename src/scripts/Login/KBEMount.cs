/*
 * Handles the mount and mount-egg events. It calls LoadingMount or LoadingEgg when the payload is
 * empty, and SetMount or SetNest with the server data otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

using MiniJSON;
 
public class KBEMount : KBEBase
{
	public KBEMount()
    {
    }
	 
	public override void InstallEvents()
    { 
		KBEngine.Event.registerOut("onMountList", this, "onMountList");
		KBEngine.Event.registerOut("onMountEggsList", this, "onMountEggsList");
    }
	

	public void onMountList(List<object> mounts)
    {
		if(mounts.Count == 0)
		{
			LoadingSaveData.GetInstance().LoadingMount();
		}
		else
		{
			LoadingSaveData.GetInstance().SetMount(mounts);
		}
    }
	
	//坐骑蛋
	public void onMountEggsList(string eggs)
	{

		// Only an exact empty string counts as empty here; a null string is not equal to
		// string.Empty, so null goes to SetNest.
		if(eggs == string.Empty)
		{
			LoadingSaveData.GetInstance().LoadingEgg();
		}
		else
		{
			LoadingSaveData.GetInstance().SetNest(eggs);
		}
	}
}
