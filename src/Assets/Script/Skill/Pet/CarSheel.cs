/*
 * Drives a pooled car projectile. The script sits on a child and moves its parent right at 12
 * units/s each frame. After a one-frame delay it plays the parent's LWF animation, and the
 * animation frame number times the rest. Past frame 40 the child slides further right in growing
 * steps; at frame 58 its collider turns off; at frame 79 the parent is despawned to the prefabs
 * pool. Any character except the rider that enters the trigger gets a fire death.
 */
using UnityEngine;
using System.Collections;

public class CarSheel : MonoBehaviour
{

	private Transform conjure;
	private LWFPlayerAnimatedSprite spriteAnim;
	private Transform hisParent;

	private float speed = 12;
	private float currentFrameSpeed;

	private bool isplay;

	void Awake() {
	
		// The parent is the pooled object that Update moves and that is despawned at frame 79.
		hisParent = transform.parent;
		spriteAnim = hisParent.gameObject.GetComponentInChildren<LWFPlayerAnimatedSprite> ();
	}

	void OnEnable ()
	{
		isplay = false;
		// OnEnable resets the position, the collider and the playing flag, so a reused instance
		// starts fresh.
		transform.localPosition = Vector3.zero;
		collider.enabled = true;
		StartCoroutine("PlayAnim");
	}

	void Start ()
	{
		currentFrameSpeed = .2f;
	}

	public Transform Conjure {
		get {
			return conjure;
		}
		set {
			conjure = value;
		}
	}

	IEnumerator PlayAnim() {
		// Waits one frame before starting the animation. Update ignores frame numbers until isplay
		// is set.
		yield return 0;

		spriteAnim.Play ();

		isplay = true;

		StopCoroutine ("PlayAnim");
	}
	
	void Update ()
	{
		//parent move
		hisParent.Translate(Vector3.right * speed * Time.deltaTime);


		if (isplay) {
			if (spriteAnim.frameNo > 40) {
				// The step grows by 0.02 each frame. It starts at 0.2 from Start, so the first
				// steps are 0.22, 0.24 and so on.
				currentFrameSpeed += 0.02f;

				transform.localPosition += new Vector3 (currentFrameSpeed, 0, 0);
			}
			

			if (spriteAnim.frameNo == 58) {
				collider.enabled = false;
			}
			
			
			if (spriteAnim.frameNo == 79) {
				spriteAnim.Stop();
				MonoSingleton<AssembleModel>.Instance.Despawn (hisParent, "prefabs");
			}
		}
		
	}


	void OnTriggerEnter (Collider collision)
	{	
		// The rider is excluded by transform comparison. Conjure must be set after spawning.
		if (collision.CompareTag ("character")&& conjure != collision.transform) {
			collision.GetComponent<Character> ().DeathEvent (DeathStyle.Fire, conjure, SkillName.Mount, 0f ,0);
		}
	}

}
