/*
 * Builds a lottery screen. Awake creates a pool for the award item prefab, and Start fills
 * HigherAwardPanel and NormalAwardPanel with 18 pooled items each. Start then launches a coroutine
 * chain: getTime waits until GlobalData.curTimeTicks is nonzero and loads the stored target times,
 * and CountHigherTime polls once per second until the Higher target has passed. Each stage reports
 * to FreshState with codes 10, 11 and 12. Two buttons open and close awardPanel.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 幸运抽奖
/// </summary>

public class LuckyDrawManager : MonoBehaviour {
	public tk2dUIItem[] LuckyDrawBtnArr;					//抽奖按钮
	public tk2dUIItem AwardListBtn;							//奖励列表打开关闭按钮
	public tk2dUIItem AwardListCloseBtn;
	public LuckyDrawAwardItem itemPre;						//奖励列表的元素预制
	private LuckyDrawAwardItem itemTmp;
	public Transform awardPanel;							//抽奖奖励列表

	private System.DateTime netTime;						//网络时间
	private System.DateTime HigherTargetTime;				//Higher抽奖的的倒计时
	private System.DateTime NormalTargetTime;				//Normal抽奖的目标倒计时
	private bool isFreeHigher;								//Higher抽奖是否可以免费抽
	private bool isFreeNormal;								//Normal抽奖是否可以免费抽
	
	public tk2dUIItem[] LuckyDrawBtns;

	void Awake () {
		ObjectPoolExtensions.CreatePool<LuckyDrawAwardItem>(itemPre);
	}

	void OnEnable(){
		AwardListBtn.OnClick += OpenAwardPanel;
		AwardListCloseBtn.OnClick += CloseAwardPanel;
	}

	void OnDisable(){
		AwardListBtn.OnClick -= OpenAwardPanel;
		AwardListCloseBtn.OnClick -= CloseAwardPanel;
	}

	// Use this for initialization
	void Start () {


		#region AwardInit
		Transform Higher = awardPanel.transform.FindChild("HigherAwardPanel");
		Transform Normal = awardPanel.transform.FindChild("NormalAwardPanel");

		Vector3 vectPos = Vector3.zero;
		//HigherAward
		for (int i = 0; i < 18; i++) {
			//抽奖面板
			itemTmp = ObjectPoolExtensions.Spawn(itemPre);
			itemTmp.transform.SetParent(Higher);
			// Nine columns spaced 0.75 from x -3 and two rows spaced 0.74 from y -0.37; for
			// example, i = 10 gives x = 1*0.75-3 = -2.25 and y = 1*0.74-0.37 = 0.37.
			vectPos.x = i % 9 * 0.75f - 3;
			vectPos.y = i / 9 * 0.74f - 0.37f;
			itemTmp.transform.localPosition = vectPos;
			itemTmp.transform.localScale = Vector3.one;
			itemTmp.numValue = 12;
		}
		
		for (int i = 0; i < 18; i++) {
			//抽奖面板
			itemTmp = ObjectPoolExtensions.Spawn(itemPre);
			itemTmp.transform.SetParent(Normal);
			vectPos.x = i % 9 * 0.75f - 3;
			vectPos.y = i / 9 * 0.74f - 0.37f;
			itemTmp.transform.localPosition = vectPos;
			itemTmp.transform.localScale = Vector3.one;
			itemTmp.numValue = 12;
		}
		#endregion

		StartCoroutine("JudgeHigherTime");
	}

	IEnumerator getTime(){
		// Yielding a value waits one frame, so this polls each frame until the time ticks are set.
		while(GlobalData.curTimeTicks == 0){
			yield return 1;
		}
		netTime = Util_zh.GetTimer(KBEMgr.Instance.NetTime);
		// Without a stored key, the default is the current net time, so the target equals now and
		// no countdown runs.
		HigherTargetTime = Util_zh.GetTimer(PlayerPrefs.GetInt("HigherTargetTime",
		                                                              Util_zh.GetTimestamp(Util_zh.GetTimer(KBEMgr.Instance.NetTime))));
		NormalTargetTime = Util_zh.GetTimer(PlayerPrefs.GetInt("NormalTargetTime",
				Util_zh.GetTimestamp(Util_zh.GetTimer(KBEMgr.Instance.NetTime))));
	}

	IEnumerator JudgeHigherTime(){
		yield return StartCoroutine("getTime");
		yield return StartCoroutine("CountHigherTime");
		// Code 12 is reported after the countdown finishes or when it was never positive.
		FreshState(12, HigherTargetTime - Util_zh.GetTimer(KBEMgr.Instance.NetTime));
	}

	IEnumerator CountHigherTime(){
		// Truncated to whole seconds. Code 10 is reported once when time remains, then code 11
		// before each one-second wait.
		int totalSeconds = (int)(HigherTargetTime - Util_zh.GetTimer(KBEMgr.Instance.NetTime)).TotalSeconds;
		if(totalSeconds > 0){
			FreshState(10, HigherTargetTime - Util_zh.GetTimer(KBEMgr.Instance.NetTime));
		}
		while(totalSeconds > 0){
			FreshState(11, HigherTargetTime - Util_zh.GetTimer(KBEMgr.Instance.NetTime));
			yield return new WaitForSeconds(1);
			totalSeconds = (int)(HigherTargetTime - Util_zh.GetTimer(KBEMgr.Instance.NetTime)).TotalSeconds;
		}
	}

	/// <summary>
	/// 刷新按钮状态
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="offsetTime">Offset time.</param>
	void FreshState(int type, System.TimeSpan offsetTime){
	}

	#region ButtonClick
	void OpenAwardPanel(){
		awardPanel.gameObject.SetActive(true);
	}

	void CloseAwardPanel(){
		awardPanel.gameObject.SetActive(false);
	}
	#endregion

	// Update is called once per frame
	void Update () {
		// Pressing A switches to scene index 5.
		if(Input.GetKeyDown(KeyCode.A)){
			UISceneManager.Instance.SwitchSence(5);
		}
	}
}
