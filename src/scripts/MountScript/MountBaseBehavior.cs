/*
 * Base for the pooled mounts. On each enable it finds the MountTools and MountScriptLWF on the
 * object, resets the state flags, subscribes Initial and ReleaseAttack to MountTools.MountStart
 * and MountAttack, and schedules OnDeal. Subclasses override the virtual hooks, which do nothing
 * here except OnDeal.
 */
using UnityEngine;
using PathologicalGames;

public class MountBaseBehavior : MonoBehaviour {

	protected MountBean mountData;				//坐骑数据
	public MountScriptLWF mountScriptLWF;
	
	protected Transform conjure;				//召唤孩子
	protected Character character;				//召唤角色

	protected MountTools mountTools;

	/// <summary>
	/// Set true by a subclass's Initial and false by its OnFinish. Subclasses check it in Update
	/// and ReleaseAttack.
	/// </summary>
	protected bool openEnable = false;													//控制开关
	protected bool isjump;												//是否为跳跃
	protected bool isAttack;												//判断攻击
	protected bool isAccerateFinish;										//完成加速时间
	protected bool isAttackAccerateFinish;										//完成攻击加速时间
	protected Vector3 lastFramePosition;				//角色位置
	
	protected float mountDuration = 9;			//持续时间
	protected float mountAttack = 3;			//攻击时间
	protected float mountAcceleratTime = 4;		//加速时间
	
	protected float mountAddVelocity = 3;		//移动加速度
	protected float mountAttackTime = 2.5f;		//攻击动画时间
	protected float mountAttackDistance = 5f;	//攻击距离

	#region 基础
	void OnEnable() {
		mountTools = GetComponent<MountTools> ();
		mountScriptLWF = GetComponentInChildren<MountScriptLWF> ();
		isjump = false;
		isAttack = false;
		openEnable = false;
		lastFramePosition = transform.position;
		mountTools.MountStart += new MountTools.MountEvent (Initial);
		mountTools.MountAttack += new MountTools.MountEvent (ReleaseAttack);
		// OnDeal runs 0.02 s later rather than immediately.
		Invoke ("OnDeal", 0.02f);
	}

	#endregion
	#region 坐骑行动

	/// <summary>
	/// Detaches the mount, moves it to x = -20 and stops its animation.
	/// </summary>
	protected virtual void OnDeal() {
		transform.parent = null;
		transform.position = new Vector3(-20 , 0 , 0);
		mountScriptLWF.lwfSprite.Stop();
	}

	protected virtual void Initial() {

	}
	
	protected virtual void Jump() {
		
	}
	
	protected virtual void Run() {
		
	}
	
	protected virtual void FallDown() {
		
	}

	protected virtual void CheckState() {

	} 

	
	protected virtual void OnFinish() {
		
	}
	
	protected virtual void ReleaseAttack() {

	}

	#endregion

	#region Unity Event
	private void Update () {
		
	}
	
	/// <summary>
	/// Removes the handlers added in OnEnable, so a later re-enable does not add them twice.
	/// </summary>
	void OnDisable() {
		mountTools.MountStart -= new MountTools.MountEvent (Initial);
		mountTools.MountAttack -= new MountTools.MountEvent (ReleaseAttack);
		
	}
	
	void OnDestory () {
		mountTools.MountStart -= new MountTools.MountEvent (Initial);
		mountTools.MountAttack -= new MountTools.MountEvent (ReleaseAttack);
	}
	#endregion
}
