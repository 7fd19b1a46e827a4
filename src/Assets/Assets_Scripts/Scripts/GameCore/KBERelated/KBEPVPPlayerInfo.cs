/*
 * Holds one PVP participant's identity, level, point count, character, mount, plot slot (-1 until
 * assigned) and account.
 */
using System;
using UnityEngine;
using KBEngine;

public class KBEPVPPlayerInfo
{
	public Int64 mDbid;
	public string mName;
	public int mLevel;
	public KBEServerCharacter mCharacter;
	public KBEServerMount mMount;

	public int mPoint;
	public int mPlotID = -1;
	public Account mAccount;

	public KBEPVPPlayerInfo()
	{
		;
	}
}
