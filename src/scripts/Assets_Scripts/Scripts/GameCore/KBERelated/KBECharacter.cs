/*
 * Handles the server's character list: an empty list triggers LoadingroleDynamicData(0), otherwise
 * the roles are passed to SetRole.
 */
using UnityEngine;
using KBEngine;
using System.Collections.Generic;
using MiniJSON;
using SLua;

[CustomLuaClass]
public class KBECharacter : KBEBase
{
	public KBECharacter ()
		: base()
	{
		;
	}
	
	override public void InstallEvents()
	{
		KBEngine.Event.registerOut("onCharacterList", this, "onCharacterList");
	}
	
	public void onCharacterList(List<object> characters)
	{
		Debug.Log("onCharacterList");
		// An empty list and a non-empty list take different paths; the list is not read when
		// empty.
		if(characters.Count == 0)
		{
			LoadingSaveData.GetInstance().LoadingroleDynamicData(0);
		}else
		{
			LoadingSaveData.GetInstance().SetRole(characters);
		}
	}

}
