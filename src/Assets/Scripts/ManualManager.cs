/*
 * Tracks a stamina value that regains one point every three minutes of network time, up to a cap
 * saved in PlayerPrefs. All regeneration state lives in TargetTime, the network time at which
 * stamina will be full, and it is saved whenever it moves. While stamina is below the cap,
 * FreshTime runs every second and works out both the value and the countdown from the gap between
 * TargetTime and the network clock. FreshManualValue stops the countdown once the cap is reached.
 * Spending, adding and raising the cap all shift TargetTime first, so the next tick agrees with
 * the new value.
 */
using UnityEngine;
using System;

//体力管理
public class ManualManager : MonoBehaviour {
	
	private const int MinutesPerManual = 3;//每个体力恢复时间分钟数
	private static ManualManager instance;
	/// <summary>
	/// Returns the existing instance in the scene, or creates a new GameObject that carries one if
	/// none exists; Awake also sets it to itself.
	/// </summary>
	public static ManualManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(ManualManager)) as ManualManager;
				if (instance == null) {
					instance = new GameObject ("ManualManager").AddComponent<ManualManager> ();
				}
			}
			return instance;
		}
	}

	private int manualValue = 0;
	private int ManualUpperLimit = 60;//体力上限
	public  int ManualValue {
		get {
			return manualValue;		
		}
		// Negative values clamp to 0. Assigning the current value does nothing, so no refresh or
		// sync runs.
		set {
			if (value != manualValue) {
				if (value < 0) {
					value = 0;
				}
				manualValue = value;
				FreshManualValue();
			}
		}
	}

	public static int Minute;//用于显示分
	public static int Second;//用于显示秒
	private int curNetTime {
		get {
			return MonoSingleton<KBEMgr>.Instance.NetTime;
		}
	}
	private int DateOffset;

	public TextMesh ManualText;
	public TextMesh TimeText;

	private int TargetTime;
	private int _svrTimeStamp = 0;
	//每次体力减少、增加都存储时间
	private int svrTimeStamp
	{
		// A cached 0 counts as not loaded, so it reads PlayerPrefs and falls back to the current
		// network time when nothing is saved.
		get{
			if(_svrTimeStamp==0){
				_svrTimeStamp = PlayerPrefs.GetInt("svrTimeStamp",curNetTime);
			}
			return _svrTimeStamp;
		}
		set{
			 _svrTimeStamp = value;
			PlayerPrefs.SetInt("svrTimeStamp",_svrTimeStamp);
		}
	
	}

	void Awake () {
		instance = this;
	}
	
	void Start () {
		InitManual ();
	}

	/// <summary>
	/// Reaching or passing the cap stops the per-second countdown. The text always shows value/cap.
	/// </summary>
	void FreshManualValue(){
		if(manualValue>=ManualUpperLimit){
			StopCountTime();
		}
		ManualText.text = manualValue.ToString() + "/" + ManualUpperLimit;
		//同步体力传到服务器
		AccountInformation.GetInstance ().Physical = manualValue-AccountInformation.GetInstance().Physical;
	}

	//初始化体力值
	void InitManual(){
		//体力上限初始化
		ManualUpperLimit = PlayerPrefs.GetInt("ManualUpperLimit",ManualUpperLimit);
		//初始化体力值（上限60）
		ManualValue = AccountInformation.GetInstance().Physical;
		Debug.Log("InitManual:" + AccountInformation.GetInstance().Physical);
		FreshManualValue ();
		if (ManualValue >= ManualUpperLimit) {
			//体力已满，不需要倒计时
			TimerMove(false);
			ManualText.text = ManualValue+"/"+ManualUpperLimit;
		} else {
			//初始化剩余时间（减少体力产生）
			TargetTime = svrTimeStamp;
			//当前时间 - 现有体力回复时间，获取空缺的时间，除以每个体力恢复时间，获得空缺体力数
			DateOffset = TargetTime - curNetTime;
			// A saved target that is already past means stamina refilled fully while away.
			// Otherwise FreshTime takes over and recomputes the value from TargetTime at once,
			// with zero delay.
			if(DateOffset<=0){
				//已回复满
				ManualValue = ManualUpperLimit;
			}else{
				TimerMove(true);
				InvokeRepeating ("FreshTime", 0f, 1f);
			}
		
		}
	}

	//加减体力秒刷新
	void FreshTime(){
		DateOffset =  TargetTime - curNetTime;
		if (DateOffset <= 0) {
			ManualValue = ManualUpperLimit;
			StopCountTime();
			return;
		}

		// Each point takes 180 seconds, so minutes modulo 3 plus seconds give the time to the next
		// point. An offset of 400 s shows 0:40, and Ceiling(400/60/3) = 3 missing points gives 57
		// of a cap of 60.
		Minute =  (DateOffset/60)%MinutesPerManual;
		Second =   DateOffset%60;
		ManualValue = ManualUpperLimit - (int) System.Math.Ceiling(DateOffset/60f/MinutesPerManual);
		ManualText.text = ManualValue.ToString()+"/"+ManualUpperLimit;
		TimeText.text = Minute.ToString()+":"+Second.ToString("00");
	}

	//停止倒计时
	void StopCountTime(){
		CancelInvoke("FreshTime");
		TimerMove (false);
	}

	/// <summary>
	/// Shows or hides the countdown text.
	/// </summary>
	void TimerMove(bool InOut){
		if (InOut) {
			TimeText.renderer.enabled = true;
		} else {
			TimeText.renderer.enabled = false;
		}
	}
	#region 体力值减少
	//体力减少
	public bool IsSubtractManual(int value){
		// Returns true when stamina covers the cost; otherwise it writes the negated cost to the
		// account's Manual field and returns false.
		if (ManualValue >= value) {
			return true;	
		}
		AccountInformation.GetInstance().Manual = -value;
		return false;
	}

	public void SubtractManual(int value){
		Debug.Log("ManualValue:"+ManualValue+",value:"+value);
		if (ManualValue >= value) {
			// Timing only changes when the result is below the cap. From a full bar the countdown
			// starts now: spending 5 from 60/60 sets TargetTime to now + 900 s. Below the cap, the
			// existing target is pushed back by the same amount.
			if (ManualValue-value < ManualUpperLimit) {
				//切换的时间为减去后时间--需要知道差值Offset
				int manualTimeOffset = value * MinutesPerManual * 60;
				if (ManualValue >= ManualUpperLimit) {
					TargetTime = curNetTime + manualTimeOffset;
					InvokeRepeating ("FreshTime", 0f, 1f);
					TimerMove(true);
				} else {
					TargetTime += manualTimeOffset;
				}
				svrTimeStamp = TargetTime;
			}
			ManualValue -= value;
		}

	}
	#endregion

	#region	体力值增加
	public bool isAddManual(){
		if (ManualValue < ManualUpperLimit) {
			return true;	
		}
		return false;
	}

	public void AddManual(int value){
		int manualTimeOffset = value * MinutesPerManual * 60;
		// The target moves back first because the running FreshTime recomputes the value from
		// TargetTime; without this shift the next tick would undo the added points.
		TargetTime -= manualTimeOffset;
		svrTimeStamp = TargetTime;
		ManualValue += value;
	}
	#endregion

	#region 上限增加
	//体力上限增加
	public void AddManualUpperLimit(int value){
		//计算倒计时
		int manualTimeOffset = value * MinutesPerManual * 60;
		// Below the cap the target is extended, and at the cap the countdown starts now. Above the
		// cap only the points still missing under the new cap are timed: 70 stamina with a cap of
		// 60 raised by 20 gives (80 - 70) * 180 = 1800 s. If the new cap is already met, the
		// target is now.
		if (ManualValue < ManualUpperLimit) {
			TargetTime += manualTimeOffset;
			InvokeRepeating("FreshTime",0f,1f);
			TimerMove(true);		
		} else if(ManualValue == ManualUpperLimit) {
			TargetTime = curNetTime + manualTimeOffset;
			InvokeRepeating("FreshTime",0f,1f);
			TimerMove(true);		
		} else {
			//超出上限
			if (ManualValue < ManualUpperLimit + value) {
				manualTimeOffset = (ManualUpperLimit+value - ManualValue) * MinutesPerManual * 60;
				TargetTime = curNetTime + manualTimeOffset;
				InvokeRepeating("FreshTime",0f,1f);
				TimerMove(true);		
			} else {
				TargetTime = curNetTime;
			}
		}
		//体力上限	
		ManualUpperLimit += value;
		PlayerPrefs.SetInt("ManualUpperLimit",ManualUpperLimit);
		svrTimeStamp = TargetTime;
		FreshManualValue();
	
	}
	#endregion



}
