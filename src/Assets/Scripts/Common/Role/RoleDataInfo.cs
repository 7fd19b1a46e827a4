using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class RoleDataInfo : ScriptableObject
{
    public List<RoleDataManager> roleData;
}
