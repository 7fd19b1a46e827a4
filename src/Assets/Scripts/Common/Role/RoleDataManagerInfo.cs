/*
 * Asset holding, for each character, its list of per-level data rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleDataManagerInfo : ScriptableObject
{
    public List<RoleID> roleData;
}
