/*
 * A MonoBehaviour-style character animation component that extends CharacterAnimationOP and gives
 * the game one surface for every animation change. Most methods hand straight to the base
 * implementation. Ready and the obstacle clips (goo-diagonal, electrocuted, crash, trip,
 * treadmill, launch-back) go to a CharacterSpriteAnimationHelperLWF on the same object, cached in
 * Start. The placement loops go through the inherited characterSpriteAnimationHelper instead.
 */
using UnityEngine;

public class CharacterAnimation : CharacterAnimationOP {

    /// <summary>
    /// Looked up from this object's own components in Start, but only when nothing has assigned it
    /// first.
    /// </summary>
    private CharacterAnimationOP characterAnimationOP;
    /// <summary>
    /// Stays null until Start runs, so SetAnimationToReady and every LWF obstacle method depend on
    /// Start having already run on this object.
    /// </summary>
    private CharacterSpriteAnimationHelperLWF mCharacterSpriteAnimationHelperLWF;

	// Use this for initialization
	void Start () {
		if(characterAnimationOP == null)
		{
			characterAnimationOP = transform.GetComponent<CharacterAnimationOP>();
		}

		// Fetched on every Start with no null check, so an object lacking this helper leaves the
		// field null and the LWF methods fail when called.
		mCharacterSpriteAnimationHelperLWF = transform.GetComponent<CharacterSpriteAnimationHelperLWF>();
	}

	public void SetAnimationToIdle()
	{
		base.SetAnimationToIdle();
	}
	
	public void SetAnimationToReady()
	{ 
		// Ready bypasses the base class and plays on the LWF helper.
		mCharacterSpriteAnimationHelperLWF.SetAnimationToReady();
	}

	public void SetAnimationToMounted()
	{
		base.SetAnimationToMounted();
	}



	public void SetAnimationToRun()
	{
		base.SetAnimationToRun();
    }

	public void SetAnimationToStartJump()
	{  
		base.SetAnimationToStartJump();
	}
	public void SetAnimationToFallJump(){
		base.SetAnimationToFallJump();
	}

	public void SetAnimationToStartDoubleJump()
	{
		base.SetAnimationToStartDoubleJump();
	}
	
	public void SetAnimationToEndJump()
	{

		base.SetAnimationToEndJump();
	}
	
	public void SetAnimationToSoftEndJump()
	{
		base.SetAnimationToSoftEndJump();
	}
	
	public void SetAnimationToCrestJump()
	{
		base.SetAnimationToCrestJump();
	}

	public void SetAnimationToSuperdash(){
		base.SetAnimationToSuperdash();
	}

    public void SetAnimationToGooWalk() 
    {
		base.SetAnimationToGooWalk();
	}
    public void SetAnimationToGooWalkDiagonal()
    {
		base.SetAnimationToGooWalkDiagonal();
	}

	public void SetAnimationToCast(){
		base.SetAnimationToCast();
    }

	public void SetAnimationToHoverBoard(){
		base.SetAnimationToHoverBoard();
	}

	public void SetAnimationToCrushed()
	{
		base.SetAnimationToCrushed();
	}

	public void SetAnimationToDogRun()
    {
		base.SetAnimationToDogRun();
    }

	public void SetAnimationToDogJump()
	{
		base.SetAnimationToDogJump();
	}

	public void SetAnimationToItemRun()
	{
		base.SetAnimationToItemRun();
	}



	public void SetAnimationToItemCrestJump()
	{
		base.SetAnimationToItemCrestJump();
	}



	public void CrashIntoScreen()
	{
		base.CrashIntoScreen();
	}

	public void LaunchOffScreen()
	{
		base.LaunchOffScreen();
	}



	// LWF OBSTACLES PLAYBACK

	public void SetAniamtionToTriedRun()
	{
        // Plays the LWF helper's diagonal goo-walk clip for the tried run; no separate clip is
        // used.
        mCharacterSpriteAnimationHelperLWF.SetAnimationToGooWalkDiagonal();
	}
	
	public void SetAniamtionToTiedRun()
	{
        // Calls the inherited tied-up run rather than the LWF helper.
        SetAnimationToTiedUpRun();
	}
	
	public void SetAniamtionToTiedJump()
	{
        SetAnimationToTiedUpJump();
	}
	
	public void SetAniamtionToElectric()
	{

        // The second argument is true here and for the treadmill run, which repeat. It is false
        // for the crash, trip and launch-back clips, which play once.
        mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.Electrocuted, true);
    }

	public void SetAnimationToCrashedBlood()
	{

		mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.CrashedBlood,false);
	}

	public void SetAniamtionToScreenCrash()
	{

		mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.ScreenCrash,false);
	}
	
	public void SetAniamtionToTridForward(){

		mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.TripForward,false);
	}
	
	public void SetAniamtionToTreadmillRun()
	{

		mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.TreadmillRun,true);
	}
	
	public void SetAniamtionToLaunchBack()
	{
		mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.LaunchBack,false);
	}
	
	public float UpdateRunSpeed(float currentSpeed, float topSpeed)
	{
        // Returns the base class's speed for the given current and top speed unchanged.
        return base.UpdateRunSpeed(currentSpeed, topSpeed);
	}

	public void SetAnimationToFirstPlaceLoop(){
		// The four placement loops use the inherited helper, not the LWF one cached in Start.
		characterSpriteAnimationHelper.SetAnimationToFirstPlaceLoop();
	}
	
	public void SetAnimationToSecondPlaceLoop(){
		characterSpriteAnimationHelper.SetAnimationToSecondPlaceLoop();
	}
	
	public void SetAnimationToThirdPlaceLoop(){
		characterSpriteAnimationHelper.SetAnimationToThirdPlaceLoop();
	}

	public void SetCharacterOpacity(float opacity){
		base.SetCharacterOpacity(opacity);
	}
	public void SetAnimationToFourthPlaceLoop(){
		characterSpriteAnimationHelper.SetAnimationToFourthPlaceLoop();
	}	
	// Update is called once per frame
	void Update () {
	
	}
}
