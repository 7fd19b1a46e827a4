/*
 * Keeps a live race ranking of all characters by x position. When the game's ReadyRun event fires,
 * InitRole builds the role list, moves each name label to its rank slot, and one second later
 * turns on per-frame sorting in Update. RoleArriveFinish locks leading places so that finished
 * roles keep them. The main player's rank is pushed to TaskShowManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
class myComparer : IComparer<MyRole>{
	public int Compare(MyRole x, MyRole y){
		// Sorts in descending order of x, so the role furthest right comes first, at rank 0.
		return y.roleTrans.position.x.CompareTo(x.roleTrans.position.x);
	}
}
public class ShowRoleRankInGame : MonoBehaviour {

	static public ShowRoleRankInGame instance;

	// 所有角色数量
    private int RoleCount = 4;
    
    /// <summary>
    /// 排名角色
    /// </summary>
    private Transform[] roleTrans;
	
	private MyRole myRole;
	
	private List<MyRole> roleList;
	
	private int [] InitRank;
	
	private myComparer RoleComparer;
	
	public Vector3 Offset;
    public Transform[] roleNameTextPos;
    public TextMesh[] roleNameTexts;
	public int offLineRank = 20;
	public bool isShowRankText = false;//是否开始显示排名
	
	private int rankIndex;
	
	private int rankCount;
	
	private int mainRoleIndex;
	
	private int _mainRoleRank;
	public int mainRoleRank{
		set{
			_mainRoleRank = value;
			// The stored rank is 0-based, and TaskShowManager receives rank + 1; for example, 0
			// becomes 1.
			TaskShowManager.instance.mainRoleRank = _mainRoleRank + 1;
		}
		get{
			return _mainRoleRank;
		}
	}
	
	void Awake(){
		instance = this;
	}

	void Start () {
		GameManager.intance.ReadyRun += ReadyRun;
	}
	
	void OnDestroy(){
		GameManager.intance.ReadyRun -= ReadyRun;
	}
	
	void ReadyRun(){
		StartCoroutine(InitRole());
	}
	
	public void RoleOffLine(Transform trans){
		// Gives the matching role's label an offline suffix in translucent blue, then re-sorts.
		for(int i = 0; i < roleTrans.Length; i++){
			if(trans == roleTrans[i]){
				roleNameTexts[i].text = roleTrans[i].GetComponent<CharacterAttribute>().playerName + "(离线)";
				roleNameTexts[i].color = new Color(0,0,1,0.6f);
				RoleSort();
			}
		}
	}
	
	IEnumerator InitRole () {
		if(GlobalData.gameModeType == GameModeType.Level && GlobalData.competitionModeType == CompetitionModeType.YouXiJuQing){
			for (int i = 0; i < 3; i++) {					
				roleNameTextPos[i].FindChild("Star").gameObject.SetActive(true);
			}
		}
		isShowRankText = false;
		yield return 1;
        //设置角色排名
        RoleCount = CharacterMessage.intance.character.Count;
        roleList = new List<MyRole>();
        roleTrans = new Transform[RoleCount];
        InitRank = new int[RoleCount];
		// rankCount is the number of entries still open to sorting, counted from rankIndex to the
		// end of the list.
		rankCount = RoleCount - rankIndex;
        for (int i = 0; i < roleTrans.Length; i++)
        {
            roleTrans[i] = CharacterMessage.intance.character[i] ;
        }
		for(int i = 0; i < roleTrans.Length; i++)
		{
		    myRole.roleTrans = roleTrans[i];
			myRole.rankNum = i;
			InitRank[i] = i;
			roleNameTexts[i].text = roleTrans[i].GetComponent<CharacterAttribute>().playerName;
			// Only the main player's label turns white. mainRoleIndex stores its spawn index,
			// which is the rankNum value, so the player can be found again after sorting.
			if(myRole.roleTrans == CharacterAttributeOfMainPlayer.instance.mainPlayer){
				roleNameTexts[i].color = Color.white;
				mainRoleIndex = i;
				mainRoleRank = i;
			}
			roleList.Add(myRole);
			
		}
		RoleComparer = new myComparer();
		RoleSort();
		for(int i = 0; i < roleList.Count; i++){
			// Labels are indexed by spawn order, so the label at rankNum moves to slot i, its
			// sorted position.
			TextMove(roleList[i].rankNum,i);
			InitRank[i] = roleList[i].rankNum;
		}
		yield return new WaitForSeconds(1);
		ShowRankText(true);
	}
	
	public void ShowRankText(bool isShow){
		StopCoroutine("showRankText");
		StartCoroutine("showRankText",isShow);
				
	}
	
	IEnumerator showRankText(bool isShow){
		if(isShow){			
			isShowRankText = true;
		}
		else{
			yield return new WaitForSeconds(1);
		}
	}
	
	void TextMove(int index,int Value){
		iTween.MoveTo(roleNameTexts[index].transform.gameObject,roleNameTextPos[Value].position + Offset,0.5f);
	}

	void Update () {
		if(isShowRankText){
			RoleSort();
		}
	}
	
	void RoleSort(){
		// Only the range from rankIndex onward is re-sorted. RoleSort updates InitRank and
		// mainRoleRank but does not move labels.
		roleList.Sort(rankIndex,rankCount,RoleComparer);
		for(int i = 0; i < roleList.Count; i++){
			// InitRank[i] holds the spawn index at sorted position i. When the main player's index
			// lands at i, mainRoleRank becomes i.
			if(InitRank[i] != roleList[i].rankNum){
				InitRank[i] = roleList[i].rankNum;
				if(mainRoleIndex == InitRank[i]){
					mainRoleRank = i;
				}
			}
		}
	}
	
	public void RoleArriveFinish(){
		if(GlobalData.gameModeType == GameModeType.None)
		return;
		// Each call locks one more leading place, up to the second-to-last, since a single
		// remaining entry needs no sorting. In GameModeType.None nothing changes.
		if(rankIndex < roleList.Count - 1){			
			rankIndex++;
			rankCount = roleList.Count - rankIndex;
		}
	}
}
