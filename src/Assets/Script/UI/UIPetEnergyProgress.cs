/*
 * Drives a pet energy button: ProgressNum is clamped to a total, and Update moves a shown counter
 * one step per frame toward it, sliding a clip rect to fill the star. When energy reaches the
 * total, the button switches to its active look. When energy drops to zero, an iTween value tween
 * drains a shader star count over the mount's duration and then turns the button off. A
 * mount-death event, subscribed when the run starts, cuts the drain short with a quicker tween
 * sized to what is left.
 */
using UnityEngine;
using System.Collections;

public class UIPetEnergyProgress : MonoBehaviour {
	public tk2dUIItem petBtn;
	
	private int TotalProgressNum = 100;
	private float PetDurationTime = 5f;
	
	private int tempNum;
	private int progressNum;
	private bool IsChanging;
	private float ReleaseProCubeNum;
	
	private Vector3 offsetEulerAngles = Vector3.back * 3.6f;
	public tk2dSprite PetSprite;
	public tk2dSprite PetFrameSprite;
	public tk2dSpriteAnimator petLightAni;
	public tk2dClippedSprite PetStarEnergy_Add_M;
	Material PetStarEnergy_Reduce_M;
	public SpriteRenderer PetStarEnergy_Reduce;
	
	private Rect petStarRect = new Rect(0, -1, 1, 1);
	
	int mountNum;

	public static UIPetEnergyProgress instance;

	/// <summary>
	/// Clamps to 0..TotalProgressNum and acts only on a real change: a rise plays the pulse,
	/// reaching the total fills the pet, and reaching zero starts the drain. For example, with a
	/// total of 45, setting 50 stores 45 and calls PetEnergyFull once; setting 45 again does
	/// nothing.
	/// </summary>
	public int ProgressNum{
		get{return progressNum;}
		set{
			if(value < 0){
				value = 0;
			}else if(value > TotalProgressNum){
				value = TotalProgressNum;
			}
			if(value != progressNum){
				if(value > progressNum){
					Change1();
				}
				progressNum = value;
				if(progressNum == TotalProgressNum){
					PetEnergyFull();
				}else if(progressNum == 0){
					ReleasePetEnergy();
				}
			}
		}
	}
	
	void Awake () {
		instance = this;
		PetStarEnergy_Reduce_M = PetStarEnergy_Reduce.material;
	}

	/// <summary>
	/// Yields one frame, then does the same subscription and duration read as StartRun.
	/// </summary>
	IEnumerator GetMianCharacterPet(){
		yield return 1;
		CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>().MountDeath += PetDieEvent;
		PetDurationTime = CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().mountBean.lastTime;
	}

	void OnDestroy(){
		GameManager.intance.StartRun -= StartRun;
		// Unsubscribes only while the main player still exists, since the handler is attached to
		// that player's Character.
		if(CharacterAttributeOfMainPlayer.instance.mainPlayer != null){
			CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>().MountDeath -= PetDieEvent;
		}
	}
	void Start () {
		if(GlobalData.gameModeType == GameModeType.None){
			TotalProgressNum = 45;
		}else{
			TotalProgressNum = CharacterAttributeOfMainPlayer.instance.starMountNeed;
		}
		// A total of 45 gives 8 degrees per unit around the back axis.
		offsetEulerAngles = Vector3.back * (360f / TotalProgressNum);
		// A y of -1 shifts the clip window a full height down, so the fill starts empty.
		PetStarEnergy_Add_M.ClipRect = petStarRect;

		PetStarEnergy_Reduce_M.SetFloat("_StarMax",100f);

		GameManager.intance.StartRun += StartRun;
	}

	void StartRun(){
		CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>().MountDeath += PetDieEvent;
		PetDurationTime = CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().mountBean.lastTime;
	}

	void Update () {
		if(ProgressNum > tempNum){
			tempNum ++;
			// For example, tempNum 9 of 45 gives y = 0.2 - 1 = -0.8.
			petStarRect.y = (float)tempNum / TotalProgressNum - 1;
			PetStarEnergy_Add_M.ClipRect = petStarRect;
		}else if(ProgressNum < tempNum){
			// A drop to zero snaps the fill empty at once instead of stepping down frame by frame.
			if(ProgressNum == 0){
				tempNum = 0;
			}else{
				tempNum --;
			}
			petStarRect.y = (float)tempNum / TotalProgressNum - 1;
			PetStarEnergy_Add_M.ClipRect = petStarRect;
		}
	}
	
	//大小变换
	void Change1(){
		// IsChanging blocks a new pulse until ChangeComplete clears it. iTween then calls Change2
		// and ChangeComplete by name on this gameObject.
		if(!IsChanging){
			IsChanging = true;
			float timer = 0.07f;
			Hashtable args = new Hashtable();
			args.Add("easeType", iTween.EaseType.easeInCubic);
			args.Add("time", timer);
			args.Add("oncomplete", "Change2");
			args.Add("oncompletetarget", gameObject);
			args.Add("scale", new Vector3(1.05f, 1.05f, 1f));
			iTween.ScaleTo(PetSprite.gameObject, args);
		}
	}
	void Change2(){
		float timer = 0.07f;
		Hashtable args = new Hashtable();
		args.Add("easeType", iTween.EaseType.easeInCubic);
		args.Add("time", timer);
		args.Add("oncomplete", "ChangeComplete");
		args.Add("oncompletetarget", gameObject);
		args.Add("scale", new Vector3(1f, 1f, 1f));
		iTween.ScaleTo(PetSprite.gameObject, args);
	}
	void ChangeComplete(){
		IsChanging = false;
	}
	
	void PetEnergyFull(){
		PetStarEnergy_Reduce.renderer.enabled = true;
		PetStarEnergy_Reduce_M.SetFloat("_StarNum",27f);
		PetEnable();
		if(GlobalData.gameModeType == GameModeType.None){
			NovicePractise.intance.WaitToGoNextState(0.5f, 24);
		}
	}
	
	void ReleasePetEnergy(){
		// Stops any tween running on this object, such as an earlier drain, before starting a
		// fresh one from the total down to zero.
		iTween.Stop(gameObject);
		PetStarEnergy_Reduce.transform.parent.gameObject.SetActive(true);
		Hashtable args = new Hashtable();
		args.Add("easeType", iTween.EaseType.linear);
		args.Add("time", PetDurationTime);
		args.Add("from", TotalProgressNum);
		args.Add("to", 0);
		args.Add("onupdate", "ReleaseProCube");
		args.Add("oncomplete", "HindTimeBar");
		args.Add("oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, args);
	}
	void ReleaseProCube(float index){
		ReleaseProCubeNum = index;
		// Maps the tween value onto the 0..27 star range that PetEnergyFull sets as full; index 15
		// of 45 gives 9.
		float x = (float)ReleaseProCubeNum / TotalProgressNum * 27;
		PetStarEnergy_Reduce_M.SetFloat("_StarNum",x);
	}
	void HindTimeBar(){
		PetStarEnergy_Reduce.transform.parent.gameObject.SetActive(false);
		PetDisable();
	}
	
	void PetDieEvent(){
		Debug.Log("PetDieEvent！！！！！！！！！！！！！！！！！！");
		iTween.Stop(gameObject);
		PetDisable();
		if(ReleaseProCubeNum > 0){
			// Gives 0.01 s per remaining unit, so 20 units left fade out in 0.2 s. When nothing is
			// left, no tween starts.
			float timer = ReleaseProCubeNum * 0.01f;
			Hashtable args = new Hashtable();
			args.Add("easeType", iTween.EaseType.easeOutCubic);
			args.Add("time", timer);
			args.Add("from", ReleaseProCubeNum);
			args.Add("to", 0);
			args.Add("onupdate", "ReleaseProCube");
			args.Add("oncomplete", "HindTimeBar");
			args.Add("oncompletetarget", gameObject);
			iTween.ValueTo(gameObject, args);
		}
	}
	
	public void InitPetBtn(){//初始化宠物按钮
		// Mount IDs 0 and 1 both map to sprite index 0; higher IDs map to ID minus 1.
		if(CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().mountID == 0){
			mountNum = 0;
		}else{
			mountNum = (int)CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().mountID -1;
		}
		PetSprite.SetSprite("Pet_" + mountNum + "_0");
		PetSprite.scale = Vector3.one;
		PetFrameSprite.SetSprite("petBtnFrame_0");
		petLightAni.renderer.enabled = false;
	}

	public void PetDisable(){//将按钮失活
		Debug.Log ("StopEffect!!!!");
		// The string form can stop only coroutines started by name, which is how ReleasePet starts
		// this one.
		StopCoroutine("playPetSkillEffect");
		PetSprite.SetSprite("Pet_" + mountNum + "_0");
		PetFrameSprite.SetSprite("petBtnFrame_0");
		PetSprite.scale = Vector3.one;
		if(petLightAni.IsPlaying("Petxuli")){
			petLightAni.Stop();
		}
		petLightAni.renderer.enabled = false;
	}
	
	public void PetEnable(){//将按钮激活
		PetSprite.SetSprite("Pet_" + mountNum);
		PetFrameSprite.SetSprite("petBtnFrame_1");
		PetSprite.scale = Vector3.one;
		StartCoroutine("playPetEnableAni");
	}

	IEnumerator playPetEnableAni(){
		petLightAni.renderer.enabled = true;
		petLightAni.Play("Petxuli");
		yield return new WaitForSeconds(0.25f);
		petLightAni.Stop();
		petLightAni.renderer.enabled = false;
	}
	IEnumerator playPetSkillEffect(){
		StopCoroutine("playPetEnableAni");
		if(petLightAni.IsPlaying("Petxuli")){
			petLightAni.Stop();
		}
		petLightAni.renderer.enabled = true;
		petLightAni.GetComponent<tk2dSprite>().color = Color.white;
		petLightAni.GetComponent<tk2dSprite>().SetSprite("chongwuUI0067");
		// Fades the light between full alpha and 0.3 every 0.35 s until PetDisable stops the
		// coroutine.
		while (true) {
			Util_zh.AlphaTo(petLightAni.gameObject, 1f, 0.3f, 0.35f);
			yield return new WaitForSeconds(0.35f);
			Util_zh.AlphaTo(petLightAni.gameObject, 0.3f, 1f, 0.35f);
			yield return new WaitForSeconds(0.35f);
		}
	}
	
	//释放宠物技能
	public void ReleasePet(){
		// Starts the looping light effect and shows the skill sprite at 0.8 scale until PetDisable
		// restores the idle sprite and scale.
		StartCoroutine("playPetSkillEffect");
		PetSprite.SetSprite("PetMainSkill_" + mountNum);
		PetSprite.scale = Vector3.one * 0.8f;
	}
	//释放宠物主技能
	public void ReleasePetSkill(){
		PetDisable();
	}
}
