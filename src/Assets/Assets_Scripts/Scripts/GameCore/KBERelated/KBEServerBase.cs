/*
 * Base for server records that fill their fields from a string.
 */
using KBEngine;


public class KBEServerBase
{
	public KBEServerBase ()
	{
		;
	}

	public virtual void ParseData(string data)
	{
		;
	}
}
