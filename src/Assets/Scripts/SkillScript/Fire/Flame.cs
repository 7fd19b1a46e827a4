/*
 * Plays the start, loop and finish animations of a flame held by the caster and kills other
 * characters it touches. After OnFinish is called from outside, it detaches and destroys itself
 * once the finish animation stops.
 */
using UnityEngine;
/*
 * 继承SkillManager
 * 喷火技能：口中喷火
 */
public class Flame : SkillManager
{
	private tk2dSpriteAnimator anim;
	private bool startEnable;
	private bool finishEnable;
	private bool isStart;
	private void Awake()
	{
		anim = GetComponent<tk2dSpriteAnimator> ();
	}
	void OnEnable()
	{
		startEnable = true;
		finishEnable = false;
		isStart = false;
		collider.enabled = true;
		OnStart ();
	}
	void Start () {

	}

	void Update () {
		// Parenting happens once, on the first Update after each enable.
		if (!isStart)
		{
			transform.parent = conjure;
			isStart = true;
		}
		// finishEnable keeps the loop from starting if OnFinish arrives during FireStart.
		if (!anim.IsPlaying ("FireStart") &&  startEnable &&  !finishEnable )
		{
			OnContinued ();
		}
		if (!anim.IsPlaying ("FireFinish") &&  finishEnable )
		{
			Destroy (gameObject);
		}
	}
	//发射火焰动画
	void OnStart()
	{
		anim.Play ("FireStart");
	}
	//执行动画持续部分
	void OnContinued()
	{
		startEnable = false;
		anim.Play ("Fire");
	}
	//执行结束动画
	public void OnFinish()
	{
		finishEnable = true;
		anim.Play ("FireFinish");
		Invoke ("FinishDone",0.2f); 
	}
	void FinishDone()
	{
		transform.parent = null;
		collider.enabled = false;
	}

	void OnTriggerEnter(Collider collision)
	{
		if (collision.CompareTag("character") && collision.transform != conjure)
		{
			collision.GetComponent<Character> ().DeathEvent (DeathStyle.Fire, conjure,SkillName.TrackRain,0.0f, 0);
		}
	}
}
