/*
 * Plays interface sound effects: each Play method passes its clip to PlaySound, which plays it
 * only when SettingSenceManager has sound on, and at that manager's volume.
 */
using UnityEngine;

public class UISoundMgr : MonoBehaviour 
{
	public AudioSource	audioSrc;
	public AudioClip	btnClip;
	public AudioClip	upGradeClip;
	public AudioClip	newHintClip;
	public AudioClip	petHatchClip;
	public AudioClip	openBoxClip;
	public AudioClip	buyThingsClip;
	public AudioClip	MatchSuccessClip;
	public static UISoundMgr instance;
	
	void Awake(){
		instance = this;
	}
	
	void Start ()
	{
		
	}
	

	
	public void PlaySound(AudioClip clip)
	{
		if (SettingSenceManager.instance.isSoundOn) {
			// PlayOneShot lets clips overlap instead of cutting each other off.
			audioSrc.PlayOneShot(clip, SettingSenceManager.instance.soundVolume);
		}
	}
	
	public void PlayerBtnSound ()
	{
		PlaySound( btnClip );
	}

	public void PlayerUpGradeSound ()
	{
		PlaySound( upGradeClip );
	}

	public void PlayNewHintSound ()
	{
		PlaySound( newHintClip );
	}

	public void PlayPetHatchSound() {
		PlaySound( petHatchClip );
	}

	public void PlayOpenBoxSound() {
		PlaySound( openBoxClip );
	}

	public void PlayBuyThingsSound() {
		PlaySound( buyThingsClip );
	}
	public void PlayMatchSuccessSound() {
		PlaySound( MatchSuccessClip );
	}
}
