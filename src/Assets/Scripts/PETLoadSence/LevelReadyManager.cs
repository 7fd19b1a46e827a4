/*
 * Fills the pre-match screen for the level chosen in GlobalData and starts it. FreshData places
 * the player's character in its current outfit, reads the level's static check-point data from
 * LoadingResources and its earned stars from ChapterLevelManager, and writes the title,
 * description, minor-task lines and star icons. The start button launches the game only when
 * ManualManager.IsSubtractManual returns true; it then blocks input, takes the cost, plays an
 * effect and loads the game after a delay. The clothes and pet buttons switch to the matching
 * sub-panel of the character panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class LevelReadyManager : MonoBehaviour {
	CheckPointData checkPointData;
	List<MinorCompetitionType> minorCompetitionType;
	CharacterAnimationControl CharacterPre;
	
	
	public tk2dUIItem ClothesBtn;
	public tk2dUIItem PetBtn;
	
	public tk2dUIItem StartBtn;
	public Transform CharacterPos;
	public TextMesh LevelNameText;
	public TextMesh[] taskTexts;
	
	public tk2dSprite[] LevelRecordStars;
	
	public tk2dSprite CharacterBGLight;
	
	public TextMesh LevelInfoStrText;
	
	/// <summary>
	/// Six descriptions, one per position in a six-level cycle; FreshData picks one with levelIndex
	/// % 6.
	/// </summary>
	string[] LevelModeLevelInfoStr=new string[]{"坠落在这个海岛上，当务之急是寻找幸存者","战斗的热情不会在路途中熄灭","终于到了部落中，只感到后面一个巨大的身\n影将自己笼罩在他的影子下","为了应对路途中的困难，战斗不应该松懈啊","已经和部落中的居民打成了一片","恶魔沼泽充斥着不详的气息"};

	public GameObject SubtractManualEffect;
	
	public static LevelReadyManager instance;
	void Awake()
	{
		instance=this;
		// Runs only in Awake, so the panel shifts are not repeated when the object is re-enabled.
		ScreenAdaptation();
	}
	
	void OnEnable()
	{
		ClothesBtn.OnClick+=ClothesButtonClick;
		PetBtn.OnClick+=PetButtonClick;
		
		StartBtn.OnClick+=StartButtonClick;
	}
	
	void OnDisable()
	{
		ClothesBtn.OnClick-=ClothesButtonClick;
		PetBtn.OnClick-=PetButtonClick;
		
		StartBtn.OnClick-=StartButtonClick;
	}
	void Start () {
		
	}
	
	void ScreenAdaptation()
	{
		float ScreenOffset=UISceneManager. screenOffsetScale;
		if(ScreenOffset>0)
		{
			// For example, an offset of 0.5 moves CharacterPanel 0.05 right and MapInfoPanel 0.05
			// left; an offset of -0.5 moves each 0.2 outward and shrinks both scales by 0.05.
			transform.FindChild("CharacterPanel").localPosition+=Vector3.right*0.1f*ScreenOffset;
			transform.FindChild("MapInfoPanel").localPosition+=Vector3.left*0.1f*ScreenOffset;
			
		}
		else if(ScreenOffset<0)
		{
			ScreenOffset=-ScreenOffset;
			transform.FindChild("CharacterPanel").localPosition+=Vector3.left*0.4f*ScreenOffset;
			transform.FindChild("CharacterPanel").localScale-=Vector3.one*0.1f*ScreenOffset;
			
			transform.FindChild("MapInfoPanel").localPosition+=Vector3.right*0.4f*ScreenOffset;
			transform.FindChild("MapInfoPanel").localScale-=Vector3.one*0.1f*ScreenOffset;
			
		}
		
		
	}
	
	
	public void FreshData()
	{
		GetCharacter();
		
		// Dynamic data supplies the earned star count; the static check-point data below supplies
		// the task definitions. Both are keyed by GlobalData.levelDifficulty and levelIndex.
		Dictionary<LevelModeDifficultyType,List<CheckPointAttribute>> checkPoint=ChapterLevelManager.instance.GetCheckPointDynamicData();
		
		
		checkPointData=Singleton<LoadingResources>. Instance.checkPoint[GlobalData.levelDifficulty][GlobalData.levelIndex];
		minorCompetitionType=checkPointData.minorCompetitionType;
		Debug.Log(checkPointData.minorCompetitionType);
		int LenOfMinor=checkPointData.minorCompetitionType.Count;
		// taskTexts needs at least as many entries as there are minor types, and the condition
		// list must be at least as long; any extra taskTexts keep their previous text.
		for(int i=0;i<LenOfMinor;i++)
		{
			taskTexts[i].text=GetMinorText(minorCompetitionType[i],checkPointData.minorCompetitionTypeCondition[i]);
		}
		
		
		// For example, levelIndex 7 shows "8. " followed by LevelNameStr[1].
		LevelNameText.text=(GlobalData.levelIndex+1)+". "+ChapterLevelManager.instance.LevelNameStr[GlobalData.levelIndex%6];
		
		LevelInfoStrText.text=LevelModeLevelInfoStr[GlobalData.levelIndex%6];
		
		int levelStarNum=checkPoint[GlobalData.levelDifficulty][GlobalData.levelIndex].star;
		SetLevelRecordStar(levelStarNum);
	}
	
	IEnumerator waitForLight()
	{
		// Alpha is zeroed first so the light stays invisible during the 0.5 s wait before AlphaTo
		// is called.
		CharacterBGLight.color=new Color(1,1,1,0f);
		yield return new WaitForSeconds(0.5f);
		CharacterBGLight.gameObject.AlphaTo(0f,1f,0.4f);
	}
	
	
	void GetCharacter()
	{
		CharacterPre=MainSenceManager.instance.GetCharacter();
		// Animation is reset before the type and outfit from GlobalData are applied.
		CharacterPre.ResetAnimation();
		
		CharacterPre.SetCharacterNum(GlobalData.CharacterTypeNum);
		CharacterPre.ChangeCharacter(GlobalData.CharacterTypeNum);
		
		CharacterPre.ChangeClothes(GlobalData.ClothID);
		CharacterPre.ChangeHats(GlobalData.HatID);
		CharacterPre.ChangeFaces(GlobalData.FaceID);
		
		// Scale is read before reparenting; only x and y are then set to 0.73, and z keeps the
		// value read here.
		Vector3 CharacterScale=CharacterPre. transform.localScale;
		CharacterPre.transform.SetParent(CharacterPos);
		CharacterPre.transform.localPosition=new Vector3(0,-0.72f,-0.03f);
		CharacterScale.x=0.73f;
		CharacterScale.y=0.73f;
		CharacterPre.transform.localScale=CharacterScale;
		// Stopping by name first means a repeated GetCharacter restarts the fade instead of
		// running two at once.
		StopCoroutine("waitForLight");
		StartCoroutine("waitForLight");
	}
	
	string GetMainText(MainCompetitionType mainCompetitionType,float m)
	{
		string str=string.Empty;
		switch(mainCompetitionType){
		case MainCompetitionType.Ranking:
			str="单局获得第一名。";
			break;
		case MainCompetitionType.RaceTime:
			// m is appended in default float format, so 30 appears as "30"; a type with no case
			// returns an empty string.
			str="单局花费不超过"+m+"秒。";
			break;
		case MainCompetitionType.StrikeKill:
			str="单局击杀"+m+"人。";
			break;
		case MainCompetitionType.ScoreMatch:
			str="单局获得"+m+"颗星星。";
			break;
		}
		return str;
	}
	/// <summary>
	/// Same pattern as GetMainText for the minor task types; a type with no case leaves that task
	/// line empty.
	/// </summary>
	string GetMinorText(MinorCompetitionType minorCompetitionType,float m)
	{
		string str=string.Empty;
		switch(minorCompetitionType){
		case MinorCompetitionType.Rank:
			str="单局获得第"+m+"名";
			break;
		case MinorCompetitionType.RaceTime:
			str="单局花费不超过"+m+"秒";
			break;
		case MinorCompetitionType.StrikeKill:
			str="单局击杀"+m+"人";
			break;
		case MinorCompetitionType.Score:
			str="单局获得"+m+"颗星星";
			break;
		case MinorCompetitionType.BeHit:
			str="单局死亡少于"+m+"次";
			break;
		case MinorCompetitionType.SkillThrow:
			str="单局使用技能"+m+"次";
			break;
		case MinorCompetitionType.MountThrow:
			str="单局召唤坐骑"+m+"次";
			break;
		}
		return str;
	}
	
	
	void SetLevelRecordStar(int starNum)
	{
		
		for(int i=0;i<LevelRecordStars.Length;i++)
		{
			// For example, a starNum of 2 with three icons shows the first two and hides the
			// third.
			if(i<starNum)
			{
				
				LevelRecordStars[i].renderer.enabled=true;
			}
			else
			{
				
				LevelRecordStars[i].renderer.enabled=false;
			}
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		// Pressing Q sets GlobalData to level mode, Hard difficulty, index 0, Forest theme and
		// character 1, then loads the game without the start button's cost check.
		if(Input.GetKeyDown(KeyCode.Q))
		{
			GlobalData.gameModeType=GameModeType.Level;
			GlobalData.levelDifficulty=LevelModeDifficultyType.Hard;
			GlobalData.levelIndex=0;
			GlobalData.stageID=MapTheme.Forest;
			GlobalData.CharacterTypeNum=1;
			GlobalData.LoadLevel("PVELoadingScene","GameScene");
		}
	}
	
	void StartButtonClick()
	{
		// When this returns false, the click does nothing.
		if(ManualManager.Instance.IsSubtractManual(FunctionType.Level))
		{
			StartCoroutine("PlaySubtractManualEffect");
		}
	}
	
	IEnumerator PlaySubtractManualEffect()
	{
		// Input and scene exit are blocked before the cost is taken, so nothing else can happen
		// while the effect plays.
		UISceneManager.refuseExitScene=true;
		UISceneManager.Instance.refuseInputPanel.SetActive(true);
		ManualManager.Instance.SubtractManual(FunctionType.Level);
		Instantiate(SubtractManualEffect);
		// The 1.4 s wait lets the effect play before the loading scene replaces this one.
		yield return new WaitForSeconds(1.4f);
		GlobalData.LoadLevel("PVELoadingScene","GameScene");
	}
	
	void ClothesButtonClick()
	{
		UISceneManager.Instance.SwitchSence((int)UISceneEnum.CharacterPanel);
		// Reads CurrentSenceNum after SwitchSence to reach the CharacterSenceManager of the panel
		// just shown, then opens its clothes exchange view.
		UISceneManager.Instance.Sences[UISceneManager.Instance.CurrentSenceNum].GetComponent<CharacterSenceManager>().SwitchPanel((int)CharacterSenceType.ClothesExchange);
	}
	void PetButtonClick()
	{
		UISceneManager.Instance.SwitchSence((int)UISceneEnum.CharacterPanel);
		// Same path as ClothesButtonClick, opening the pet exchange view instead.
		UISceneManager.Instance.Sences[UISceneManager.Instance.CurrentSenceNum].GetComponent<CharacterSenceManager>().SwitchPanel((int)CharacterSenceType.PetExchange);
	}
}
