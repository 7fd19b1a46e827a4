/*
 * Drives one level tile in the chapter list. Each public property setter stores its value and
 * immediately updates the matching child text, sprite or renderer. Clicking the tile's button
 * reports its difficulty, number and mode to ChapterLevelManager. Awake finds those children by
 * name, so no property may be set before Awake runs. Setting order matters: isUnlock hides the
 * boss sprite when true, while levelNum shows or hides it by level number, so whichever is set
 * last decides.
 */
using UnityEngine;
using System.Collections;

public class LevelPre : MonoBehaviour {
	public  tk2dUIItem levelButton;
	LevelModeDifficultyType _difficultyType;
	public LevelModeDifficultyType difficultyType{
        get{return _difficultyType;}
        set
		{
			_difficultyType=value;
		}
	}
	
	int _levelNum;
	public int levelNum{
        get{return _levelNum;}
        set
		{
			_levelNum=value;
			// Levels cycle through six sprites. For example, levelNum 11 gives LevelSprite_5 and
			// shows the boss marker, while 12 gives LevelSprite_0 and hides it.
			LevelModeSprite.SetSprite("LevelSprite_"+levelNum%6);
			if(levelNum%6==5)
			{
				BossSprite.renderer.enabled=true;
			}
			else
			{
				BossSprite.renderer.enabled=false;
			}
		}
	}
	TextMesh levelModeText;
	CompetitionModeType _levelMode;
	public CompetitionModeType levelMode{
        get{return _levelMode;}
        set
		{
			_levelMode=value;
			levelModeText.text=JudgeLevelMode(_levelMode);
		}
	}
	tk2dSprite[] Stars;
	int _levelStarNum;
	public int levelStarNum{
        get{return _levelStarNum;}
        set
		{
			_levelStarNum=value;
			SetStarNum(_levelStarNum);
		}
	}
	TextMesh levelRoleNumText;
	int _levelRoleNum;
	public int levelRoleNum{
        get{return _levelRoleNum;}
        set
		{
			_levelRoleNum=value;
			levelRoleNumText.text="人数:"+_levelRoleNum+"人";
		}
	}
	TextMesh levelNameText;
	string _LevelName;
	public string levelName{
        get{return _LevelName;}
        set
		{
			_LevelName=value;
			levelNameText.text=_LevelName;
		}
	}
	TextMesh MapLengthText;
	public bool _isUnlock;
	public bool isUnlock{
        get{return _isUnlock;}
        set
		{
			_isUnlock=value;
			// Locked tiles show the mask and lock and disable the button, so only unlocked tiles
			// reach levelButtonClick.
			MaskSprite.renderer.enabled=!_isUnlock;
			LockSprite.renderer.enabled=!_isUnlock;
			levelButton.enabled=_isUnlock;
			if(_isUnlock)
			{
				BossSprite.renderer.enabled=false;
				BossSprite.SetSprite("boss_1");
			}
			else
			{
				// When locked, the boss renderer keeps whatever visibility levelNum gave it; only
				// its sprite changes.
				BossSprite.SetSprite("boss_0");
			}
		}
	}
	
	int _MapLength;
	public int MapLength{
        get{return _MapLength;}
        set
		{
			_MapLength=value;
			MapLengthText.text="长度:"+_MapLength+"米";
		}
	}
	
	tk2dSprite LevelModeSprite;
	
	tk2dSprite MaskSprite;
	
	tk2dSprite LockSprite;
	
	tk2dSprite BossSprite;

	
	public ParticleSystem UnLockParticlePre;
	ParticleSystem UnLockParticleObj;
	
	
	void Awake () {
		// Child names must match exactly; if FindChild finds no match it returns null and the
		// GetComponent call throws.
		levelModeText=transform.FindChild("LevelMode").GetComponent<TextMesh>();
		levelRoleNumText=transform.FindChild("levelRoleNum").GetComponent<TextMesh>();
		levelNameText=transform.FindChild("LevelName").GetComponent<TextMesh>();
		MapLengthText=transform.FindChild("MapLength").GetComponent<TextMesh>();
		LevelModeSprite=transform.FindChild("LevelModeSprite").GetComponent<tk2dSprite>();
		MaskSprite=transform.FindChild("MaskSprite").GetComponent<tk2dSprite>();
		LockSprite=transform.FindChild("LockSprite").GetComponent<tk2dSprite>();
		BossSprite=transform.FindChild("BossSprite").GetComponent<tk2dSprite>();
		
		// Always three stars, found under the Stars child as Star_0 to Star_2.
		Stars=new tk2dSprite[3];
		Transform LevelStarObj=transform.FindChild("Stars");
		for(int i=0;i<Stars.Length;i++)
		{
			Stars[i]=LevelStarObj.FindChild("Star_"+i).GetComponent<tk2dSprite>();
		}
		// Done once here, before PlayUnlockEffect calls Spawn on the same prefab.
		UnLockParticlePre.CreatePool();
	}
	
	void OnEnable()
	{
		levelButton.OnClick+=levelButtonClick;
	}
	void OnDisable()
	{
		levelButton.OnClick-=levelButtonClick;
	}
	void Start () {
		
	}
	
	void levelButtonClick()
	{
		// Passes the tile's stored difficulty, number and mode as set through the properties.
		ChapterLevelManager.instance.SelectLevel(difficultyType,levelNum,_levelMode);
	}
	
	
	
	
	string JudgeLevelMode(CompetitionModeType levelModeIndex)
	{
		string str=null;
		switch(levelModeIndex){
		case CompetitionModeType.Ranking:
			str="排名赛";
			break;
		case CompetitionModeType.Obstacle:
			str="限时障碍赛";
			break;
		case CompetitionModeType.Kill:
			str="击杀赛";
			break;
		case CompetitionModeType.Star:
			str="星星大作战";
			break;
		case CompetitionModeType.Crazy:
			str="疯狂模式";
			break;
		default:
			// Any mode not listed above gets this fallback label.
			str="未知比赛";
			break;
			
		}
		return str;
		
	}
	
	void SetStarNum(int StarNum)
	{
		for(int i=0;i<Stars.Length;i++)
		{
			// For example, 2 shows Star_0 and Star_1 and hides Star_2; zero or negative hides all,
			// and above 3 shows all.
			if(i<StarNum)
			{
				Stars[i].renderer.enabled=true;
			}
			else
			{
				Stars[i].renderer.enabled=false;
			}
		}
	}
	
	
	
	IEnumerator PlayUnlockEffect()
	{
		// Starts in the locked look so mask and lock stay visible while the particle plays;
		// setting true after 1 s reveals the tile.
		isUnlock=false;
		
		
		// Scene exit and input stay blocked for the full 2 s and are released only after the
		// particle object is destroyed.
		UISceneManager.refuseExitScene=true;
		UISceneManager.Instance.refuseInputPanel.SetActive(true);
		
		UnLockParticleObj=UnLockParticlePre.Spawn();
		UnLockParticleObj.transform.SetParent(transform);
		// Parented to the tile, so the effect follows it, at a small offset of -0.1 on y and z.
		UnLockParticleObj.transform.localPosition=new Vector3(0,-0.1f,-0.1f);
		UnLockParticleObj.Play();
		
		
		yield return new WaitForSeconds(1f);
		isUnlock=true;
		yield return new WaitForSeconds(1f);
		
		
		GameObject.Destroy(UnLockParticleObj.gameObject);
		UISceneManager.refuseExitScene=false;
		UISceneManager.Instance.refuseInputPanel.SetActive(false);
		
		
		
		
	}
	
}
