/*
 * Drives one egg's hatch countdown. It reads the target time for the egg number of the EggItem on
 * the same object from save data. It then compares that time with server time once a second and
 * writes the remaining time into a text mesh. When time runs out it marks the egg as state 3, both
 * locally and in MountSystemManager. Start resumes the countdown only for an egg already in state
 * 2, while StartHatch begins it for an egg that starts hatching now.
 */
using UnityEngine;
using System;

public class EggHatchTimer : MonoBehaviour
{
    public TextMesh HatchRestTimeText;

    private int PetNumber;//宠物编号
    private DateTime HatchTargetTime;
    private TimeSpan HatchRestTime;
    private int HatchNeedSeconds;//孵化需要秒数
    public bool IsHatching;//判断是否正在孵化
    public bool IsFinishHatch;//判断孵化是否完毕

    EggItem petNest;

    void Start()
    {
        petNest = GetComponent<EggItem>();
        PetNumber = petNest.eggNum;
        JugeCountTime();
    }
    public void StartHatch()
    {
        IsHatching = true;
        IsFinishHatch = false;
        PetNumber = petNest.eggNum;
        NormalCountTime();
    }
    public void NormalCountTime()//普通倒计时
    {
        HatchTargetTime = GetHatchTargetTime(PetNumber);
        // A delay of 0 runs the first check at once, so the text is filled immediately; the check
        // then repeats every second until StopCountHatchRestTime cancels it.
        InvokeRepeating("JugeHatchRestTime", 0f, 1f);
    }
    //手动停止倒计时
    public void StopCountHatchRestTime(bool isFinished)
    {
        IsHatching = false;
        CancelInvoke("JugeHatchRestTime");
        IsFinishHatch = isFinished;
        // State 3 is written to both the egg and MountSystemManager; the info panel is refreshed
        // only when this egg is the one currently shown.
        petNest.SetStateNum(3);
        MountSystemManager.instance.SetEggState(petNest.eggNum, 3);
        if (petNest == EggInfoManager.instance.GetCurEgg())
        {
            EggInfoManager.instance.FreshPanelInfo();
        }
    }
    //判断孵化时间且是否需要倒计时
    private void JugeCountTime()
    {
        if (petNest.GetState() == 2)
        {
            NormalCountTime();
        }
    }
    //获取孵化剩余时间
    private DateTime GetHatchTargetTime(int PetIndex)
    {
        HatchTargetTime = LoadingSaveData.GetInstance().eggData[PetIndex].time;
        return HatchTargetTime;
    }
    //判断孵化是否完毕
    public void JugeHatchRestTime()
    {
        HatchRestTime = HatchTargetTime - Util_zh.GetTimer(KBEMgr.Instance.NetTime);
        if (HatchRestTime > TimeSpan.Zero)
        {
            IsHatching = true;
            // For example, 1 h 5 min 9 s remaining shows as 01:05:09.
            HatchRestTimeText.text = HatchRestTime.Hours.ToString("00") + ":" + HatchRestTime.Minutes.ToString("00") + ":" + HatchRestTime.Seconds.ToString("00");
            if (petNest == EggInfoManager.instance.GetCurEgg())
            {
                EggInfoManager.instance.FreshPanelInfo();
            }
        }
        else
        {
            StopCountHatchRestTime(true);
        }
    }

    public int GetRestHours()
    {
        HatchRestTime = HatchTargetTime - Util_zh.GetTimer(KBEMgr.Instance.NetTime);
        return HatchRestTime.Hours;
    }
}
