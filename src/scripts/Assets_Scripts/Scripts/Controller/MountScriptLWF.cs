/*
 * Drives an LWF sprite mount: it loads per-mount frame ranges, sprite offsets and per-frame saddle
 * positions from text resources into static tables, then plays clips by frame range.
 * LoadAllAnimationInfos must run before any instance is enabled, because OnEnable and every clip
 * lookup read those static tables. Each instance keeps one currentAnimation state. The Play
 * methods check it before switching clips. Several of them subscribe a completion callback that
 * unsubscribes itself and chains to the next clip, such as crest to fall, or landing to run.
 * Update moves the saddle transform to the position listed for the sprite's current frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MountID = MOUNTID;

public class MountScriptLWF : MountScript
{
	/// <summary>
	/// Member names must match the first column of the flag file exactly, because rows are matched
	/// through Enum.IsDefined. The numbers are only dictionary keys.
	/// </summary>
	public enum MountAnimations{
		none = -1,
		CrestJump = 1,
		EndJump = 2,
		FallJump = 3,
		Run = 5,
		SoftEndJump = 6,
		StartDoubleJump = 7,
		StartJump = 8,
		Attack = 9,
		Special1 = 10,
		Special2 = 11,
		Special3 = 12,
		Special4 = 13
		
	}

	public LWFPlayerAnimatedSprite lwfSprite;

	/// <summary>
	/// The local offset applied in ParentToCharacter, copied from the static table in
	/// SetThisAnimationInfo.
	/// </summary>
	public Vector3 lwfSpriteOffset = Vector3.zero;
	

	/// <summary>
	/// Maps one animation to a frame range in the LWF movie. Lookups for an animation that is not
	/// listed return the default, start 0 with count 0.
	/// </summary>
	public struct LWFAnimationInfo{
		public MountAnimations animation;
		public int startFrame;
		public int frameCount;
		
		public LWFAnimationInfo(MountAnimations ani, int strt, int cnt){
			animation = ani;
			startFrame = strt;
			frameCount = cnt;
			
		}
	}
	
	/// <summary>
	/// Only declared and initialised here.
	/// </summary>
	protected float animationTick = 0;
	/// <summary>
	/// The per-mount animation table, refetched from allMountAnimations on every clip lookup.
	/// </summary>
	protected Dictionary <MountAnimations, LWFAnimationInfo> animations;

	/// <summary>
	/// Saddle position keyed by sprite frame number, already scaled by 0.03125.
	/// </summary>
	public Dictionary<int, Vector2> saddlePositions;
	

	
	public static Dictionary<MountID, Dictionary<MountAnimations, LWFAnimationInfo>> allMountAnimations;
	public static Dictionary<MountID, Vector3> allLWFSpriteOffsets;
	public static Dictionary<MountID, Dictionary<int, Vector2>> allSaddlePositions;
	public static Dictionary<MountID, float> allMinHeights;
	public static Dictionary<MountID, float> allMaxHeights;
	/// <summary>
	/// Gates transitions. Attack blocks the jump and run methods, and the completion callbacks act
	/// only if this still holds the state they were scheduled for.
	/// </summary>
	protected MountAnimations currentAnimation = MountAnimations.none;
	

	
	/// <summary>
	/// Rebuilds every static table from scratch, so calling it again does not hit duplicate-key
	/// errors. An ID whose flag file is missing, or the enum value 0, is stored with a null table,
	/// and its offset or heights are not stored. Later instance lookups for that ID then read null
	/// or zero.
	/// </summary>
	public static void LoadAllAnimationInfos(){
		MountID[] allIDs = (MountID[])System.Enum.GetValues(typeof(MountID));
		
		allMountAnimations = new Dictionary<MountID, Dictionary<MountAnimations, LWFAnimationInfo>>();
		allLWFSpriteOffsets = new Dictionary<MountID, Vector3>();
		allSaddlePositions = new Dictionary<MountID, Dictionary<int, Vector2>>();
		allMaxHeights = new Dictionary<MountID, float>();
		allMinHeights = new Dictionary<MountID, float>();
		foreach(MountID id in allIDs){
			if(!allMountAnimations.ContainsKey(id)){
				allMountAnimations.Add(id, LoadAnimationInfoDictionary(id, allLWFSpriteOffsets));
			}
			if(!allSaddlePositions.ContainsKey(id)){
				allSaddlePositions.Add(id, LoadSaddleInfoDictionary(id, allMaxHeights, allMinHeights));
			}
		}
	}
	
	/// <summary>
	/// Loads only the Bulk files into fresh offset and height tables and discards the returned
	/// dictionaries.
	/// </summary>
	public static void TestInfo(){
		MountID test = MountID.Bulk;
		
		allLWFSpriteOffsets = new Dictionary<MountID, Vector3>();
		
		LoadAnimationInfoDictionary(test, allLWFSpriteOffsets);

		allMaxHeights = new Dictionary<MountID, float>();
		allMinHeights = new Dictionary<MountID, float>();
		
		LoadSaddleInfoDictionary(test, allMaxHeights, allMinHeights);
	}
	
	/// <summary>
	/// The resource path uses the enum name, e.g. LWFSprites/Mounts/Bulk/BulkLWF_flags. Row 0 holds
	/// the width in its second field and row 1 the height; later rows hold name, start frame and
	/// frame count.
	/// </summary>
	protected static Dictionary<MountAnimations, LWFAnimationInfo> LoadAnimationInfoDictionary( MountID mountID, Dictionary<MountID, Vector3> allLWFSpriteOffsets){
		if(mountID == 0) return null;
		
		Dictionary<MountAnimations, LWFAnimationInfo> theseAnimations = new Dictionary<MountAnimations, LWFAnimationInfo>();
		
		string path = "LWFSprites/Mounts/" + mountID + "/" + mountID + "LWF_flags";
		TextAsset animationData = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if(animationData == null){
			Debug.LogWarning("Can't load Mount Animation Flag File <" + mountID + ">.");
			return null;
		}
		string dataAsString = animationData.text;
		
		string[] rows = dataAsString.Split('\n');
		string[] sizeRow = GHTool.ParseRow(rows[0]);
		string[] pivotRow = GHTool.ParseRow(rows[1]);
		float width = (float)System.Convert.ToDouble(sizeRow[1], System.Globalization.CultureInfo.InvariantCulture);
		float height = (float)System.Convert.ToDouble(pivotRow[1], System.Globalization.CultureInfo.InvariantCulture);
		// Width 128 and height 64 give (-64, 64, 0) * 0.03125 = (-2, 2, 0): the sprite is shifted
		// left by half its width and up by the height.
		width *= -0.5f;
		float scale = (0.1f / 3.2f);
		Vector3 offset = new Vector3(width, height, 0) * scale;
		// This writes the static table directly and throws if the ID is already there, so each ID
		// must be loaded only once per table rebuild.
		MountScriptLWF.allLWFSpriteOffsets.Add(mountID, offset);
		
		for(int i = 2; i < rows.Length; i++){
			string row = rows[i];
			// Rows are split on '\n' only. Blank rows are skipped, and Trim removes a trailing
			// '\r' from the name.
			if(row.Trim() == string.Empty) continue;
			string[] items = GHTool.ParseRow(row);
			string animationName = items[0].Trim();
			object animationEnum = GetEnum(typeof(MountAnimations), animationName);
			if(animationEnum == null){
				Debug.LogWarning(animationName + " is not found in MountAnimations");
				continue;
			}
			MountAnimations anim = (MountAnimations)(int)animationEnum;
			int startFrame = System.Convert.ToInt32(items[1]);
			int frameCount = System.Convert.ToInt32(items[2]);
			LWFAnimationInfo animInfo = new LWFAnimationInfo(anim, startFrame, frameCount);
			// When an animation appears twice, the first row wins.
			if(!theseAnimations.ContainsKey(anim)){
				theseAnimations.Add(anim, animInfo);
			}
		}
		return theseAnimations;
	}
	
	/// <summary>
	/// Each non-blank row is frame, x, y. Positions are scaled by 0.03125, and the highest and
	/// lowest scaled y are stored as the mount's run-height range.
	/// </summary>
	protected static Dictionary<int, Vector2> LoadSaddleInfoDictionary( MountID mountID, Dictionary<MountID, float> allMaxHeights, Dictionary<MountID, float> allMinHeights){
		if(mountID == 0) return null;

		string path = "LWFSprites/Mounts/" + mountID + "/" + mountID + "_riderFlags";
		TextAsset animationData = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if(animationData == null){
			Debug.LogWarning("Can't load Mount Tracking Flag File <" + mountID + ">.");
			return null;
		}
		string dataAsString = animationData.text;
		
		string[] rows = dataAsString.Split('\n');
		float scale = (0.1f / 3.2f);
		float min = float.MaxValue;
		float max = float.MinValue;
		Dictionary<int, Vector2> theseSavePositions = new Dictionary<int, Vector2>();
		for(int i = 0; i < rows.Length; i++){
			string row = rows[i];
			if(row.Trim() == string.Empty) continue;
			string[] items = GHTool.ParseRow(row);
			int frame = System.Convert.ToInt32(items[0]);
			float xPos = (float)System.Convert.ToDouble(items[1], System.Globalization.CultureInfo.InvariantCulture);
			float yPos = (float)System.Convert.ToDouble(items[2], System.Globalization.CultureInfo.InvariantCulture);
			Vector2 ridePosition = new Vector2(xPos, yPos);
			ridePosition *= scale;
			// If row 0 is blank, min and max stay at float.MaxValue and float.MinValue until a row
			// is read. A file with no data rows keeps those extremes.
			if(i == 0) {
				min = ridePosition.y;
				max = ridePosition.y;
			}
			// Only the first row for a frame counts, both for the position and for the height
			// range. Example: y values 32 and -16 give max 1 and min -0.5.
			if(!theseSavePositions.ContainsKey(frame)){
				theseSavePositions.Add(frame, ridePosition);
				if(ridePosition.y > max) max = ridePosition.y;
				if(ridePosition.y < min) min = ridePosition.y;
			}
		}
		allMinHeights.Add(mountID, min);
		allMaxHeights.Add(mountID, max);
		
		return theseSavePositions;
	}

	/// <summary>
	/// Matches declared names exactly, case included. Returns the boxed enum value, or null instead
	/// of throwing.
	/// </summary>
	public static object GetEnum(System.Type enumType, string value1) {
		if (System.Enum.IsDefined(enumType, value1)) {
			return System.Enum.Parse(enumType, value1);
		} else {
			return null;
		}
	}
	
	protected LWFAnimationInfo GetLWFAnimationInfo(MountAnimations anim){
		// Throws if this mount's table is null; a missing animation yields the default info.
		allMountAnimations.TryGetValue(mountID, out animations);
		LWFAnimationInfo animInfo;
		animations.TryGetValue(anim, out animInfo);
		return animInfo;
	}

	
	/// <summary>
	/// Copies this mount's shared data into instance fields and the run-height limits. Missing
	/// heights become 0 through TryGetValue's default.
	/// </summary>
	protected void SetThisAnimationInfo(){
		allMountAnimations.TryGetValue(mountID, out animations);
		allLWFSpriteOffsets.TryGetValue(mountID, out lwfSpriteOffset);
		allSaddlePositions.TryGetValue(mountID, out saddlePositions);
		float height;
		allMaxHeights.TryGetValue(mountID, out height);
		maxRunHeight = height;
		allMinHeights.TryGetValue(mountID, out height);
		minRunHeight = height;
		
		
	}

	
	protected void OnEnable(){
		SetThisAnimationInfo();
		Vector2 firstSaddlePos;
		// Frame 1 sets the initial saddle position. If frame 1 is missing, the saddle sits at
		// (0,0) plus the fixed (0.4, -0.3) shift. z is kept unchanged.
		saddlePositions.TryGetValue(1, out firstSaddlePos);
		Vector3 newSaddlePos = new Vector3(firstSaddlePos.x, firstSaddlePos.y, saddlePosition.localPosition.z);
		saddlePosition.localPosition = newSaddlePos + new Vector3(0.4f, -0.3f, 0);
	}
	
	public override void ParentToCharacter(GameObject characterGO, GameObject characterSpriteGO){
		base.ParentToCharacter(characterGO, characterSpriteGO);
		// After base parenting, the mount is placed at its sprite offset, keeping its own z.
		Vector3 newPos = lwfSpriteOffset;
		newPos.z = base.transform.localPosition.z;
		base.transform.localPosition = newPos;
	}

	public void TryPlayAttack(){
		// hasPlayedAttack is reset first. If the sprite is not ready, the attack is retried every
		// 0.1 s until it is.
		hasPlayedAttack = false;
		if(!lwfSprite.IsInitialized()){
			StartCoroutine(PlayAttackAfterStart());
		}else{
			PlayAttack();
		}
	}
	
	protected IEnumerator PlayAttackAfterStart(){
		while(!lwfSprite.IsInitialized()){
			yield return new WaitForSeconds(0.1f);
		}
		PlayAttack();
	}

	public override void SetOpacity(float opacity){
		if(lwfSprite == null) return;
		// Changes only the alpha of the sprite's material colour. Unity's renderer.material gives
		// this object its own material instance.
		Color lwfColor = lwfSprite.GetComponent<MeshRenderer>().material.color;
		lwfColor.a = opacity;
		lwfSprite.GetComponent<MeshRenderer>().material.color = lwfColor;
	}
	
	
	public override void StopGoAwayAnimation(){
		base.StopGoAwayAnimation();
		SetOpacity(1);
	}
	
	protected override void Update(){
		// Unparented mounts skip both the saddle tracking and the base update.
		if(transform.parent == null) return;
		
		int currentFrame = lwfSprite.frameNo;
		// Frames with no listed position leave the saddle where the last listed frame put it.
		if(saddlePositions.ContainsKey(currentFrame)){
			Vector2 newPos;
			saddlePositions.TryGetValue(currentFrame, out newPos);
			Vector3 adjustedPos = new Vector3(newPos.x, newPos.y, saddlePosition.localPosition.z);
			saddlePosition.localPosition = adjustedPos + new Vector3(0.4f, -0.3f, 0);
		}
		base.Update();
	}

	public void SetToFallingAfterCrest(int startFrame, int endFrame){
		// Each completion callback unsubscribes itself first, so it runs once per subscription.
		lwfSprite.animationCompleteDelegate -= SetToFallingAfterCrest;
		// If another clip has replaced the crest jump, the fall loop is not started.
		if(currentAnimation != MountAnimations.CrestJump)return;
		if(currentAnimation == MountAnimations.Attack)return;
		currentAnimation = MountAnimations.FallJump;
		PlayClipLooped(MountAnimations.FallJump);
	}
	
		public void SetToFallingAfterDoubleJump(int startFrame, int endFrame){
		lwfSprite.animationCompleteDelegate -= SetToFallingAfterDoubleJump;
		if(currentAnimation != MountAnimations.StartDoubleJump)return;
		if(currentAnimation == MountAnimations.Attack)return;
		currentAnimation = MountAnimations.FallJump;
		PlayClipLooped(MountAnimations.FallJump);
	}
	
	public void SetToRunningAfterLanding(int startFrame, int endFrame){
		lwfSprite.animationCompleteDelegate -= SetToRunningAfterLanding;
		// Both landing variants lead to the run loop; any other state means a newer clip has taken
		// over.
		if(currentAnimation != MountAnimations.EndJump && currentAnimation != MountAnimations.SoftEndJump)return;
		if(currentAnimation == MountAnimations.Attack)return;
		currentAnimation = MountAnimations.Run;
		PlayClipLooped(MountAnimations.Run);
	}

	
	/// <summary>
	/// Switches to the run loop unconditionally, whatever state is current.
	/// </summary>
	public void SetToRunningAfterCurrentAnimation(int startFrame, int endFrame){
		lwfSprite.animationCompleteDelegate -= SetToRunningAfterCurrentAnimation;
		currentAnimation = MountAnimations.Run;
		PlayClipLooped(MountAnimations.Run);
	}
	
	public override void PlayAnimationOnce(MountAnimations animation, bool isAttack){
		// With isAttack, the state becomes Attack while the requested clip plays, which blocks the
		// jump and run methods until StopAttack or a callback changes it.
		currentAnimation = isAttack ? MountAnimations.Attack : animation;
		PlayClipOnce(animation);
	}

	public override void PlayAnimationLooped(MountAnimations animation,  bool isAttack){
		// The early return compares with the stored state, so a repeat call with isAttack and a
		// non-Attack clip restarts the clip.
		if(currentAnimation == animation) return;
		currentAnimation = isAttack ? MountAnimations.Attack : animation;
		PlayClipLooped(animation);
	}
	
	public override void PlayStartJump(){
		if(currentAnimation == MountAnimations.Attack) return;
		currentAnimation = MountAnimations.StartJump;
		PlayClipOnce(MountAnimations.StartJump);
	}

	public void PlayFallJump(){
		if(currentAnimation == MountAnimations.Attack) return;
		currentAnimation = MountAnimations.FallJump;
		PlayClipOnce(MountAnimations.FallJump);
	}
	
	public void PlayJump(){
		if(currentAnimation == MountAnimations.Attack) return;
		currentAnimation = MountAnimations.CrestJump;
		PlayClipOnce(MountAnimations.CrestJump);
	}
	
	/// <summary>
	/// Special1 and Special3 are one-shot clips that the crest jump must not cut off.
	/// </summary>
	public override void PlayCrestJump(){
		if(currentAnimation == MountAnimations.Special1
			|| currentAnimation == MountAnimations.Special3
			|| currentAnimation == MountAnimations.Attack) return;
		
		currentAnimation = MountAnimations.CrestJump;
		PlayClipOnce(MountAnimations.CrestJump);
		// When the crest clip finishes, SetToFallingAfterCrest loops FallJump.
		lwfSprite.animationCompleteDelegate += SetToFallingAfterCrest;
	}

	public override void PlayStartDoubleJump(){
		if(currentAnimation == MountAnimations.Attack || currentAnimation == MountAnimations.StartDoubleJump) return;
		currentAnimation = MountAnimations.StartDoubleJump;
		PlayClipOnce(MountAnimations.StartDoubleJump);
		lwfSprite.animationCompleteDelegate += SetToFallingAfterDoubleJump;
	}
	
	/// <summary>
	/// Repeated landing calls are ignored while EndJump plays, so the clip is not restarted.
	/// </summary>
	public override void PlayEndJump(){
		if(currentAnimation == MountAnimations.EndJump
			|| currentAnimation == MountAnimations.Special1 
			|| currentAnimation == MountAnimations.Special3
			|| currentAnimation == MountAnimations.Attack) return;
		currentAnimation = MountAnimations.EndJump;
		PlayClipOnce(MountAnimations.EndJump);
		lwfSprite.animationCompleteDelegate += SetToRunningAfterLanding;
	}
	
	public override void PlayRun(){
		// PlayRun never interrupts a landing clip, because the landing callback switches to Run
		// itself. It also does not restart a run that is already playing.
		if(currentAnimation != MountAnimations.Run
			&& currentAnimation != MountAnimations.EndJump
			&& currentAnimation != MountAnimations.SoftEndJump
			&& currentAnimation != MountAnimations.Attack){
			currentAnimation = MountAnimations.Run;
			PlayClipLooped(MountAnimations.Run);
		}
	}
	
	public override void PlayAttack(){
		if(currentAnimation == MountAnimations.Attack) return;
		// An attack during Special1 plays Special2 once instead of looping Attack.
		if(currentAnimation == MountAnimations.Special1){
			currentAnimation = MountAnimations.Special2;
			PlayClipOnce(MountAnimations.Special2);
		}else{
			currentAnimation = MountAnimations.Attack;
			PlayClipLooped(MountAnimations.Attack);
		}
	}
	
	public override void PlayAttackOnce(){
		if(currentAnimation == MountAnimations.Attack) return;
		// The callback is subscribed before playing, and it returns to Run when the single attack
		// clip completes.
		lwfSprite.animationCompleteDelegate += SetToRunningAfterCurrentAnimation;
		currentAnimation = MountAnimations.Attack;
		PlayClipOnce(MountAnimations.Attack);
	}
	
	public override void StopAttack(){
		// Only clears the state; the clip playing on the sprite is unchanged, and the next run or
		// jump call can take over.
		if(currentAnimation == MountAnimations.Attack) currentAnimation = MountAnimations.none;
	}
	
	
	/// <summary>
	/// Plays Special1 once, then returns to the run loop through SetToRunAfterCurrentAnimation.
	/// </summary>
	public void CarAttack(){
		if(currentAnimation == MountAnimations.Special1) return;
		lwfSprite.animationCompleteDelegate += SetToRunAfterCurrentAnimation;
		currentAnimation = MountAnimations.Special1;
		PlayClipOnce(MountAnimations.Special1);
	}
	
		/// <summary>
		/// Plays the crest clip once without subscribing the falling callback.
		/// </summary>
		public void CarAttack_Sheel(){
		if(currentAnimation == MountAnimations.CrestJump) return;
		currentAnimation = MountAnimations.CrestJump;
		PlayClipOnce(MountAnimations.CrestJump);
	}
	
	public void SetToRunAfterCurrentAnimation(int startFrame, int endFrame){
		lwfSprite.animationCompleteDelegate -= SetToRunAfterCurrentAnimation;
		currentAnimation = MountAnimations.Run;
		PlayClipLooped(MountAnimations.Run);
	}
	
	/// <summary>
	/// Plays Special3 once, then SetToCarRunAfterCurrentAnimation loops Attack and sets the state
	/// to Attack.
	/// </summary>
	public void CarStopAttack(){
		if(currentAnimation == MountAnimations.Special3) return;
		lwfSprite.animationCompleteDelegate += SetToCarRunAfterCurrentAnimation;
		currentAnimation = MountAnimations.Special3;
		PlayClipOnce(MountAnimations.Special3);
	}
	
	public void SetToCarRunAfterCurrentAnimation(int startFrame, int endFrame){
		lwfSprite.animationCompleteDelegate -= SetToCarRunAfterCurrentAnimation;
		currentAnimation = MountAnimations.Attack;
		PlayClipLooped(MountAnimations.Attack);
	}
	
	
	
	/// <summary>
	/// Converts the animation to its frame range for this mount and hands it to the sprite. An
	/// unlisted animation plays from frame 0 with count 0.
	/// </summary>
	protected void PlayClipOnce(MountAnimations anim){
		LWFAnimationInfo animInfo = GetLWFAnimationInfo(anim);
		lwfSprite.PlayClipOnce(animInfo.startFrame, animInfo.frameCount);
	}
	
	protected void PlayClipLooped(MountAnimations anim){
		LWFAnimationInfo animInfo = GetLWFAnimationInfo(anim);
		lwfSprite.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
	}
	
	
}
