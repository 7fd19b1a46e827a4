/*
 * Builds a stage by chaining chunk prefabs loaded from Resources under GameMap/. Each chunk is
 * placed at the previous chunk's CameraZoom/EndFlag position and parented to Map/stage. LoadMap
 * either uses a given list of level chunks or picks chunks at random. On the random path, it
 * parses the StageChunkInfo text into Array and seeds Random from GlobalData, then Read selects
 * chunk names by theme and difficulty. Placed chunks go into ChunkObjList for ChunkRecycle and
 * OnDestroy, and tempChunkObj points at the last one placed, where the next chunk attaches.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageLoader : MonoBehaviour {
    private string ChunkInfoText;
    private string[] lineArray;
    /// <summary>
    /// Parsed StageChunkInfo rows: column 0 is the chunk name, column 1 the theme, column 2 the
    /// difficulty, and column 3 is 1 for a chunk allowed only once per selection.
    /// </summary>
    private string[][] Array;
	/// <summary>
	/// Candidate pool filled by Read; chunks are removed from it as they are ruled out.
	/// </summary>
	private List<string> ChunkList;
	private List<GameObject> ChunkObjList;
	private GameObject tempChunkObj;
	public MapTheme StageID;
    
    /// <summary>
    /// 游戏难度
    /// </summary>
    public int MapDifficulty = 3;
    /// <summary>
    /// Read turns this length into a chunk count by dividing by 50 on Street and by 100 on Snow.
    /// </summary>
    public int MapLenth = 400;
	private string MapPath = "GameMap/";
	
	private Vector3 CreatePos = Vector3.zero;
	
	private int [] level_Maps;
	
	public Transform createChunkCube;
	
	void Start () {
	}
	
	#region 加载其他模式的地图

    /// <summary>
    /// 开始加载地图
    /// </summary>
	public void LoadMap(MapTheme stageID, bool isLoadLevel = false, List<string> level_Maps = null){
		StageID = stageID;
		if (isLoadLevel) {
			// A level's length comes from its chunk count, chosen by GlobalData.stageID: 8 chunks
			// give 400 on Street and 800 otherwise. level_Maps must be non-null on this path.
			LoadLevelStage (StageID+"",level_Maps);//加载关卡
			MyDebug.Log(level_Maps.Count);
			if(GlobalData.stageID == MapTheme.Street){
				MapLenth = level_Maps.Count*50;
			}
			else{
				MapLenth = level_Maps.Count*100;
			}
		} else {
			//随机加载
			ChunkInfoText = ((TextAsset)Resources.Load(MapPath+"StageChunkInfo")).text;
			lineArray = ChunkInfoText.Split('\n');
			Array = new string[lineArray.Length][];
			for(int i=0;i<lineArray.Length;i++)
			{
			   Array[i] = lineArray[i].Split(',');
			}
			StageID = GlobalData.stageID;
			MapDifficulty = GlobalData.mapDifficulty;
			MapLenth = GlobalData.mapLength;
			// Seeding from GlobalData.seed makes the random chunk choice repeatable for the same
			// seed, theme, difficulty and length. Read reseeds afterwards.
			Random.seed = GlobalData.seed;
			LoadStage(StageID+"",MapDifficulty,MapLenth);
		}
	}
	
	/// <summary>
    /// 加载新手指导地图模块
    /// </summary>
	public void LoadGuideStage () {
		ChunkObjList = new List<GameObject> ();
		// The guide sequence is fixed: Start at (0,0,-1), then Chunk_Guide1 (the loop runs once,
		// with i = 1), then Finish.
		tempChunkObj = Instantiate (Resources.Load (MapPath + "Guide/Start") as GameObject, new Vector3 (0, 0, -1), Quaternion.identity) as GameObject;
		tempChunkObj.transform.parent = GameObject.Find ("Map").transform.FindChild ("stage");
		ChunkObjList.Add (tempChunkObj);
		for (int i = 1; i < 2; i++) {
			CreatePos = tempChunkObj.transform.FindChild ("CameraZoom/EndFlag").position;
			tempChunkObj = Instantiate (Resources.Load (MapPath + "Guide/Chunk_Guide" + i) as GameObject, CreatePos, Quaternion.identity) as GameObject;
			tempChunkObj.transform.parent = GameObject.Find ("Map").transform.FindChild ("stage");
			ChunkObjList.Add (tempChunkObj);
		}
		CreatePos = tempChunkObj.transform.FindChild ("CameraZoom/EndFlag").position;
		tempChunkObj = Instantiate (Resources.Load (MapPath + "Guide/Finish") as GameObject, CreatePos, Quaternion.identity) as GameObject;
		tempChunkObj.transform.parent = GameObject.Find ("Map").transform.FindChild ("stage");
		ChunkObjList.Add (tempChunkObj);
	}

    /// <summary>
    /// 加载关卡地图
    /// </summary>
	void LoadLevelStage(string StageID, List<string> levelMaps){
		ChunkObjList = new List<GameObject>();
		
		tempChunkObj = Instantiate(Resources.Load(MapPath + StageID + "/Start") as GameObject, new Vector3(0, 0, -1), Quaternion.identity) as GameObject;
		tempChunkObj.transform.parent = GameObject.Find("Map").transform.FindChild("stage");
		ChunkObjList.Add(tempChunkObj);
		for (int j = 0; j < levelMaps.Count; j++) {
			CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;
            // A missing chunk is logged and skipped, and the next chunk attaches to the last one
            // that loaded, so no gap opens.
            if (Resources.Load(MapPath + StageID + "/Chunk_" + levelMaps[j]) == null)
            {
                MyDebug.Log("<color=#FF0000>" + MapPath + StageID + "/Chunk_" + levelMaps[j] + " is null !</color>");
                continue;
            }
			tempChunkObj = Instantiate(Resources.Load(MapPath + StageID + "/Chunk_" + levelMaps[j]) as GameObject, CreatePos, Quaternion.identity) as GameObject;
			tempChunkObj.transform.parent = GameObject.Find("Map").transform.FindChild("stage");
			// If a Prop/Star_1 child exists, its local position is reset to (0,0,-0.03).
			if(tempChunkObj.transform.FindChild("Prop/Star_1")){
				tempChunkObj.transform.FindChild("Prop/Star_1").localPosition = new Vector3(0,0,-0.03f);
			}
			ChunkObjList.Add(tempChunkObj);
		}
		CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;
		tempChunkObj = Instantiate(Resources.Load(MapPath + StageID + "/Finish") as GameObject, CreatePos, Quaternion.identity) as GameObject;
		tempChunkObj.transform.parent = GameObject.Find("Map").transform.FindChild("stage");
		ChunkObjList.Add(tempChunkObj);
	}
	#endregion
	
	#region 加载正常模式的地图
    /// <summary>
    /// 加载正常模式需要的地图
    /// </summary>
	void LoadStage(string StageID,int DifficultyLevel, int StageLength){
		// Read returns full resource names inside the theme folder, so no Chunk_ prefix is added
		// here.
		List<string> level_Maps = Read(StageID, DifficultyLevel, StageLength);
		ChunkObjList = new List<GameObject>();		
		tempChunkObj = Instantiate(Resources.Load(MapPath + StageID + "/Start") as GameObject, new Vector3(0, 0, -1), Quaternion.identity) as GameObject;
		tempChunkObj.transform.parent = GameObject.Find("Map").transform.FindChild("stage");
		ChunkObjList.Add(tempChunkObj);
		for (int i = 0; i < level_Maps.Count; i++) {
			CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;
            if (Resources.Load(MapPath + StageID + "/" + level_Maps[i]) == null)
            {
                MyDebug.Log("<color=#FF0000>" + MapPath + StageID + "/Chunk_" + level_Maps[i] + " is null !</color>");
                continue;
            }
			tempChunkObj = Instantiate(Resources.Load(MapPath + StageID + "/" + level_Maps[i]) as GameObject, CreatePos, Quaternion.identity) as GameObject;
			tempChunkObj.transform.parent = GameObject.Find("Map").transform.FindChild("stage");
			if(tempChunkObj.transform.FindChild("Prop/Star_1")){
				tempChunkObj.transform.FindChild("Prop/Star_1").localPosition = new Vector3(0,0,-0.03f);
			}
			ChunkObjList.Add(tempChunkObj);
		}
		CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;
		tempChunkObj = Instantiate(Resources.Load(MapPath + StageID + "/Finish") as GameObject, CreatePos, Quaternion.identity) as GameObject;
		tempChunkObj.transform.parent = GameObject.Find("Map").transform.FindChild("stage");
		ChunkObjList.Add(tempChunkObj);
	}
	
	/// <summary>
    /// 分析地图模块
    /// </summary>
	private List<string> Read(string StageID,int DifficultyLevel, int StageLength)	{
		ChunkList = new List<string>();
		List<string> maps4Restart = new List<string>();
		// The length becomes a chunk count: 400 gives 8 chunks on Street and 4 on Snow. Other
		// themes use the length unchanged as the count.
		if(GlobalData.stageID == MapTheme.Street){
			StageLength = StageLength/50;
		}
		else if(GlobalData.stageID == MapTheme.Snow){
			StageLength = StageLength/100;
		}
		
		for(int i = 0; i < Array.GetLength(0); i++){
			// Keeps rows of the requested theme whose difficulty is within 1 of the target; a
			// target of 3 accepts 2, 3 and 4.
			if(Array[i][1] == StageID && Mathf.Abs(int.Parse(Array[i][2])-DifficultyLevel)<=1){
				if(int.Parse(Array[i][3])==1){
					maps4Restart.Add(Array[i][0]);
				}
				ChunkList.Add(Array[i][0]);
			}
		}
		List<string> levelMaps = new List<string>();
		string lastMap = null;
		string map = null;
		// Draws until the count is reached. If the pool empties first, a shorter list is returned,
		// which may be empty.
		while(levelMaps.Count < StageLength){
			if(ChunkList.Count>0){
				map = ChunkList[Random.Range(0,ChunkList.Count)];
			}
			else{
				return levelMaps;
			}
			// A once-only chunk that has already been picked is dropped from the pool, and another
			// is drawn.
			while(maps4Restart.Contains(map) && levelMaps.Contains(map)){
				ChunkList.Remove(map);
				if(ChunkList.Count == 0){
					return levelMaps;
				}
				map = ChunkList[Random.Range(0,ChunkList.Count)];
			}
			// Avoids the same chunk twice in a row unless it is the only candidate left.
			while(map == lastMap && ChunkList.Count>1){
				map = ChunkList[Random.Range(0,ChunkList.Count)];
			}
			levelMaps.Add(map);
			lastMap = map;
		}
		// Reseeds from frame counts and time, so later random calls no longer follow
		// GlobalData.seed.
		Random.seed = Time.frameCount 
					+ (int)Time.time 
					+ Time.renderedFrameCount;
		return levelMaps;
	}
	#endregion
	
	/// <summary>
	/// Destroys every chunk in ChunkObjList; this can also be run from the inspector context menu.
	/// </summary>
	[ContextMenu("ChunkRecycle")]
	public void ChunkRecycle () {
		for(int i = 0; i < ChunkObjList.Count; i++){
			Destroy(ChunkObjList[i]);
		}
	}
	
#region 无尽模式
    /// <summary>
    /// 加载无尽模式地图
    /// </summary>
	void LoadEndlessStage(string StageID,int DifficultyLevel, int StageLength){
		// Same chain as LoadStage but with no Finish piece; createChunkCube is shown and moved to
		// the last chunk's position.
		createChunkCube.gameObject.SetActive(true);
		List<string> level_Maps = Read(StageID, DifficultyLevel, StageLength);
		ChunkObjList = new List<GameObject>();
		
		tempChunkObj = Instantiate(Resources.Load(MapPath + StageID + "/Start") as GameObject, new Vector3(0, 0, -1), Quaternion.identity) as GameObject;
		tempChunkObj.transform.parent = GameObject.Find("Map").transform.FindChild("stage");
		ChunkObjList.Add(tempChunkObj);
		for (int i = 0; i < level_Maps.Count; i++) {
			CreatePos = tempChunkObj.transform.FindChild("CameraZoom").FindChild("EndFlag").position;
            if (Resources.Load(MapPath + StageID + "/" + level_Maps[i]) == null)
            {
                MyDebug.Log("<color=#FF0000>" + MapPath + StageID + "/Chunk_" + level_Maps[i] + " is null !</color>");
                continue;
            }
			tempChunkObj = Instantiate(Resources.Load(MapPath + StageID + "/" + level_Maps[i]) as GameObject, CreatePos, Quaternion.identity) as GameObject;
			tempChunkObj.transform.parent = GameObject.Find("Map").transform.FindChild("stage");
			ChunkObjList.Add(tempChunkObj);
		}
		createChunkCube.position = tempChunkObj.transform.position;
	}
	
	public void CreateEndlessChunk(){
		// Requests 100 on Snow and 50 otherwise, which Read turns into one chunk on Snow and
		// Street but 50 chunks on other themes.
		List<string> level_Maps = Read(StageID.ToString(), MapDifficulty, GlobalData.stageID == MapTheme.Snow ? 100 : 50);
		// Replacing the list means ChunkRecycle and OnDestroy track only the newest batch. The
		// batch attaches after tempChunkObj from the previous load.
		ChunkObjList = new List<GameObject>();
		for (int i = 0; i < level_Maps.Count; i++) {
			CreatePos = tempChunkObj.transform.FindChild("CameraZoom/EndFlag").position;
			if(Resources.Load(MapPath + StageID + "/" + level_Maps[i]) == null){
				MyDebug.Log("<color=#FF0000>" + MapPath + StageID + "/Chunk_" + level_Maps[i] + " is null !</color>");
				continue;
			}
			tempChunkObj = Instantiate(Resources.Load(MapPath + StageID + "/" + level_Maps[i]) as GameObject, CreatePos, Quaternion.identity) as GameObject;
			tempChunkObj.transform.parent = GameObject.Find("Map").transform.FindChild("stage");
			ChunkObjList.Add(tempChunkObj);
		}
		createChunkCube.position = tempChunkObj.transform.position;
	}
#endregion
	
	/// <summary>
	/// Destroys all tracked chunks and drops the references.
	/// </summary>
	void OnDestroy(){
		for(int i = 0; i < ChunkObjList.Count; i++){
			Destroy(ChunkObjList[i]);
		}
		ChunkObjList.Clear();
		tempChunkObj = null;
	}
}
