/*
 * Shows a rolling preview of one character's skills: an icon sprite cycles through a six-skill
 * block picked by the current character, while two box sprites spin forever in opposite
 * directions.
 */
using UnityEngine;
using System.Collections;

public class PropRandomSkill : MonoBehaviour {
	public tk2dSprite BoxSprite;
	public tk2dSprite BoxSprite2;
	
	public tk2dSprite PropSprite;
	public int CharacterId;
	
	/// <summary>
	/// CharacterId selects the skill block; in GameModeType.None it is forced to 1, so the first
	/// block is shown.
	/// </summary>
	void Awake(){
		CharacterId = GlobalData.CharacterTypeNum;
		if(GlobalData.gameModeType == GameModeType.None){
			CharacterId = 1;
		}
	}
	
	void Start () {
		StartCoroutine(RandomSkillSprite());
		BoxChange();
	}
	
	IEnumerator RandomSkillSprite () {
		// Each character owns six consecutive SkillName values: for CharacterId 2, index runs 6 to
		// 11, shows SkillName 7 to 12, then wraps back to 6, so the loop never ends.
		int index = (CharacterId - 1) * 6;
		Debug.Log("index:" + index);
		while(index < CharacterId * 6){
			PropSprite.SetSprite(((SkillName)(index + 1)) + "Icon");
			yield return new WaitForSeconds(0.1f);
			index++;
			if(index == CharacterId * 6){
				index = (CharacterId - 1) * 6;
			}
		}
	}
	
	/// <summary>
	/// Each box turns a full circle every 2 seconds at constant speed, one by -360 and the other by
	/// +360 on z.
	/// </summary>
	void BoxChange () {
		//左箱子
		Hashtable args1 = new Hashtable();
		args1.Add("easeType", iTween.EaseType.linear);
		args1.Add("loopType", iTween.LoopType.loop);
		args1.Add("time", 2f);
		args1.Add("z",-360);
		iTween.RotateAdd(BoxSprite.gameObject,args1);
		//右箱子
		Hashtable args2 = new Hashtable();
		args2.Add("easeType", iTween.EaseType.linear);
		args2.Add("loopType", iTween.LoopType.loop);
		args2.Add("time", 2f);
		args2.Add("z",360);
		iTween.RotateAdd(BoxSprite2.gameObject,args2);
	}
}
