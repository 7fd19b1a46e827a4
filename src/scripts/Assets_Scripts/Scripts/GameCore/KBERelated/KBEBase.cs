/*
 * Base for KBEngine event receivers that register their own handlers.
 */
using UnityEngine;
using KBEngine;
using SLua;

[CustomLuaClass]
public abstract class KBEBase
{
	public MonoBehaviour mContext;
	public abstract void InstallEvents();
	protected KBEBase()
	{
		;
	}

}
