/*
 * Holds the ordered list of per-level account records as a Unity asset.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

[Serializable]
public class AccountData : ScriptableObject
{
	[SerializeField]
	public List<AccountLevelData> accountLevelData;
}
