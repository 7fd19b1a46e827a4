/*
 * Drives one kill-feed entry through a fixed timeline. OnEnable resets its state and subscribes
 * MoveUp to UICameraShowInfo's kill event. SetInfo stores the kill data and calls InitInfo, which
 * sets the sprites and texts and then starts Move. Move slides the two heads in, fades everything
 * in and calls ShakeObj. ShakeObj's ShineLight coroutine sweeps the light clips, plays the kill
 * sound twice, moves the entry out and destroys it 3 seconds after the shake was set up. A later
 * kill pushes the entry up once, and a second later kill destroys it early.
 */
using UnityEngine;
using System.Collections;

public class UICharacterKillInfo : MonoBehaviour {
	/// <summary>
	/// Together with KillType, this picks the layout. OtherCharacter uses the plain layout and
	/// ignores KillType.
	/// </summary>
	public enum CharacterType{
		MainCharacter,
		OtherCharacter
	}
	public enum KillType{
		Kill,
		BeKilled
	}
	
	private CharacterType characterType;
	private KillType killType;
	private string killerID;
	private string deatherID;
	private string killerName;
	private string deatherName;
	private int comboKill;
	
	private tk2dSprite KillerSprite;
	private tk2dSprite DeatherSprite;
	private tk2dSprite KillerSpriteBG;
	private tk2dSprite DeatherSpriteBG;
	private tk2dSprite PlayerArrowSprite;
	private tk2dSprite KillSprite;
	private tk2dClippedSprite lightClip_0;
	private tk2dClippedSprite lightClip_1;
	private TextMesh KillerNameText;
	private TextMesh DeatherText;
	/// <summary>
	/// Head positions are captured in Awake. Move resets the heads to them before each slide.
	/// </summary>
	private Vector3 KillerSpriteInitPos;
	private Vector3 DeatherSpriteInitPos;
	
	/// <summary>
	/// The first MoveUp sets isMoveUp, and MoveOut sets isMoveOut. Once isMoveOut is set, MoveUp
	/// does nothing.
	/// </summary>
	private bool isMoveUp;
	private bool isMoveOut;
	
	void Awake () {
		KillerSprite = transform.FindChild("KillerSprite").GetComponent<tk2dSprite>();
		DeatherSprite = transform.FindChild("DeatherSprite").GetComponent<tk2dSprite>();
		KillerNameText = transform.FindChild("KillerNameText").GetComponent<TextMesh>();
		DeatherText = transform.FindChild("DeatherNameText").GetComponent<TextMesh>();
		KillSprite = transform.FindChild("KillSprite").GetComponent<tk2dSprite>();
		KillerSpriteBG = KillerSprite.transform.FindChild("BG").GetComponent<tk2dSprite>();
		DeatherSpriteBG = KillerSprite.transform.FindChild("BG").GetComponent<tk2dSprite>();
		PlayerArrowSprite = transform.FindChild("PlayerArrow").GetComponent<tk2dSprite>();
		lightClip_0 = transform.FindChild("LightClip_0").GetComponent<tk2dClippedSprite>();
		lightClip_1 = transform.FindChild("LightClip_1").GetComponent<tk2dClippedSprite>();
		KillerSpriteInitPos = KillerSprite.transform.localPosition;
		DeatherSpriteInitPos = DeatherSprite.transform.localPosition;
	}
	
	void OnEnable(){
		InitData();
		UICameraShowInfo.AllCharacterKillEvent += MoveUp;
	}
	
	void OnDisable(){
		UICameraShowInfo.AllCharacterKillEvent -= MoveUp;
	}
	
	void InitData(){
		isMoveOut = false;
		isMoveUp = false;
		PlayerArrowSprite.renderer.enabled = false;
		// An x of -1 with width 1 clips the light out entirely. ShowClipLight raises x toward 0 to
		// reveal it.
		lightClip_0.ClipRect = new Rect(-1, 0, 1, 1);
		lightClip_1.ClipRect = new Rect(-1, 0, 1, 1);
	}
	
	void InitInfo(){
		// Stops iTween motion on this object and its children, including a shake still running,
		// before the position is reset.
		iTween.Stop (gameObject, true);
		transform.localPosition = new Vector3(0, 2f, 10);
		// Head sprites are named from the role ID: the killer uses the suffix _1 and the victim
		// uses _0.
		KillerSprite.SetSprite(killerID + "_1");
		DeatherSprite.SetSprite(deatherID + "_0");
		KillerSpriteBG.SetSprite("headBG_0");
		KillerNameText.text = killerName;
		DeatherText.text = deatherName;
		KillSprite.SetSprite("Kill_" + comboKill);
		if(characterType == CharacterType.OtherCharacter){//其他人物之间
			KillerSpriteBG.SetSprite("headBG_0");
		}else{
			if(killType == KillType.Kill){//主角杀对手
				KillerSpriteBG.SetSprite("headBG_1");
				PlayerArrowSprite.renderer.enabled = true;
				PlayerArrowSprite.SetSprite("PlayerFlag_1");
				// The arrow is reparented onto the main player's head: the killer's head on a
				// kill, and the victim's head on a death.
				PlayerArrowSprite.transform.parent = KillerSprite.transform;
				PlayerArrowSprite.transform.localPosition = new Vector3(0, 0, -0.01f);
				KillSprite.SetSprite("Kill_" + comboKill);
			}else{//对手杀主角
				PlayerArrowSprite.renderer.enabled = true;
				PlayerArrowSprite.SetSprite("PlayerFlag_0");
				PlayerArrowSprite.transform.parent = DeatherSprite.transform;
				PlayerArrowSprite.transform.localPosition = new Vector3(0, 0, -0.01f);
			}
		}
		Move();
	}
	
	public void SetInfo(int CT, int KT, string KB, string DB, string KN, string DN, int CK){
		characterType = (CharacterType)CT;
		killType = (KillType)KT;
		killerID = KB;
		deatherID = DB;
		killerName = KN;
		deatherName = DN;
		// Streak counts above 3 have no sprite of their own and show Kill_1. For example, a fourth
		// kill within one window shows Kill_1.
		if(CK > 3)
			CK = 1;
		comboKill = CK;
		InitInfo();
	}
	
	/// <summary>
	/// Revenge and FirstBlood overwrite the kill sprite that SetInfo set, so they only take effect
	/// when called after SetInfo.
	/// </summary>
	public void Revenge(int revengeState){
		KillSprite.SetSprite("Revenge_0");
	}
	
	public void FirstBlood(int CT, int KT){
		KillSprite.SetSprite("FirstBlood");
	}
	
	
	//动画
	void Move(){
		// Resetting the positions first keeps the slide the same every time. The killer ends 6
		// units right of its start and the victim 6 units left.
		KillerSprite.transform.localPosition = KillerSpriteInitPos;
		DeatherSprite.transform.localPosition = DeatherSpriteInitPos;
		MoveIn(KillerSprite.gameObject, 6f);
		MoveIn(DeatherSprite.gameObject, -6f);
		Util_zh.AlphaTo(KillerSprite.gameObject, 0, 1, 0.5f);
		Util_zh.AlphaTo(DeatherSprite.gameObject, 0, 1, 0.5f);
		Util_zh.AlphaTo(KillerSpriteBG.gameObject, 0, 1, 0.5f);
		Util_zh.AlphaTo(DeatherSpriteBG.gameObject, 0, 1, 0.5f);
		if(PlayerArrowSprite.renderer.enabled){
			Util_zh.AlphaTo(PlayerArrowSprite.gameObject, 0, 1, 0.5f);
		}
		ShakeObj();
	}
	
	void MoveIn(GameObject obj, float x){
		Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.InExpo, 0.5f, obj.transform.localPosition + Vector3.right * x, obj, true, 0);
		changeKillSprite();
	}
	
	void changeKillSprite(){
		Util_zh.AlphaTo(KillSprite.gameObject, 0, 1, 0.5f);
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.InExpo, 0.4f, Vector3.one, KillSprite.gameObject, false, 0.1f);
	}
	
	void ShakeObj(){
		Hashtable args = new Hashtable();
		args.Add("easeType", iTween.EaseType.easeInExpo);
		// The shake starts after 0.5 s, which matches the length of the slide-in.
		args.Add("delay", 0.5f);
		args.Add("time", 0.3f);
		args.Add("amount", Vector3.one * 0.15f);
		iTween.ShakePosition(gameObject, args);
		StartCoroutine("ShineLight");
	}
	
	void MoveOut(){
		isMoveOut = true;
		Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutCirc, 0.5f, transform.localPosition + Vector3.up * 3f, gameObject, true, 0);
	}
	
	IEnumerator ShowClipLight(){
		// Each frame adds 0.1 to x, so each light takes about ten frames to appear. The second
		// light starts 0.2 s after the first one finishes.
		while(lightClip_0.ClipRect.x < 0){
			lightClip_0.ClipRect = new Rect(lightClip_0.ClipRect.x + 0.1f, 0f, 1f, 1f);
			yield return 1;
		}
		yield return new WaitForSeconds(0.2f);
		while(lightClip_1.ClipRect.x < 0){
			lightClip_1.ClipRect = new Rect(lightClip_1.ClipRect.x + 0.1f, 0f, 1f, 1f);
			yield return 1;
		}
	}

	IEnumerator ShineLight(){
		// Timeline measured from ShakeObj: the lights start at 0.7 s, the sounds play at 0.85 s
		// and 1.2 s, the entry moves out at 2.5 s and is destroyed at 3.0 s.
		yield return new WaitForSeconds(0.7F);
		StartCoroutine("ShowClipLight");
		
		yield return new WaitForSeconds(0.15f);
		SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["击杀1"], 0.8f, false);
		
		yield return new WaitForSeconds(0.35f);
		SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["击杀1"], 0.8f, false);
		
		yield return new WaitForSeconds(1.3f);
		MoveOut();
		
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}
	//有新击杀时上移,再次上移时销毁
	void MoveUp(){
		// Once the entry is moving out, it is left alone. The first call kills any running DOTween
		// tweens on the object and lifts it 0.9 units; the second call destroys it. Apart from
		// entries already moving out, at most one older entry therefore sits above the newest.
		if(!isMoveOut){
			if(!isMoveUp){
				isMoveUp = true;
				DG.Tweening.DOTween.Kill(gameObject);
				Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutCirc, 0.2f, transform.localPosition + Vector3.up * 0.9f, gameObject, true, 0);
			}else{
				Destroy(gameObject);
			}
		}
	}

}
