/*
 * Flies a tank shell forward and upward from where TankCrol spawns it. TankCrol sets PurView and
 * Conjure right after Instantiate. On touching an object tagged earth, the shell spawns a ground
 * explosion with a sound and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class TankShell : MonoBehaviour {

	private tk2dSpriteAnimator spriteAnimator;
	private float purview;
	private Transform conjure;

	public float PurView { get { return purview; } set { purview=value; } }
	public Transform Conjure { get { return conjure; } set { conjure=value; } }

	// Use this for initialization
	void Start () {
		spriteAnimator = GetComponent<tk2dSpriteAnimator>();
		spriteAnimator.Play("Sheel");
		// The launch speed is fixed at 14 on x and 2 on y, and gravity on the rigidbody bends the
		// path.
		rigidbody.velocity = new Vector3(14, 2, 0);
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void OnTriggerEnter(Collider collision)
	{
		if (collision.CompareTag("earth"))
		{
			// The collider and motion are shut off before Destroy, so the same frame cannot
			// trigger again.
			Instantiate((Resources.Load ("Effect/Missile_Exp_Ground") as GameObject),transform.position,Quaternion.identity);
			SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boom_2"],transform.position);
			collider.enabled = false;
			rigidbody.useGravity = false;
			rigidbody.velocity = new Vector3(0, 0, 0);
			Destroy(gameObject); 
		}
	}

	private IEnumerator OnFinish() {
		OnTriggerEvent();
		yield return new WaitForSeconds(0.7f);
		Destroy (gameObject);
	}

	/// <summary>
	/// Raises a fire death trigger at the shell's position, passing Conjure and PurView.
	/// </summary>
	private void OnTriggerEvent() {
		// 触发事件，死亡类型=火焰 召唤孩子
		GameManager.intance.TriggerDeath (Conjure, transform.position, PurView, DeathStyle.Fire,SkillName.Mount);
	}
}
