/*
 * Asset holding a list of character data rows; RoleData is an alias for RoleDataManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RoleData = RoleDataManager;

[Serializable]
public class RoleDataInfo : ScriptableObject
{
    public List<RoleData> roleData;
}
