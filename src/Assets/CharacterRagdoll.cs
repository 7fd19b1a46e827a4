/*
 * Drives a pooled character ragdoll built from limb GameObjects with rigidbodies and hinge joints.
 * Initialize loads hat, face and cloth prefabs from Resources by the three ID fields, attaches
 * copies to the limbs through InitializeRagdoll, then snapshots each limb's local position.
 * Reaction methods such as ExplodeRagdollWithVelocity, PunchedAway or TrippedUp set limb
 * velocities and start a fade through FadeRagdoll, which Update plays out before calling Recycle
 * on a timer. Once that snapshot exists, each re-enable runs ResetBodyPartPositions to restore
 * pose, velocities, colors and destroyed joints, while OnDisable despawns blood and destroys the
 * accessory copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterRagdoll : MonoBehaviour 
{
	public delegate void RagdollOffscreenDelegate(GameObject ragdoll);

    /// <summary>
    /// Lifetime in seconds shared by all instances; copied into autoDestroyTimer at field init and
    /// again in OnEnable.
    /// </summary>
    protected static float autoDestroyTime = 5;
    
    /// <summary>
    /// Remembered so ResetBodyPartPositions can destroy them when the ragdoll is reused.
    /// </summary>
    protected GameObject attachedGO = null;
    protected GameObject attachedPS = null;

	public GameObject body;
	protected List<GameObject> connectedBodyParts = null;     //used for dismemberment
	protected List<GameObject> disconnectedBodyParts = null;  //used for dismemberment
	/// <summary>
	/// FadeRagdoll sets both; fadeTimer then drains at twice real time, and fadeTimer/fadeTime is
	/// the brightness Update applies.
	/// </summary>
	protected float fadeTime;
	protected float fadeTimer;
	protected bool fading = false;
	protected bool hasExploded = false;
	public GameObject head;
	public GameObject leftArm;
	public GameObject leftFoot;
	/// <summary>
	/// Every tk2dSprite under this object, accessory and cloth copies included; refetched before
	/// each color pass because those copies come and go at runtime.
	/// </summary>
	protected tk2dSprite[] mySprites;
	
	public RagdollOffscreenDelegate ragdollOffscreenDelegate;
	public GameObject rightArm;
	public GameObject rightFoot;
	public GameObject tail;

	/// <summary>
	/// Captured once in Initialize and written back by ResetBodyPartPositions; they stay zero until
	/// Initialize runs.
	/// </summary>
	protected Vector3 bodyLocalPosition = Vector3.zero;
    protected Vector3 headLocalPosition = Vector3.zero;
	protected Vector3 leftArmLocalPosition = Vector3.zero;
	protected Vector3 leftFootLocalPosition = Vector3.zero;
	protected Vector3 rightArmLocalPosition = Vector3.zero;
	protected Vector3 rightFootLocalPosition = Vector3.zero;
	protected Vector3 tailLocalPosition = Vector3.zero;
	/// <summary>
	/// Set once Initialize has taken the snapshot above.
	/// </summary>
	private bool localPositionsStored = false;

	/// <summary>
	/// Hinge anchors in each limb's local space, used only when ResetBodyPartPositions recreates a
	/// missing joint.
	/// </summary>
	private Vector3 headAnchor = new Vector3(0.09f, -0.96f, 0);
	private Vector3 leftArmAnchor = new Vector3(-0.05f, 0.22f, 0);
	private Vector3 leftFootAnchor = new Vector3(-0.1f, 0.08f, 0);
	private Vector3 rightArmAnchor = new Vector3(-0.24f, 0.25f, 0);
	private Vector3 rightFootAnchor = new Vector3(-0.27f, 0.07f, 0);
	private Vector3 tailAnchor = new Vector3(0.35f, -0.35f, 0);

	/// <summary>
	/// Connected anchors on the body, paired by limb with the anchors above for the recreated
	/// joints.
	/// </summary>
	private Vector3 headConnectedAnchor = new Vector3(0.2270121f, -0.7268605f, 0);
	private Vector3 leftArmConnectedAnchor = new Vector3(-0.1354275f, -1.043125f, 0);
	private Vector3 leftFootConnectedAnchor = new Vector3(-0.05436377f, -1.54389f, 0);
	private Vector3 rightArmConnectedAnchor = new Vector3(0.3191428f, -0.9300321f, 0);
	private Vector3 rightFootConnectedAnchor = new Vector3(0.3144539f, -1.574939f, 0);
	private Vector3 tailConnectedAnchor = new Vector3(0.06914139f, -1.386943f, 2.530068f);
	
	
	/// <summary>
	/// Counts down in Update and is refilled on every enable, so each pooled reuse gets a fresh
	/// lifetime of autoDestroyTime.
	/// </summary>
	protected float autoDestroyTimer = autoDestroyTime;

    /// <summary>
    /// Set these before Initialize: each ID's text becomes the last segment of a Resources path.
    /// </summary>
    public ClothID clothID;
    public HeadAccessoryID headAccessoryID;
    public FaceAccessoryID faceAccessoryID;
    
    /// <summary>
    /// Spawned at the head by an explosion; OnDisable hands it back to AssembleModel under the same
    /// pool name when it is still active.
    /// </summary>
    protected Transform blood;
    
    
    /// <summary>
    /// Prefabs loaded by Initialize; the Instance fields below hold the copies parented to limbs
    /// and destroyed in OnDisable.
    /// </summary>
    private GameObject hat;
    private GameObject face;
    private GameObject cloth;
    
    private GameObject hatInstance;
    private GameObject faceInstance;
    private GameObject bodyClothInstance;
    private GameObject leftArmClothInstance;
    private GameObject leftFootClothInstance;
    private GameObject rightArmClothInstance;
    private GameObject rightFootClothInstance;
    private GameObject tailClothInstance;
    

	void Awake()
	{
	}

    void  OnEnable()
    {
		autoDestroyTimer = autoDestroyTime;
        
        // The reset waits until Initialize has stored positions, so an early enable does not snap
        // every limb to zero.
        if (localPositionsStored)
            ResetBodyPartPositions();
    }

	void  Start ()
	{
	}
	
	/// <summary>
	/// Call after the ID fields are set and while the limbs sit in their rest pose, because the
	/// positions read here become the pose every later reset returns to. A missing prefab loads as
	/// null and InitializeRagdoll skips it.
	/// </summary>
	public void Initialize()
    {
        hat = Resources.Load("Ragdoll/Head/"+headAccessoryID) as GameObject;
        face = Resources.Load("Ragdoll/Face/"+faceAccessoryID) as GameObject;
        cloth = Resources.Load("Ragdoll/Cloth/"+clothID) as GameObject;

        InitializeRagdoll(hat, face, cloth);
        
		headLocalPosition = head.transform.localPosition;
        bodyLocalPosition = body.transform.localPosition;
        leftFootLocalPosition = leftFoot.transform.localPosition;
		rightFootLocalPosition = rightFoot.transform.localPosition;
		leftArmLocalPosition = leftArm.transform.localPosition;
		rightArmLocalPosition = rightArm.transform.localPosition;
		if(tail != null)
		{
			tailLocalPosition = tail.transform.localPosition;
		}
		localPositionsStored = true;
    }

	void  Update ()
	{
		// Fade step: with FadeRagdoll(3) the timer drops 2 per second, so the ratio falls below
		// 0.6 after about 0.6 s (timer 1.8); fading then turns off and sprites keep roughly 60%
		// brightness.
		if (fading)
		{
			if (fading)
				fadeTimer -= Time.deltaTime * 2;
			else
				fadeTimer += Time.deltaTime * 2;
			
			// Reached only when a single step takes the timer from at least 60% straight to zero,
			// as with a very short fadeTime.
			if (fadeTimer <= 0)
			{
				this.Recycle();
			}
			if (fading && fadeTimer/fadeTime < 0.6f)
			{
				fading = false;
			}
			
			foreach (tk2dSprite item in mySprites)
			{
				Color color = item.color;
				// Only ever lowers RGB: a sprite already darker than the ratio, such as after
				// SetColor's 0.4, is left as is, and alpha is never touched.
				if (color.r >= (fadeTimer/fadeTime))
				{
					color.r = fadeTimer/fadeTime;
					color.g = fadeTimer/fadeTime;
					color.b = fadeTimer/fadeTime;
					item.color = color;
				}
			}
		}
		
		// Runs whether or not a fade is active, so a ragdoll left enabled for autoDestroyTime
		// seconds is recycled regardless.
		autoDestroyTimer -= Time.deltaTime;
		if (autoDestroyTimer <= 0)
        {
			this.Recycle();
        }
	}
	
	void OnDisable()
    {
        if (blood != null && blood.gameObject.activeSelf)
        {
            MonoSingleton<AssembleModel>.Instance.Despawn(blood, "prefabs");
        }
        
        // Copies made by InitializeRagdoll live only as long as this enabled period.
        Destroy(hatInstance);
        Destroy(faceInstance);
        Destroy(bodyClothInstance);
        Destroy(leftArmClothInstance);
        Destroy(leftFootClothInstance);
        Destroy(rightArmClothInstance);
        Destroy(rightFootClothInstance);
        Destroy(tailClothInstance);
    }
	
	/// <summary>
	/// Copies each non-null prefab onto its limb at that limb's sprite position and rotation,
	/// nudged along z, and parents it to the limb so it follows the physics. The head sprite's
	/// transform places both hat and face.
	/// </summary>
	public void InitializeRagdoll(GameObject headAccessoryPrefab, GameObject faceAccessoryPrefab, GameObject clothesAccessoryPrefab)
    {
        tk2dSprite s = head.GetComponentInChildren<tk2dSprite>() as tk2dSprite;
        
        if (headAccessoryPrefab != null)
        {
            // Hat moves 0.089 along negative z from the head sprite and the face only 0.049, so
            // the hat ends at the lower z of the two.
            Vector3 newPos = s.transform.position;
            newPos.z += -0.089f;
            hatInstance = Instantiate(headAccessoryPrefab, newPos, s.transform.rotation) as GameObject;
            hatInstance.transform.parent = head.transform;
        }
        
        if (faceAccessoryPrefab != null)
        {
            Vector3 newPos = s.transform.position;
            newPos.z += -0.049f;
            faceInstance = Instantiate(faceAccessoryPrefab, newPos, s.transform.rotation) as GameObject;
            faceInstance.transform.parent = head.transform;
        }
        
        if (clothesAccessoryPrefab != null)
        {
            // The cloth prefab itself is not copied; its ClothesRagdoll component supplies one
            // sprite prefab per limb, each placed 0.0001 below its limb sprite in z.
            ClothesRagdoll cr = clothesAccessoryPrefab.GetComponent("ClothesRagdoll") as ClothesRagdoll;
            if (cr == null)
            {
                Debug.LogError("Ragdoll clothes prefab doesnt have CLothes Ragdoll script attached");
            }
            
            tk2dSprite bodyS = body.GetComponentInChildren<tk2dSprite>() as tk2dSprite;
            Vector3 newPos = bodyS.transform.position;
            newPos.z += -0.0001f;
            bodyClothInstance = Instantiate(cr.bodySprite, newPos, bodyS.transform.rotation) as GameObject;
            bodyClothInstance.transform.parent = body.transform;

            tk2dSprite leftArmS = leftArm.GetComponentInChildren<tk2dSprite>() as tk2dSprite;
            newPos = leftArmS.transform.position;
            newPos.z += -0.0001f;
            leftArmClothInstance = Instantiate(cr.leftArmSprite, newPos, leftArmS.transform.rotation) as GameObject;
            leftArmClothInstance.transform.parent = leftArm.transform;
            
            tk2dSprite LeftFootS = leftFoot.GetComponentInChildren<tk2dSprite>() as tk2dSprite;
            newPos = LeftFootS.transform.position;
            newPos.z += -0.0001f;
            leftFootClothInstance = Instantiate(cr.leftLegSprite, newPos, LeftFootS.transform.rotation) as GameObject;
            leftFootClothInstance.transform.parent = leftFoot.transform;
            
            tk2dSprite rightArmS = rightArm.GetComponentInChildren<tk2dSprite>() as tk2dSprite;
            newPos = rightArmS.transform.position;
            newPos.z += -0.0001f;
            rightArmClothInstance = Instantiate(cr.rightArmSprite, newPos, rightArmS.transform.rotation) as GameObject;
            rightArmClothInstance.transform.parent = rightArm.transform;
            
            tk2dSprite rightFootS = rightFoot.GetComponentInChildren<tk2dSprite>() as tk2dSprite;
            newPos = rightFootS.transform.position;
            newPos.z += -0.0001f;
            rightFootClothInstance = Instantiate(cr.rightLegSprite, newPos, rightFootS.transform.rotation) as GameObject;
            rightFootClothInstance.transform.parent = rightFoot.transform;
           
			// Tail cloth is made only when the ragdoll has a tail and the cloth defines a tail
			// sprite.
			if(tail != null && cr.tailSprite != null)
			{
	           tk2dSprite tailS = tail.GetComponentInChildren<tk2dSprite>() as tk2dSprite;
	            newPos = tailS.transform.position;
	            newPos.z += -0.0001f;
	            tailClothInstance = Instantiate(cr.tailSprite, newPos, tailS.transform.rotation) as GameObject;
	            tailClothInstance.transform.parent = tail.transform;
			}
        }
		
		
		// Invoked by name, so SetColor must keep that exact name; 1.5 s later every sprite, new
		// copies included, is grayed.
		Invoke("SetColor",1.5f);
    }
	
	/// <summary>
	/// Clears fade state so Update stops fading, then tints every child sprite 0.4 gray at 0.8
	/// alpha.
	/// </summary>
	void SetColor()
	{
		fading = false;
		fadeTime = 0;
		fadeTimer = 0;
		mySprites = GetComponentsInChildren<tk2dSprite>() as tk2dSprite[];
		foreach (tk2dSprite item in mySprites)
		{
			item.color = new Color(.4f, .4f, .4f, .8f);
		}
	}
	
	/// <summary>
	/// One shared velocity with z zero for the six core limbs; the tail keeps its own.
	/// </summary>
	public void ApplyDirectionalVelocity(Vector2 velocity)
	{
		Vector3 velocity3 = new Vector3(velocity.x, velocity.y, 0);
		head.rigidbody.velocity = velocity3;
		body.rigidbody.velocity = velocity3;
		rightArm.rigidbody.velocity = velocity3;
		rightFoot.rigidbody.velocity = velocity3;
		leftArm.rigidbody.velocity = velocity3;
		leftFoot.rigidbody.velocity = velocity3;
	}

	/// <summary>
	/// Only the latest object is remembered; ResetBodyPartPositions destroys it.
	/// </summary>
	public void AttachGOToHead(GameObject goToAttach)
    {
        goToAttach.transform.parent = head.transform;
        attachedGO = goToAttach;
    }
    public void AttachPSToBody(GameObject psToAttach)
    {
        psToAttach.transform.parent = body.transform;
        attachedPS = psToAttach;
    }
    
    /// <summary>
    /// Both ExplodeRagdoll overloads pass zero velocity; this one reaches a dismemberment chance of
    /// 1 through the overload below.
    /// </summary>
    public void ExplodeRagdoll(string prefabPSAttachToLimbs, float explosionForce, Vector3 pos)
    {
        ExplodeRagdollWithVelocity(prefabPSAttachToLimbs, explosionForce, Vector2.zero, pos);
    }
    public void ExplodeRagdoll(string prefabPSAttachToLimbs, float explosionForce, float chanceOfDismemberment, Vector3 pos)
    {
        ExplodeRagdollWithVelocity(prefabPSAttachToLimbs, explosionForce, Vector2.zero, chanceOfDismemberment, pos);
    }
    public void ExplodeRagdollWithVelocity(string prefabPSAttachToLimbs, float explosionForce, Vector2 velocity, Vector3 pos)
    {
		ExplodeRagdollWithVelocity(prefabPSAttachToLimbs, explosionForce, velocity, 1, pos);
    }

	
	
	/// <summary>
	/// Pushes head and arms outward, may detach them, and starts a three-second fade. The head's
	/// joint is destroyed with probability chanceOfDismemberment and each arm's with 0.07 times
	/// that: at 0.5, the head about half the time and each arm about 3.5%. Feet get neither force,
	/// velocity nor detachment here.
	/// </summary>
	public void  ExplodeRagdollWithVelocity(string prefabPSAttachToLimbs, float explosionForce, Vector2 velocity, float chanceOfDismemberment, Vector3 pos ) 
	{
		hasExploded = true;
		
		// Rebuilt each call; body always counts as connected and the head and each arm join
		// exactly one of the two lists.
		connectedBodyParts = new List<GameObject>();
		disconnectedBodyParts = new List<GameObject>();
		connectedBodyParts.Add(body);
		
		Vector3 velocity3 = new Vector3(velocity.x, velocity.y, 0);
		
		//Explode head
		HingeJoint joint = head.hingeJoint;
		Vector3 position = head.transform.position + joint.anchor;
		// Forward runs from body to head with Vector3.back as up; it orients the blood effect
		// spawned below.
		Quaternion rot = Quaternion.LookRotation((head.transform.position - body.transform.position), Vector3.back);
		// Random.value lies in [0, 1], so a chance of 1 detaches the head unless it returns
		// exactly 1, and 0 never does.
		if (UnityEngine.Random.value < chanceOfDismemberment)
		{
			Destroy(joint);
			disconnectedBodyParts.Add(head);
		}
		else
			connectedBodyParts.Add(head);
		// Force is the unnormalized body-to-limb offset times explosionForce, so farther limbs are
		// pushed harder; as acceleration it ignores mass and is applied at the physics step on top
		// of the velocity set just after.
		head.rigidbody.AddForce((head.transform.position - body.transform.position)*explosionForce, ForceMode.Acceleration);
		// Spins the head about z, the axis the hinges use.
		head.rigidbody.AddTorque(0, 0, -50, ForceMode.Acceleration);
		head.rigidbody.velocity = velocity3;
		// pos is an offset added to the head position; parenting to the head keeps the blood with
		// it after it flies off.
		blood = MonoSingleton<AssembleModel>.Instance.Spawner(prefabPSAttachToLimbs, head.transform.position + pos, rot, string.Empty, "prefabs");
		blood.parent = head.transform;
		
		
		//Explode Left Arm
		joint = leftArm.hingeJoint;
		position = leftArm.transform.position + joint.anchor;
		rot = Quaternion.LookRotation((leftArm.transform.position - body.transform.position), Vector3.back);
		if (UnityEngine.Random.value < chanceOfDismemberment*.07f)
		{
			Destroy(joint);
			disconnectedBodyParts.Add(leftArm);
		}
		else
			connectedBodyParts.Add(leftArm);
		leftArm.rigidbody.AddForce((leftArm.transform.position - body.transform.position)*explosionForce, ForceMode.Acceleration);
		leftArm.rigidbody.velocity = velocity3;
		
		//Explode Right Arm
		joint = rightArm.hingeJoint;
		position = rightArm.transform.position + joint.anchor;
		rot = Quaternion.LookRotation((rightArm.transform.position - body.transform.position), Vector3.back);
		if (UnityEngine.Random.value < chanceOfDismemberment*.07f)
		{
			Destroy(joint);
			disconnectedBodyParts.Add(rightArm);
		}
		else
			connectedBodyParts.Add(rightArm);
		rightArm.rigidbody.AddForce((rightArm.transform.position - body.transform.position)*explosionForce, ForceMode.Acceleration);
		rightArm.rigidbody.velocity = velocity3;
		
		
		body.rigidbody.velocity = velocity3;
		FadeRagdoll(3);
	}

	
	/// <summary>
	/// Restarts the darkening from ratio 1, and gathers sprites now so accessory copies fade too.
	/// </summary>
	public void  FadeRagdoll (float time) 
	{
		fadeTime = time;
		fadeTimer = time;
		fading = true;
        mySprites = GetComponentsInChildren<tk2dSprite>() as tk2dSprite[];
	}

		
	//Makes the ragdoll look flipped in the air (re flips it)
	public void FlipInAir(Vector2 inheritedVelocity)
	{
		Vector3 velocity3 = new Vector3(inheritedVelocity.x, inheritedVelocity.y, 0);
		velocity3 += Vector3.up*5;
		head.rigidbody.velocity = velocity3;
		body.rigidbody.velocity = velocity3;
		rightArm.rigidbody.velocity = velocity3;
		rightFoot.rigidbody.velocity = velocity3;
		leftArm.rigidbody.velocity = velocity3;
		leftFoot.rigidbody.velocity = velocity3;
		FadeRagdoll(3);
	}
	
	
	public void PunchedAway()
	{
		// One random factor in [0.8, 1.2] scales the launch, e.g. 1.1 gives (4.4, 1.65); feet get
		// the rise with x zeroed, (0, 1.65), so they trail while the upper body flies forward.
		Vector2 launchVelocity = new Vector2(4.0f, 1.5f);
		launchVelocity *= UnityEngine.Random.Range(0.8f, 1.2f);
		Vector2 fallVelocity = launchVelocity;
		fallVelocity.x = 0;
		head.rigidbody.velocity = launchVelocity;
		body.rigidbody.velocity = launchVelocity;
		rightArm.rigidbody.velocity = launchVelocity;
		rightFoot.rigidbody.velocity = fallVelocity;
		leftArm.rigidbody.velocity = launchVelocity;
		leftFoot.rigidbody.velocity = fallVelocity;
		FadeRagdoll(3);
	}
	public void PunchedAwayHard()
	{
		// Same pattern with a stronger base, e.g. factor 0.9 gives (5.4, 3.6) and feet (0, 3.6).
		Vector2 launchVelocity = new Vector2(6.0f, 4.0f);
		launchVelocity *= UnityEngine.Random.Range(0.8f, 1.2f);
		Vector2 fallVelocity = launchVelocity;
		fallVelocity.x = 0;
		head.rigidbody.velocity = launchVelocity;
		body.rigidbody.velocity = launchVelocity;
		rightArm.rigidbody.velocity = launchVelocity;
		rightFoot.rigidbody.velocity = fallVelocity;
		leftArm.rigidbody.velocity = launchVelocity;
		leftFoot.rigidbody.velocity = fallVelocity;
		FadeRagdoll(3);
	}
	
	public void Repelled(Vector2 velocity)
	{
		Vector3 repelVelocity = new Vector3(velocity.x, velocity.y, 0);
		body.rigidbody.velocity = repelVelocity;
		rightArm.rigidbody.velocity = repelVelocity;
		leftArm.rigidbody.velocity = repelVelocity;
		rightFoot.rigidbody.velocity = repelVelocity;
		leftFoot.rigidbody.velocity = repelVelocity;
		// Head alone gets doubled horizontal speed: (3, 2) leaves limbs at (3, 2) and sends the
		// head at (6, 2).
		repelVelocity.x *= 2;
		head.rigidbody.velocity = repelVelocity;
		FadeRagdoll(3);
	}
	
	
	
	//Repositions the ragdoll and prepares things for when the ragdoll is being reenqueued
	public void ResetBodyPartPositions () 
	{
		head.transform.localRotation = Quaternion.identity;
		body.transform.localRotation = Quaternion.identity;
		leftFoot.transform.localRotation = Quaternion.identity;
		rightFoot.transform.localRotation = Quaternion.identity;
		leftArm.transform.localRotation = Quaternion.identity;
		rightArm.transform.localRotation = Quaternion.identity;
		if(tail != null)
		{
			tail.transform.localRotation = Quaternion.identity;
		}
		
		head.transform.localPosition = headLocalPosition;
        body.transform.localPosition = bodyLocalPosition;
        leftFoot.transform.localPosition = leftFootLocalPosition;
		rightFoot.transform.localPosition = rightFootLocalPosition;
		leftArm.transform.localPosition = leftArmLocalPosition;
		rightArm.transform.localPosition = rightArmLocalPosition;
		if(tail != null)
		{
			tail.transform.localPosition = tailLocalPosition;
		}

		
		head.rigidbody.velocity = Vector3.zero;
		body.rigidbody.velocity = Vector3.zero;
		rightArm.rigidbody.velocity = Vector3.zero;
		rightFoot.rigidbody.velocity = Vector3.zero;
		leftArm.rigidbody.velocity = Vector3.zero;
		leftFoot.rigidbody.velocity = Vector3.zero;
		if(tail != null)
		{
			tail.rigidbody.velocity = Vector3.zero;
		}
		
		// Refetched so any accessory copies present are reset to white too.
		mySprites = GetComponentsInChildren<tk2dSprite>() as tk2dSprite[];
		foreach (tk2dSprite item in mySprites)
		{
			item.color = new Color(1, 1, 1, 1);
		}
		

		// Rebuilds each missing joint as a z-axis hinge to the body with limits on, using the
		// stored anchor pair. Destroy is deferred to frame end, so a joint destroyed in the same
		// frame still counts as present here.
		if (head.GetComponent<HingeJoint>() == null)
		{
			HingeJoint joint = head.AddComponent<HingeJoint>();
			joint.connectedBody = body.rigidbody;
			joint.anchor = headAnchor;
			joint.axis = new Vector3(0, 0, 1);
			joint.autoConfigureConnectedAnchor = true;
			joint.connectedAnchor = headConnectedAnchor;
			joint.useLimits = true;
		}
		
		if (leftArm.GetComponent<HingeJoint>() == null)
		{
			HingeJoint joint = leftArm.AddComponent<HingeJoint>();
			joint.connectedBody = body.rigidbody;
			joint.anchor = leftArmAnchor;
			joint.axis = new Vector3(0, 0, 1);
			joint.autoConfigureConnectedAnchor = true;
			joint.connectedAnchor = leftArmConnectedAnchor;
			joint.useLimits = true;
		}
		
		if (leftFoot.GetComponent<HingeJoint>() == null)
		{
			HingeJoint joint = leftFoot.AddComponent<HingeJoint>();
			joint.connectedBody = body.rigidbody;
			joint.anchor = leftFootAnchor;
			joint.axis = new Vector3(0, 0, 1);
			joint.autoConfigureConnectedAnchor = true;
			joint.connectedAnchor = leftFootConnectedAnchor;
			joint.useLimits = true;
		}
		
		if (rightArm.GetComponent<HingeJoint>() == null)
		{
			HingeJoint joint = rightArm.AddComponent<HingeJoint>();
			joint.connectedBody = body.rigidbody;
			joint.anchor = rightArmAnchor;
			joint.axis = new Vector3(0, 0, 1);
			joint.autoConfigureConnectedAnchor = true;
			joint.connectedAnchor = rightArmConnectedAnchor;
			joint.useLimits = true;
		}
		
		if (rightFoot.GetComponent<HingeJoint>() == null)
		{
			HingeJoint joint = rightFoot.AddComponent<HingeJoint>();
			joint.connectedBody = body.rigidbody;
			joint.anchor = rightFootAnchor;
			joint.axis = new Vector3(0, 0, 1);
			joint.autoConfigureConnectedAnchor = true;
			joint.connectedAnchor = rightFootConnectedAnchor;
			joint.useLimits = true;
		}
		
		if(tail != null)
		{
			if (tail.GetComponent<HingeJoint>() == null)
			{
				HingeJoint joint = tail.AddComponent<HingeJoint>();
				joint.connectedBody = body.rigidbody;
				joint.anchor = tailAnchor;
				joint.axis = new Vector3(0, 0, 1);
				joint.autoConfigureConnectedAnchor = true;
				joint.connectedAnchor = tailConnectedAnchor;
				joint.useLimits = true;
			}
		}
		
		
		// Clears objects attached through AttachGOToHead and AttachPSToBody so a reused ragdoll
		// starts bare.
		if (attachedPS != null)
        {
            Destroy(attachedPS);
		}
        if (attachedGO != null)
        {
            Destroy(attachedGO);
        }

	}
	
	public void ReEnqueueHelper()
	{
		// Invoked by name after 0.02 s, so ReEnqueueHelpe must keep that exact name.
		Invoke("ReEnqueueHelpe", 0.02f);
	}
	
	/// <summary>
	/// Stops any fade and darkens every child sprite to 0.2 gray at full alpha.
	/// </summary>
	private void ReEnqueueHelpe()
	
	{
		fading = false;
		fadeTime = 0;
		fadeTimer = 0;
		mySprites = GetComponentsInChildren<tk2dSprite>() as tk2dSprite[];
		foreach (tk2dSprite item in mySprites)
		{
			item.color = new Color(.2f, .2f, .2f, 1);
		}
	}
	
	/// <summary>
	/// Adds 25 downward for all six core limbs, e.g. (3, 2) becomes (3, -23).
	/// </summary>
	public void SlamIntoGround(Vector2 velocity)
	{
		
		Vector3 velocity3 = new Vector3(velocity.x, velocity.y, 0);
        velocity3 += Vector3.down*25;
		head.rigidbody.velocity = velocity3;
		body.rigidbody.velocity = velocity3;
		rightArm.rigidbody.velocity = velocity3;
		rightFoot.rigidbody.velocity = velocity3;
		leftArm.rigidbody.velocity = velocity3;
		leftFoot.rigidbody.velocity = velocity3;
		FadeRagdoll(3);
	}
	
	/// <summary>
	/// Ignores velocity.y and stages the velocities: with velocity.x = 10, body and arms get (7,
	/// 11), head (12, 11) and feet (2, 11), so the head pitches forward while the feet lag.
	/// </summary>
	public void TrippedUp(Vector2 velocity)
	{
		Vector3 velocity3 = new Vector3(velocity.x*.7f, 1, 0);
		velocity3 += (Vector3.up*10);
		body.rigidbody.velocity = velocity3;
		rightArm.rigidbody.velocity = velocity3;
		leftArm.rigidbody.velocity = velocity3;
		velocity3 += (Vector3.right*5);
		head.rigidbody.velocity = velocity3;
		velocity3 += (Vector3.left*10);
		rightFoot.rigidbody.velocity = velocity3;
		leftFoot.rigidbody.velocity = velocity3;
		FadeRagdoll(3);
	}
	
}
