/*
 * Drives the currently selected mount nest. On Start it takes the shared MountDataModelMgr from
 * ModelMgr, subscribes to its update events and selects nest 1. Setting that model's MountID runs
 * MountIDChange, which loads the mount's level table and copies the nest's saved level into the
 * model. Setting MountLevel then runs LevelChange, which sends that level's entry to the UI. The
 * public nest methods replace entries in LoadingSaveData's mountDynamicData, keyed by nest number,
 * with newly built models.
 */
using UnityEngine;
using DG.Tweening;
public class MountManager : MonoBehaviour
{
    private MountDataModelMgr mountDataModelMgr;
    private MountLevel mountData;
    private MountDateInfo mountDataInfo;
    
    private MOUNTID mountID;
    private int mountRank;
    private int level;
    /// <summary>
    /// Set in every Awake, so other scripts can reach this component from their Start onward.
    /// </summary>
    public static MountManager intance;
    /// <summary>
    /// Key into mountDynamicData for the nest whose mount is shown; starts at 1.
    /// </summary>
    private int numberNest;

    void Awake()
    {
        intance = this;
        Debug.Log("MountManager:"+gameObject.name);
    }
	void Start () 
    {
        mountDataModelMgr = ModelMgr.GetInstance().GetModel<MountDataModelMgr>();
        // Must subscribe before Initial, because Initial's MountID assignment is what loads the
        // first mount's data.
        mountDataModelMgr.ValueUpdateEvent += OnValueUpdateEventArgs;
        Initial();
    }

    void OnDestroy()
    {
        // Unsubscribes from the shared model so it stops calling into this destroyed component.
        mountDataModelMgr.ValueUpdateEvent -= OnValueUpdateEventArgs;
    }
    
    private void Initial()
    {
        numberNest = 1;
        mountDataModelMgr.MountID = LoadingSaveData.GetInstance().mountDynamicData[numberNest].MountID;
    }

    private void GetData()
    {
        // Looks up the level table for the model's current MountID; it must run before
        // AttributeChange indexes mountData.
        mountData = Singleton<LoadingResources>.Instance.mountSaveData[mountDataModelMgr.MountID];
    }

    private void LevelUP()
    {
         mountDataModelMgr.MountLevel+= 1;
    }
    
    #region 事件系统
    private void OnValueUpdateEventArgs(object obj,ValueUpdateEventArgs valueUpdateEventArgs)
    {
        if (valueUpdateEventArgs.key == "MountID")
        {
            MountIDChange((MOUNTID)valueUpdateEventArgs.oldValue, (MOUNTID)valueUpdateEventArgs.newValue);
        }
        if (valueUpdateEventArgs.key == "MountLevel")
        {
            LevelChange((int)valueUpdateEventArgs.oldValue, (int)valueUpdateEventArgs.newValue);
        }
    }

    void MountIDChange(MOUNTID oldValue, MOUNTID newValue)
    {
        GetData();
        // The MountLevel setter has no equality check, so this always fires LevelChange and
        // refreshes the UI, even when the new mount has the same level as the old one.
        mountDataModelMgr.MountLevel = LoadingSaveData.GetInstance().mountDynamicData[numberNest].MountLevel;

    }

    void LevelChange(int oldValue, int newValue)
    {
        AttributeChange(newValue);
    }

     void AttributeChange(int mountlevel) 
     {           
         // Levels are 1-based, so level 3 reads mountLevel[2]; the level must be at least 1,
         // because 0 would index -1 and throw.
         UIShowManager.OnTriggerMountEvent(mountData.mountLevel[mountlevel - 1],mountlevel); 
     }
    #endregion

    private int GetLevel(MOUNTID mountID)
    {
        return GameData.current.MountLevel[(int)mountID];
    }

    /// <summary>
    /// Stores a new empty nest (state 1, no egg, MOUNTID.Null, level 0) under the key nestID + 1,
    /// so the argument is one below the stored key.
    /// </summary>
    public MountDataModelMgr AddNest(int nestID)
    {
        MountDataModelMgr mountDataModelMgr = new MountDataModelMgr();
        mountDataModelMgr.State = 1;
        mountDataModelMgr.EggQuality = 0;
        mountDataModelMgr.MountID = MOUNTID.Null;
        mountDataModelMgr.MountLevel = 0;
        LoadingSaveData.GetInstance().mountDynamicData.Add(nestID+1, mountDataModelMgr);
        return mountDataModelMgr;
    }


    /// <summary>
    /// Incubation stores state 2 with the egg's quality, IsIncubating stores state 3, Sell resets
    /// to AddNest's empty state 1, and BreakHull stores state 4 with the given mount at level 1.
    /// Each one overwrites the entry at nestID. The models are built locally, so their setters fire
    /// before anyone could subscribe and no listener reacts.
    /// </summary>
    public void Incubation(int nestID,int egg)
    {
        MountDataModelMgr mountDataModelMgr = new MountDataModelMgr();
        mountDataModelMgr.State = 2;
        mountDataModelMgr.EggQuality = egg;
        mountDataModelMgr.MountID = MOUNTID.Null;
        mountDataModelMgr.MountLevel = 0;
        LoadingSaveData.GetInstance().mountDynamicData[nestID] = mountDataModelMgr;
    }

    public void IsIncubating(int nestID, int egg)
    {
        MountDataModelMgr mountDataModelMgr = new MountDataModelMgr();
        mountDataModelMgr.State = 3;
        mountDataModelMgr.EggQuality = egg;
        mountDataModelMgr.MountID = MOUNTID.Null;
        mountDataModelMgr.MountLevel = 0;
        LoadingSaveData.GetInstance().mountDynamicData[nestID] = mountDataModelMgr;
    }

    public void Sell(int nestID)
    {
        MountDataModelMgr mountDataModelMgr = new MountDataModelMgr();
        mountDataModelMgr.State = 1;
        mountDataModelMgr.EggQuality = 0;
        mountDataModelMgr.MountID = MOUNTID.Null;
        mountDataModelMgr.MountLevel = 0;
        LoadingSaveData.GetInstance().mountDynamicData[nestID] = mountDataModelMgr;
    }

    public void BreakHull(int nestID, MOUNTID mountKinds)
    {
        MountDataModelMgr mountDataModelMgr = new MountDataModelMgr();
        mountDataModelMgr.State = 4;
        mountDataModelMgr.EggQuality = 0;
        mountDataModelMgr.MountID = mountKinds;
        mountDataModelMgr.MountLevel = 1;
        LoadingSaveData.GetInstance().mountDynamicData[nestID] = mountDataModelMgr;
    }


    public void ChooseMount(int nestID)
    {
        // Assigning MountID on the shared model runs MountIDChange, which reloads the level table
        // and pushes the stored level to the UI.
        numberNest = nestID;
        mountDataModelMgr.MountID = LoadingSaveData.GetInstance().mountDynamicData[numberNest].MountID;
    }

    public void MountLevelUp(int nestID,int level)
    {
        // Raises the stored level for nestID by one, then mirrors it into the shared model, which
        // runs LevelChange and updates the UI.
        LoadingSaveData.GetInstance().mountDynamicData[nestID].MountLevel += 1;
        mountDataModelMgr.MountLevel = LoadingSaveData.GetInstance().mountDynamicData[nestID].MountLevel;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            // Debug hotkey; assumes the keys run without gaps from 1 to Count.
            for (int z = 1; z <= LoadingSaveData.GetInstance().mountDynamicData.Count; z++)
            {
                MyDebug.Log(LoadingSaveData.GetInstance().mountDynamicData[z].MountID);            
            }
        }
    }
   
}
