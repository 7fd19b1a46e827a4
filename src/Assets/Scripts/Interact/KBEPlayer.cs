/*
 * Receives per-player server events and pushes their data into the game's singletons and
 * GlobalData. InstallEvents binds each event to the method of the same name. onFirstLogin either
 * builds fresh starting data or reuses existing data before the next scene loads. The other
 * handlers forward task, prop, chat, time, PVP and payment updates. The set* property handlers are
 * bound but do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class KBEPlayer : KBEBase {
    public bool PayFlag;
    public KBEPlayer() {

    }

    public override void InstallEvents() {
        // Each string must match a method name in this class, since registration is by name.
        KBEngine.Event.registerOut("onFirstLogin", this, "onFirstLogin");

        KBEngine.Event.registerOut("setGold", this, "setGold");
        KBEngine.Event.registerOut("setDiamond", this, "setDiamond");
        KBEngine.Event.registerOut("setEnergy", this, "setEnergy");
        KBEngine.Event.registerOut("setLevel", this, "setLevel");
        KBEngine.Event.registerOut("setExp", this, "setExp");
        KBEngine.Event.registerOut("setPvpCredit", this, "setPvpCredit");
        KBEngine.Event.registerOut("setCupNum", this, "setCupNum");


        KBEngine.Event.registerOut("onUseItem", this, "onUseItem");
        KBEngine.Event.registerOut("onTaskInfo", this, "onTaskInfo");
        KBEngine.Event.registerOut("onHasPropInfo", this, "onHasPropInfo");
        KBEngine.Event.registerOut("onSpecialData", this, "onSpecialData");
        KBEngine.Event.registerOut("onSelectItem", this, "onSelectItem");
        KBEngine.Event.registerOut("onCurrentTime", this, "onCurrentTime");

        KBEngine.Event.registerOut("onShowText", this, "onShowText");
        KBEngine.Event.registerOut("onPvpAllGameParam", this, "onPvpAllGameParam");

        KBEngine.Event.registerOut("onPvpStartFailure", this, "onPvpStartFailure");

        KBEngine.Event.registerOut("onUpdatePayState", this, "onUpdatePayState");


    }


    /// <summary>
    /// flag 0 builds all starting data, including character 1 and mount 0. flag 1 only touches
    /// AccountInformation and sets the name. Every flag value then loads the next scene.
    /// </summary>
    public void onFirstLogin(int flag) {
        if (flag == 0) {
            //加载游戏初始数据
            LoadingSaveData.GetInstance().LoadingFristCheckPointDynamicData();
            LoadingSaveData.GetInstance().LoadingCostumsSaveData();
            LoadingSaveData.GetInstance().LoadingMount();
            LoadingSaveData.GetInstance().LoadingroleDynamicData(0);
            LoadingSaveData.GetInstance().LoadingEgg();
            GlobalData.CharacterTypeNum = 1;
            GlobalData.PetNum = 0;

            AccountInformation.GetInstance().Inti();
            AccountInformation.GetInstance().SomeDataInit();

            LoadingSaveData.GetInstance().LoadingDailyTask();
            LoadingSaveData.GetInstance().LoadingGrowthTask();

            GlobalData.mainPlayerName = MonoSingleton<KBEMgr>.Instance.GetName();
        }
        if(flag == 1) {
            AccountInformation.GetInstance();
            GlobalData.mainPlayerName = MonoSingleton<KBEMgr>.Instance.GetName();
        }
        MonoSingleton<KBEMgr>.Instance.StartLoadNextSence();

    }

    //同步玩家属性变化
    public void setGold(object current, object old) {

    }
    /// <summary>
    /// Like setGold, these property handlers have empty bodies, so the changes are received and
    /// ignored.
    /// </summary>
    public void setDiamond(object current, object old) {

    }

    public void setEnergy(object current, object old) {

    }

    public void setLevel(object current, object old) {

    }

    public void setExp(object current, object old) {

    }

    public void setPvpCredit(object current, object old) {

    }

    public void setCupNum(object current, object old) {

    }


    /// <summary>
    /// Empty body; item-use results are not acted on.
    /// </summary>
    public void onUseItem(int flag,int id) {

    }

    public void onTaskInfo(string dailyTask,string growTask) {
        // An empty string loads tasks through LoadingDailyTask or LoadingGrowthTask; any other
        // value, null included, goes to the Set method. The two task strings are handled
        // independently.
        if (dailyTask == string.Empty) {
            LoadingSaveData.GetInstance().LoadingDailyTask();
        } else {
            LoadingSaveData.GetInstance().SetDailyTask(dailyTask);
        }

        if (growTask == string.Empty) {
            LoadingSaveData.GetInstance().LoadingGrowthTask();
        } else {
            LoadingSaveData.GetInstance().SetGrowthTask(growTask);
        }
    }

    public void onHasPropInfo(List<object> propList) {
        // An empty list uses the parameterless Inti; a null list throws on Count.
        if (propList.Count != 0) {
            AccountInformation.GetInstance().Inti(propList);
        } else {
            AccountInformation.GetInstance().Inti();
        }

    }

    public void onSpecialData(string info) {
        if (info == string.Empty) {
            AccountInformation.GetInstance().SomeDataInit();
        } else {
            AccountInformation.GetInstance().SetSomeData(info);
        }
    }

    public void onSelectItem(int characterIndex,int mountIndex) {
        GlobalData.CharacterTypeNum = characterIndex;
        GlobalData.PetNum = mountIndex;
    }

    /// <summary>
    /// The server time is kept in two places, GlobalData.curTimeTicks and KBEMgr.NetTime.
    /// </summary>
    public void onCurrentTime(int time) {
        GlobalData.curTimeTicks = time;
        MonoSingleton<KBEMgr>.Instance.NetTime = time;
    }

    public void onShowText(int channel,string sender,string message) {
        // Only channel 2 is handled. sender is "name,dbid", so "abc,1001" passes dbid 1001 and
        // name abc.
        if (channel == 2) {
            string[] strs = sender.Split(',');
            ChatSystem.onReceiveMessageFromWorld(long.Parse(strs[1]), strs[0], message);
        }
    }

    public void onPvpAllGameParam(List<object> pvpGameList) {
        PVPSystem.SetPVPAllGameParam(pvpGameList);
    }

    public void onPvpStartFailure(int nError) {
        PVPSystem.TriggerOnPVPEnterLadder(nError);
    }

    public void onUpdatePayState(int state) {
        // Any nonzero state sets PayFlag.
        if (state == 0) {
            PayFlag = false;
        } else {
            PayFlag = true;
        }
    }
}
