/*
 * Reacts to the shared RoleDataMoleMgr model. When RoleID changes, it saves the previous
 * character's attributes, loads the new character's saved attributes and level rows, and notifies
 * the UI. When Level changes, it sends that level's row to the UI.
 */
using UnityEngine;
using System.Collections.Generic;
public class RoleManager : MonoBehaviour
{
    private List<RoleDataManager> roleData;
    private RoleAttribute roleAttribute;
    private RoleDataMoleMgr roleDataModelMgr;
    /// <summary>
    /// False until the first RoleID change, because before then there is no attribute object to
    /// write back.
    /// </summary>
    private bool isHasIntance;
    void Start()
    {
        isHasIntance = false;
        roleDataModelMgr = ModelMgr.GetInstance().GetModel<RoleDataMoleMgr>();
        roleDataModelMgr.ValueUpdateEvent += OnValueUpdateEventArgs;
    }

    void Update()
    {
    }

    #region 事件系统
    private void OnValueUpdateEventArgs(object obj, ValueUpdateEventArgs valueUpdateEventArgs)
    {
        if (valueUpdateEventArgs.key == "RoleID")
        {
            RoleIDChanage((BaseCharacterID)valueUpdateEventArgs.oldValue, (BaseCharacterID)valueUpdateEventArgs.newValue);
        }
        if (valueUpdateEventArgs.key == "Level")
        {
            LevelChange((int)valueUpdateEventArgs.oldValue, (int)valueUpdateEventArgs.newValue);
        }
    }

    void RoleIDChanage(BaseCharacterID oldValue, BaseCharacterID newValue)
    {
        if (isHasIntance)
        {
            // Stores the working copy back under the old id, so changes made to it since the last
            // switch are kept.
            LoadingSaveData.GetInstance().roleDynamicData[oldValue] = roleAttribute;
        }
        else
        {
            isHasIntance = true;
        }
        // Works on a copy rather than on the saved entry itself.
        roleAttribute = new RoleAttribute(LoadingSaveData.GetInstance().roleDynamicData[newValue]);
        roleData = Singleton<LoadingResources>.Instance.roleSaveData[newValue].roleData;

        UIShowManager.OnTriggerRoleEvent(roleAttribute);
        // The Level setter ignores equal values, so when the level is unchanged LevelChange is
        // called directly to keep the UI current.
        if (roleDataModelMgr.Level == roleAttribute.level)
        {
            LevelChange(roleAttribute.level, roleAttribute.level);
        }
        else
        {
            roleDataModelMgr.Level = roleAttribute.level;
        }
    }

    void LevelChange(int oldValue, int newValue)
    {
        // roleData is indexed by the level itself, so level 1 reads row 1, and the level must be
        // below the row count.
        UIShowManager.OnTriggerRoleLevelEvent(roleData[newValue]);
    }
    #endregion
    void GetLevelData()
    {
    }

}
