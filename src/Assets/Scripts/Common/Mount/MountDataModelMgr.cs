/*
 * Holds one mount slot's state, egg quality, mount id and level as an observable model. Each
 * property setter stores its value and dispatches a ValueUpdateEventArgs carrying a key and the
 * old and new values through DispatchValueUpdateEvent, inherited from BaseModel. The model
 * round-trips through a comma-separated save string, read by the string constructor and written by
 * ConvertToSavedDictionary.
 */
using UnityEngine;
using System;
[Serializable]
public class MountDataModelMgr : BaseModel
{
    private int state;
    private int eggQuality;
    private int mountLevel;
    private MOUNTID mountID=MOUNTID.Bear;

    /// <summary>
    /// Plain field, so changing it raises no event; defaults to 1 and is the optional fifth save
    /// field.
    /// </summary>
    public int mount_skill_level = 1;
    
     public MountDataModelMgr() { }
     /// <summary>
     /// Needs at least four fields, in the order state, egg quality, mount id, level. For example,
     /// "2,3,1,5" gives State 2, EggQuality 3, MountID (MOUNTID)1 and MountLevel 5, and leaves the
     /// skill level at 1. Fewer fields throw IndexOutOfRangeException, and a null string leaves the
     /// defaults. Because it assigns through the properties, update events fire during
     /// construction.
     /// </summary>
     public MountDataModelMgr(string iSaveDictionary)
     {
         if (iSaveDictionary != null)
         {
             string[] _localArray = (iSaveDictionary.Split(','));
             State = int.Parse(_localArray[0]);
             EggQuality = int.Parse(_localArray[1]);
             MountID = (MOUNTID)(int.Parse(_localArray[2]));
             MountLevel = int.Parse(_localArray[3]);
             if(_localArray.Length > 4)
             {
                  mount_skill_level = int.Parse(_localArray[4]);
             }
         }
     }

    public int State
    {
        get { return state; }
        set
        {
            // Equal values return early, so State and EggQuality notify only on a real change.
            if (state == value) return;
            ValueUpdateEventArgs e = new ValueUpdateEventArgs();
            e.key = "State";
            e.oldValue = state;
            e.newValue = value;
            state = value;
            DispatchValueUpdateEvent(e);
        }
    }

    public int EggQuality
    {
        get { return eggQuality; }
        set
        {
            if (eggQuality == value) return;
            ValueUpdateEventArgs e = new ValueUpdateEventArgs();
            // The event key is "Egg", not the property name; listeners must match that string.
            e.key = "Egg";
            e.oldValue = eggQuality;
            e.newValue = value;
            eggQuality = value;
            DispatchValueUpdateEvent(e);
        }
    }

    public MOUNTID MountID
    {
        get { return mountID; }
        set
        {
            // No equality check, so assigning the same id still notifies, and MountManager reloads
            // its data even when a nest with the same id is chosen.
            ValueUpdateEventArgs e = new ValueUpdateEventArgs();
            e.key = "MountID";
            e.oldValue = mountID;
            e.newValue = value;
            mountID = value;
            DispatchValueUpdateEvent(e);
        }
    }

    public int MountLevel
    {
        get { return mountLevel; }
        set
        {
            // Also notifies on every assignment, including ones with the same value.
            ValueUpdateEventArgs e = new ValueUpdateEventArgs();
            e.key = "MountLevel";
            e.oldValue = mountLevel;
            e.newValue = value;
            mountLevel = value;
            DispatchValueUpdateEvent(e);
        }
    }

    /// <summary>
    /// Writes the five fields in constructor order, e.g. "2,3,1,5,1"; the constructor also accepts
    /// four-field strings that lack the skill level.
    /// </summary>
    public string ConvertToSavedDictionary()
    {
        var _localBuilder = string.Empty;
        _localBuilder += (State.ToString() + ",");
        _localBuilder += (EggQuality.ToString() + ",");
        _localBuilder += ((int)MountID).ToString() + ",";
        _localBuilder += (MountLevel.ToString() + ",");
        _localBuilder+= (mount_skill_level.ToString());    
        return _localBuilder;
        
    }
}
