/*
 * Shows a kill feed. When a kill is reported, it finds the killer's and victim's slots in
 * per-character arrays, updates kill streaks and last-killer records, and spawns a pooled
 * UICharacterKillInfo entry set up as a main-player kill, a main-player death or a kill between
 * others. GetMainCharacter fills the arrays once; in Level and PVPLadder modes it runs only after
 * GameManager's HandOpen fires. Each kill first raises AllCharacterKillEvent so that entries
 * already on screen shift up.
 */
using UnityEngine;
using System.Collections;

public class UICameraShowInfo : MonoBehaviour {
	public UICharacterKillInfo CharacterKillInfoPre;
	private UICharacterKillInfo CharacterKillInfo;
	
	//人物数组
	private Transform[] Characters;
	//击杀者数组(元素为最近击杀该人物的角色)
	private Transform[] CharacterKillers;
	//人物ID数组
	private string[] RoleIDs;
	//人物姓名数组
	private string[] RoleNames;

	/// <summary>
	/// Streak count per character. It rises on each kill and is reset to zero by the matching
	/// KillNumStat coroutine when the streak window ends.
	/// </summary>
	private int[] CharacterKillNum;//人物击杀人数
	private int MainCharacterNum;//主角下标

	private int AllKillNum;//总击杀数(用于判断第一滴血)

	private int CharacterNum;//总人物数

	public static UICameraShowInfo instance;
	public delegate void KillEvent();
	/// <summary>
	/// Static event raised once per kill. Each UICharacterKillInfo subscribes its MoveUp while
	/// enabled.
	/// </summary>
	public static KillEvent AllCharacterKillEvent;

	CharacterAttribute characterAttribute;

	public static void TriggerCharacterKillEvent(){
		if(AllCharacterKillEvent != null){
			AllCharacterKillEvent();
		}
	}

	void Awake () {
		instance = this;
		CharacterKillInfoPre.CreatePool();
		AllKillNum = 0;
	}

	// Use this for initialization
	void Start () {
		// Level and PVPLadder wait for HandOpen before reading the characters; other modes read
		// them right away.
		if(GlobalData.gameModeType == GameModeType.Level
           || GlobalData.gameModeType == GameModeType.PVPLadder){
			GameManager.intance.HandOpen += HandOpen;
		}else{
			StartCoroutine(GetMainCharacter());
		}
		
		CharacterKillInfo = CharacterKillInfoPre.Spawn();
		CharacterKillInfo.Recycle();
		
	}

	void HandOpen(){
		StartCoroutine(GetMainCharacter());
		// Unsubscribing after the first call means the arrays are built only once.
		GameManager.intance.HandOpen -= HandOpen;
	}

	IEnumerator GetMainCharacter(){
		// Waits one frame so that the character list is read after this frame's Start calls have
		// run.
		yield return 1;
		CharacterNum = CharacterMessage.intance.character.Count;
		Characters = new Transform[CharacterNum];
		CharacterKillNum = new int[CharacterNum];
		CharacterKillers = new Transform[CharacterNum];
		RoleIDs = new string[CharacterNum];
		RoleNames = new string[CharacterNum];
		for(int i = 0; i < Characters.Length; i ++){
			Characters[i] = CharacterMessage.intance.character[i];

			characterAttribute = Characters[i].GetComponent<CharacterAttribute>();
			// A Null roleID falls back to the npc value. The resulting string is later used as the
			// sprite name prefix for the head icons.
			if(characterAttribute.roleID != BaseCharacterID.Null)
				RoleIDs[i] = characterAttribute.roleID.ToString();
			else 
				RoleIDs[i] = characterAttribute.npc.ToString();
			RoleNames[i] = GetChineseName(characterAttribute);
		}
		for(int i = 0; i < Characters.Length; i ++){
			// If no transform matches the main player, MainCharacterNum keeps its default of 0.
			if(Characters[i] == CharacterAttributeOfMainPlayer.instance.mainPlayer){
				MainCharacterNum = i;
				break;
			}
		}
	}

	void OnEnable(){
		CharacterAttributeOfMainPlayer.KillEvent += CharacterKillEvent;
	}

	void OnDisable(){
		CharacterAttributeOfMainPlayer.KillEvent -= CharacterKillEvent;
	}

	void CharacterKillEvent(Transform killer, Transform deather){
		// Kills of characters that have already finished the race are not shown. An index stays 0
		// when its transform is not found in Characters.
		if(deather.GetComponent<Character>().isEndRace != true){
			int killerIndex = 0;
			int deatherIndex = 0;
			for(int i = 0; i < Characters.Length; i ++){
				if(killer == Characters[i])
					killerIndex = i;
			}
			for(int i = 0; i < Characters.Length; i ++){
				if(deather == Characters[i])
					deatherIndex = i;
			}
			ShowCharacterKillInfo(killerIndex, deatherIndex);
		}
	}
	
	string GetChineseName(CharacterAttribute CA){
		switch(GlobalData.gameModeType){
			case GameModeType.Level:
				// In Level mode, characterID 1 is the main player. Other characters map to
				// levelComputers at characterID - 2, so characterID 3 reads levelComputers[1].
				if(CA.characterID != 1){
					return Singleton<LoadingResources>.Instance.checkPoint[GlobalData.levelDifficulty][GlobalData.levelIndex].levelComputers[CA.characterID - 2].roleName;
				}
				else{
					return GlobalData.mainPlayerName;
				}
			default:
				return CA.playerName;
		}
	}

	void ShowCharacterKillInfo(int killerIndex, int deatherIndex){
		CharacterKillNum[killerIndex] ++;
		CharacterKillers[deatherIndex] = Characters[killerIndex];
		AllKillNum ++;
		// Restarting the named coroutine restarts the streak window for that killer. Only indices
		// 0 to 3 have such a coroutine.
		switch(killerIndex){
			case 0:
				StopCoroutine("KillNumStat_0");
				StartCoroutine("KillNumStat_0");
				break;
			case 1:
				StopCoroutine("KillNumStat_1");
				StartCoroutine("KillNumStat_1");
				break;
			case 2:
				StopCoroutine("KillNumStat_2");
				StartCoroutine("KillNumStat_2");
				break;
			case 3:
				StopCoroutine("KillNumStat_3");
				StartCoroutine("KillNumStat_3");
				break;
			default:
				break;
		}
		// Raised before spawning, so only entries already on screen move up. The new entry
		// subscribes when it is enabled.
		TriggerCharacterKillEvent ();
		CharacterKillInfo = CharacterKillInfoPre.Spawn();
		CharacterKillInfo.transform.parent = transform;

		// The first two SetInfo arguments become CharacterType and KillType: (0,0) means the main
		// player kills, (0,1) means the main player is killed, and (1,0) means a kill between
		// others. An AllKillNum of 1 marks first blood.
		if(killerIndex == MainCharacterNum){//主角杀对手
			CharacterKillInfo.SetInfo(0, 0, RoleIDs[killerIndex], RoleIDs[deatherIndex], RoleNames[killerIndex], RoleNames[deatherIndex], CharacterKillNum[killerIndex]);
			if(AllKillNum == 1)
				CharacterKillInfo.FirstBlood(0, 0);
		}else if(deatherIndex == MainCharacterNum){//对手杀主角
			CharacterKillInfo.SetInfo(0, 1, RoleIDs[killerIndex], RoleIDs[deatherIndex], RoleNames[killerIndex], RoleNames[deatherIndex], CharacterKillNum[killerIndex]);
			if(AllKillNum == 1)
				CharacterKillInfo.FirstBlood(0, 1);
		}else{//其他人物之间
			CharacterKillInfo.SetInfo(1, 0, RoleIDs[killerIndex], RoleIDs[deatherIndex], RoleNames[killerIndex], RoleNames[deatherIndex], CharacterKillNum[killerIndex]);
			if(AllKillNum == 1)
				CharacterKillInfo.FirstBlood(1, 0);
		}

		// Revenge means the victim is the one who last killed the killer. Clearing that record
		// stops the same pair from counting as revenge twice in a row.
		if(Characters[deatherIndex] == CharacterKillers[killerIndex]){
			CharacterKillers[killerIndex] = null;
			if(killerIndex == MainCharacterNum){
				CharacterKillInfo.Revenge(1);
			}else if(deatherIndex == MainCharacterNum){
				CharacterKillInfo.Revenge(0);
			}else{
				CharacterKillInfo.Revenge(0);
			}
		}

		switch(CharacterKillNum[killerIndex]){
			case 2:
				break;
			case 3:
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// The window grows with the count: 1 kill waits 3 s, 2 kills wait 4 s, and 3 or more wait 5 s.
	/// The count then resets to 0.
	/// </summary>
	IEnumerator KillNumStat_0(){
		if(CharacterKillNum[0] < 3)
			yield return new WaitForSeconds(2 + CharacterKillNum[0]);
		else
			yield return new WaitForSeconds(5f);
		CharacterKillNum[0] = 0;
	}
	
	IEnumerator KillNumStat_1(){
		if(CharacterKillNum[1] < 3)
			yield return new WaitForSeconds(2 + CharacterKillNum[1]);
		else
			yield return new WaitForSeconds(5f);
		CharacterKillNum[1] = 0;
	}
	
	IEnumerator KillNumStat_2(){
		if(CharacterKillNum[2] < 3)
			yield return new WaitForSeconds(2 + CharacterKillNum[2]);
		else
			yield return new WaitForSeconds(5f);
		CharacterKillNum[2] = 0;
	}
	
	IEnumerator KillNumStat_3(){
		if(CharacterKillNum[3] < 3)
			yield return new WaitForSeconds(2 + CharacterKillNum[3]);
		else
			yield return new WaitForSeconds(5f);
		CharacterKillNum[3] = 0;
	}
}
