/*
 * Fills a character record from one comma-separated string, in fixed field order, when ParseData
 * is called.
 */
using System;

using KBEngine;

using System.Collections.Generic;

public class KBEServerCharacter : KBEServerBase
{
	public BaseCharacterID baseCharacterID;
	public int level;
	public int currentMount;
	public ClothID currentCloth;
	public FaceAccessoryID currentFace;
	public HeadAccessoryID currentHead;
	public ExhaustAccessoryID currentExhaust;
	public bool isBattle;
	public bool isUnlock;
	public bool buyEnable;
	public List<int> level_skill;
	
	public KBEServerCharacter ()
	{
		;
	}
	
	public override void ParseData (string iSaveDictionary)
	{
		base.ParseData (iSaveDictionary);
		if (iSaveDictionary != null) {
			// Fields 0–9 must be present. Fields 3–6 become costume enums. Fields 7–9 are true
			// only when exactly "1".
			string[] _ary = iSaveDictionary.Split (new char[] {','});
			baseCharacterID = (BaseCharacterID)int.Parse (_ary [0]);
			level = int.Parse (_ary [1]);
			currentMount = int.Parse (_ary [2]);
			currentCloth = (ClothID)int.Parse (_ary [3]);
			currentFace = (FaceAccessoryID)int.Parse (_ary [4]);
			currentHead = (HeadAccessoryID)int.Parse (_ary [5]);
			currentExhaust = (ExhaustAccessoryID)int.Parse (_ary [6]);
			isBattle = _ary [7] == "1";
			isUnlock = _ary [8] == "1";
			buyEnable = _ary [9] == "1";
			level_skill = new List<int> ();
			// With more than ten fields, exactly fields 10 to 15 are read as six skill levels, so
			// 11 to 15 fields throw. With ten fields the defaults are [1,1,1,1,0,0].
			if (_ary.Length > 10) {
				for (int i = 10; i < 16; i++) {
					level_skill.Add (int.Parse (_ary [i]));
				}
			} else {
				for (int i =0; i < 6; i++) {
					if (i < 4)
						level_skill.Add (1);
					else
						level_skill.Add (0);
				}
			}
		}
	}
}
