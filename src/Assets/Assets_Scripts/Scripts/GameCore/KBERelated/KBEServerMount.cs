/*
 * Fills a mount record from a comma-separated string: id, mount enum, level and an optional skill
 * level.
 */
using System;
using MiniJSON;
using KBEngine;


public class KBEServerMount : KBEServerBase
{
	public int id;
	public MOUNTID mountId;
	public int level;
	public int skillLevel = 1;
	
	public KBEServerMount ()
	{
		;
	}

	public override void ParseData(string iSaveDictionary)
	{
		if (iSaveDictionary != null) {
			string[] _ary = iSaveDictionary.Split (new char[] {','});
			id = int.Parse (_ary [0]);
			mountId = (MOUNTID)int.Parse (_ary [1]);
			level = int.Parse (_ary [2]);
			// A fourth field overrides skillLevel. Otherwise it keeps its previous value, 1 on a
			// new object. Null input changes nothing.
			if (_ary.Length > 3) { 
				skillLevel = int.Parse (_ary [3]);
			}
			_ary = null;
		}
	}
}
