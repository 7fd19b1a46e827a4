/*
 * Manages the player's egg and mount lists held in LoadingSaveData: buying and selling eggs,
 * adding, levelling and selling mounts, and reading their configuration from LoadingResources.
 * Eggs and mounts are addressed by list index, so removing one shifts the indices of every entry
 * after it. Each egg list change is followed by NestDeal and each new mount by MountDeal.
 * Level-ups are sent through KBEMgr, and new or levelled mounts are reported to the collector.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class MountSystemManager : MonoBehaviour
{
    /// <summary>
    /// Set in every Awake so callers can reach the component statically.
    /// </summary>
    public static MountSystemManager instance;
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
    }
    #region 事件系统
    private void OnValueUpdateEventArgs(object obj, ValueUpdateEventArgs valueUpdateEventArgs)
    {
        if (valueUpdateEventArgs.key == "MountId")
        {
           
        }
        if (valueUpdateEventArgs.key == "MountLevel")
        {
           
        }
    }
    #endregion

    //购买一个鸟蛋
    public void BuyOneEgg(int quality)
    {
        EggData _ldata = new EggData();
        _ldata.quality = quality;
        _ldata.state = 2;
        // nestData is indexed by quality, and its time is taken as hours: a time of 2.5 becomes a
        // 2-hour TimeSpan because the int cast truncates.
        float time = Singleton<LoadingResources>.Instance.nestData[quality].time;
        TimeSpan _Ts = new TimeSpan((int)time, 0, 0);
        // The hatch time is the converted network time plus that duration.
        _ldata.time = Util_zh.GetTimer(KBEMgr.Instance.NetTime) + _Ts;
        LoadingSaveData.GetInstance().eggData.Add(_ldata);
        LoadingSaveData.GetInstance().NestDeal();
    }

    //卖掉一个鸟蛋
    public List<EggData> SellOneEgg(int i)
    {
        // Too-large indices are ignored and the unchanged list is returned; a negative index still
        // reaches RemoveAt and throws ArgumentOutOfRangeException.
        if (i < LoadingSaveData.GetInstance().eggData.Count)
        {
            LoadingSaveData.GetInstance().eggData.RemoveAt(i);
            LoadingSaveData.GetInstance().NestDeal();
        }

        return LoadingSaveData.GetInstance().eggData;

    }


    // 添加新坐骑
    public void AddOneMount(MOUNTID mountId)
    {
        MountData _data = new MountData();        
         _data.mountId = mountId;
        _data.level = 1;
        _data.skillLevel = 1;
            LoadingSaveData.GetInstance().mountData.Add(_data);
            // MountDeal receives the index of the mount just appended.
            LoadingSaveData.GetInstance().MountDeal(LoadingSaveData.GetInstance().mountData.Count - 1);
        MonoSingleton<TJSDK>.Instance.Collector.OnMountInfo(mountId.ToString(), _data.level.ToString(), _data.skillLevel.ToString());
    }

    //修改蛋状态
    public void SetEggState(int eggNum, int eggState)
    {
        // The index must be within eggData, or the indexer throws.
        LoadingSaveData.GetInstance().eggData[eggNum].state = eggState;
    }
    
    //修改蛋的孵化时间
    public void SetEggHatchTime(int eggNum, DateTime hatchTime)
    {
        LoadingSaveData.GetInstance().eggData[eggNum].time = hatchTime;
    }

    //作用是进行坐骑升级
    public bool MountLevelUp(int i)
    {
        MountData _data = LoadingSaveData.GetInstance().mountData[i];

        // The maximum level is the number of entries in the mount's level table: with 10 entries,
        // a level-9 mount rises to 10 and a level-10 mount returns false.
        int _Max = GetMountMaxLevel(i);
        if (_data.level < _Max)
        {
            _data.level += 1;
            // The local level is raised before the request is sent, so the request carries the new
            // value.
            KBEMgr.Instance.reqUpdateMountInfo(_data.id, _data.ConvertToSavedDictionary(), _data);
            MonoSingleton<TJSDK>.Instance.Collector.OnMountInfo(_data.mountId.ToString(), _data.level.ToString(), _data.skillLevel.ToString());
            return true;
        }
        return false;
    }

    //卖坐骑
    public List<MountData> SellOneMount(int i)
    {
        // Same out-of-range handling as SellOneEgg.
        if (i < LoadingSaveData.GetInstance().mountData.Count)
        {
            LoadingSaveData.GetInstance().mountData.RemoveAt(i);
        }
        return LoadingSaveData.GetInstance().mountData;

    }

    //获取坐骑数据
    public MountData GetMountData(int i)
    {
        return LoadingSaveData.GetInstance().mountData[i];
    }

    //获取坐骑最大等级
    public int GetMountMaxLevel(int i)
    {        
        MOUNTID mountId = LoadingSaveData.GetInstance().mountData[i].mountId;
        return Singleton<LoadingResources>.Instance.mountSaveData[mountId].mountLevel.Count;
    }

    //获取坐骑设定数据
    public MountBean GetMountConfigureData(int i)
    {
        MountData _data = LoadingSaveData.GetInstance().mountData[i];
        // Levels are 1-based, so level 1 reads entry 0.
        return Singleton<LoadingResources>.Instance.mountSaveData[_data.mountId].mountLevel[_data.level - 1];
    }
    //获取坐骑下级的设定数据
    public MountBean GetMountNextConfigureData(int i)
    {
        MountData _data = LoadingSaveData.GetInstance().mountData[i];
        // Reads entry level, which is the next level's row; for a mount at its maximum level this
        // index equals the table's Count and throws.
        return Singleton<LoadingResources>.Instance.mountSaveData[_data.mountId].mountLevel[_data.level];
    }
    //获取坐骑Info
    public MountInfoData GetMountInfoData(int i)
    {
        MountData _data = LoadingSaveData.GetInstance().mountData[i];
        return Singleton<LoadingResources>.Instance.MountInfoData[_data.mountId];
    }

}
