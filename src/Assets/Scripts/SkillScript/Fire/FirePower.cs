/*
 * Runs a timed weapon pod attached to the caster. It spins and grows in, unfolds eight child
 * weapons and keeps two guns firing bullet clones in a self-restarting loop. It then launches a
 * level-based number of missiles from alternating sides, folds the weapons, spins out and destroys
 * itself. WaitWeapon drives the opening and hands over to WaitRelease, and OpenFire reads the
 * mortar list that WaitWeapon fills, so missiles can only fire after that setup. If the caster
 * raises its destroy event first, the pod explodes and is removed at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class FirePower : SkillManager
{
	//子弹发射处
	public List<Vector3> pos = new List<Vector3>();
	/// <summary>
	/// pos and angle are read only at indices 1 (right side) and 2 (left side), paired index for
	/// index, so each needs at least three entries.
	/// </summary>
	public List<float> angle = new List<float>();
	private GameObject bullet;
	private Character character;
	/// <summary>
	/// Holds only Mortar_1 and Mortar_2, in that order; OpenFire picks one by missile parity.
	/// </summary>
	private List<GameObject> weapon=new List<GameObject>();
	private List<GameObject> weapon_1 = new List<GameObject>();
	private GameObject missile;
	private tk2dSprite fire_1;
	private tk2dSprite fire_2;
	private int num =2;//导弹数量
	private int level;
	
	void Start () { 
		bullet = transform.FindChild ("Bullet").gameObject;
		missile = Resources.Load ("Prefab/Missile") as GameObject;
		fire_1 = transform.FindChild ("Bullet1").GetComponent<tk2dSprite> ();
		fire_2 = transform.FindChild ("Bullet2").GetComponent<tk2dSprite> ();
		// The level is 1-based and indexes the table at level-1. Attribute 0 is the missile count
		// and attribute 1 becomes attribute_1, which each missile uses as its horizontal tracking
		// range.
		level= conjure.GetComponent<CharacterAttribute> ().skillLevels [5];
		num = int.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.Hotfire].skilldata[level-1].skillAttribute[0]);
		attribute_1 = float.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.Hotfire].skilldata[level-1].skillAttribute[1]);
		transform.parent = conjure;
		transform.localPosition = new Vector3 (-0.4f,1.15f,0.1f);
		character = conjure.GetComponent<Character> ();
		StartCoroutine ("WaitWeapon");
		character.DestoryEvent += DestroyEvent;
	}
	void Update () {
	
	}
	void OnDisable()
	{
		character.DestoryEvent -= DestroyEvent;
	}
	//防止技能卡住
	void DestroyEvent()
	{
		// Used when the caster is destroyed mid-skill: it spawns an explosion at the pod and
		// removes it without running the close sequence.
		transform.parent = null;
		Instantiate (Resources.Load ("Effect/Missile_Explode") as GameObject,transform.position ,Quaternion.identity);
		Destroy (gameObject);
	} 
	//武器播放启动动画
	IEnumerator WaitWeapon()
	{
		iTween.ScaleTo (gameObject,iTween.Hash("x" ,2.0f, "y",2.0f, "time",0.5f,"easetype", iTween.EaseType.linear));
		iTween.RotateAdd (gameObject,iTween.Hash("z" ,720.0f,"time",0.5f,"easetype", iTween.EaseType.linear));
		// The extra 0.5 s after the 0.5 s tween lets the spin-in finish before the weapons appear
		// in three waves 0.1 s apart.
		yield return new WaitForSeconds (1.0f);
		GameObject wea = transform.FindChild ("Gun_1").gameObject;
		StartCoroutine ("WaitOnTurn",wea);
		weapon_1.Add(wea);
		wea = transform.FindChild ("Gun_2").gameObject;
		StartCoroutine ("WaitOnTurn",wea);
		weapon_1.Add(wea);
		yield return new WaitForSeconds (0.1f);
		wea = transform.FindChild ("Mortar_1").gameObject;
		StartCoroutine ("WaitOnTurn",wea);
		weapon.Add (wea);
		weapon_1.Add(wea);
		wea = transform.FindChild ("Mortar_2").gameObject;
		StartCoroutine ("WaitOnTurn",wea);
		weapon.Add (wea);
		weapon_1.Add(wea);
		yield return new WaitForSeconds (0.1f);
		wea= transform.FindChild ("BoxGun_1").gameObject;
		StartCoroutine ("WaitOnTurn",wea);
		weapon_1.Add(wea);
		wea = transform.FindChild ("BoxGun_2").gameObject;
		StartCoroutine ("WaitOnTurn",wea);
		weapon_1.Add(wea);
		wea = transform.FindChild ("BoxGun_3").gameObject;
		StartCoroutine ("WaitOnTurn",wea);
		weapon_1.Add(wea);
		wea = transform.FindChild ("BoxGun_4").gameObject;
		StartCoroutine ("WaitOnTurn",wea);
		weapon_1.Add(wea);
		// Both firing loops run under the coroutine name PlayGunAnim, so one StopCoroutine call in
		// WaitRelease ends them together.
		GameObject wp_1 = transform.FindChild ("Gun_1").gameObject;
		GameObject wp_2 = transform.FindChild ("Gun_2").gameObject;
		StartCoroutine ("PlayGunAnim",wp_1.GetComponent<tk2dSprite>());
		StartCoroutine ("PlayGunAnim",wp_2.GetComponent<tk2dSprite>());
		yield return new WaitForSeconds (0.5f);
		StartCoroutine("WaitRelease");
	}
	//武器旋转
	IEnumerator WaitOnTurn(GameObject wp)
	{
		wp.SetActive (true);
		tk2dSprite sprite = wp.GetComponent<tk2dSprite>();
		// Grows by 0.2 per frame until the x scale reaches 1, about five frames from a scale of 0.
		while (sprite.scale.x < 1.0f)
		{
			sprite.scale += new Vector3 (0.2f,0.2f,0);
			yield return 0;
		}
	}
	//机炮开火动画
	private IEnumerator PlayGunAnim (tk2dSprite sprite)
	{
		SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance().audioClip["Gun"] ,transform.position, 1, false, 0.0f);
		GameObject obj = Instantiate (bullet) as GameObject;
		obj.transform.parent = transform;
		obj.SetActive (true);
		SkillManager bulle = obj.GetComponent<SkillManager>();
		bulle.conjure = conjure;
		bulle.attribute_1 = 50;
	
		// The gun's local x picks the side: a gun right of centre fires from pos[1] with
		// attribute_2 1, the other from pos[2] with attribute_2 0.
		if (sprite.transform.localPosition.x > 0)
		{
			bulle.attribute_2 =1.0f;
			obj.transform.localPosition = pos [1];
			obj.transform.eulerAngles = new Vector3(0,0,angle[1]);
		}
		else
		{
			bulle.attribute_2 =0;
			obj.transform.localPosition = pos [2];
			obj.transform.eulerAngles = new Vector3(0,0,angle[2]);
		}
		fire_1.scale = new Vector3 (1.0f,1.0f,1.0f);
		fire_2.scale = new Vector3 (1.0f,1.0f,1.0f);
		yield return new WaitForSeconds(0.04f);
		fire_1.scale = new Vector3 (0,0,1.0f);
		fire_2.scale = new Vector3 (0,0,1.0f);
		// Each cycle takes about 0.08 s: a 0.04 s muzzle flash, then two sprite frames, then a
		// restart under the same name.
		sprite.SetSprite ("_0002_图层-131");
		yield return new WaitForSeconds(0.04f);
		sprite.SetSprite ("_0002_图层-90");
		StartCoroutine("PlayGunAnim",sprite);
	}
	//武器机关枪收回
	IEnumerator WaitOnClose(GameObject wp)
	{
		tk2dSprite sprite = wp.GetComponent<tk2dSprite>();
		while (sprite.scale.x > 0)
		{
			sprite.scale -= new Vector3 (0.2f,0.2f,0);
			yield return 0;
		}
		wp.SetActive (false);
	}
	//武器旋转
	IEnumerator WaitTurn(GameObject wp)
	{
		tk2dSprite sprite = wp.GetComponent<tk2dSprite>();
		// A muzzle pulse: grows in steps of 0.2 to full size, then shrinks in steps of 0.25 back
		// to zero.
		while (sprite.scale.x < 1.0f)
		{
			sprite.scale += new Vector3 (0.2f,0.2f,0);
			yield return 0;
		}
		while (sprite.scale.x > 0)
		{
			sprite.scale -= new Vector3 (0.25f,0.25f,0);
			yield return 0;
		}
	}
	//发射导弹
	IEnumerator WaitRelease()
	{
		// OpenFire gets the count before the decrement, so num 3 gives OpenFire(3), (2), (1), 0.5
		// s apart.
		while (num > 0)
		{
			OpenFire (num);
			num--;
			yield return  new WaitForSeconds (0.5f);
		}
		yield return new WaitForSeconds (0.4f);
		// After the last missile, the flashes are hidden and the gun loops stopped before every
		// weapon folds away.
		transform.FindChild ("Bullet1").gameObject.SetActive (false);
		transform.FindChild ("Bullet2").gameObject.SetActive (false);
		StopCoroutine ("PlayGunAnim");
		for (int i =0; i<weapon_1.Count; i++)
		{
			StartCoroutine("WaitOnClose",weapon_1 [i]);
		}
		yield return new WaitForSeconds (0.2f);
		iTween.RotateAdd (gameObject,iTween.Hash("z" ,360.0f,"time",0.2f,"easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds (0.2f);
		iTween.ScaleTo (gameObject,iTween.Hash("x" ,0,"y",0,"time",0.15f,"easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds (0.2f);
		Destroy (gameObject);
	}
	/// <summary>
	/// 发射导弹
	/// 按顺序
	/// </summary>
	private void OpenFire(int i)
	{
		// i%2+1 picks the side: i 3 and 1 use pos[2], Bullet2 and weapon[1], while i 2 uses
		// pos[1], Bullet1 and weapon[0]. attribute_2 receives num, equal to i here.
		GameObject missileObj = null;
		SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance().audioClip["Rocket"],transform.position, 1, false, 0.0f);
		missileObj = Instantiate (missile) as GameObject;
		missileObj.transform.parent = transform;
		missileObj.SetActive (true);
		SkillManager skill = missileObj.GetComponent<SkillManager> ();
		skill.conjure = conjure;
		skill.attribute_1 = attribute_1;
		skill.attribute_2 = num;
		missileObj.transform.localPosition = pos [i%2+1];
		missileObj.transform.eulerAngles = new Vector3 (0,0,angle[i%2+1]);
		StartCoroutine ("WaitTurn",transform.FindChild ("Bullet" + (i % 2 + 1).ToString()).gameObject);
		weapon [i % 2].GetComponent<tk2dSpriteAnimator> ().Play ("pao");
	}
	IEnumerator WaitFire(GameObject wea)
	{
		iTween.MoveAdd (wea,iTween.Hash("y",-0.3f,"time",0.05f,"easetype", iTween.EaseType.linear));
		iTween.ScaleTo (wea,iTween.Hash("x",1.2f,"y",1.2f,"time",0.05f,"easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds (0.05f);
		iTween.MoveAdd (wea,iTween.Hash("y",0.3f,"time",0.15f,"easetype", iTween.EaseType.linear));
		iTween.ScaleTo (wea,iTween.Hash("x",1.0f,"y", 1.0f,"time",0.15f,"easetype", iTween.EaseType.linear));
	}
}
