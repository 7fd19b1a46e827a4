/*
 * Keeps a component-local copy of level and experience, loaded from GameData.current in Start and
 * written back by Save after each UpGrade. GameData.current must be assigned before Start runs.
 */
using UnityEngine;

public class LevelScript : MonoBehaviour {

	//first & currentLevel ~ initial level
	protected int currentLevel,currentExp,targetExp;

	void Awake() { }
	// Use this for initialization
	void OnEnable () { }

	void Start () 
	{
        currentLevel = GameData.current.PlayerLevel;
        currentExp = GameData.current.Exp;
        targetExp = GetTargetExp();
	}
	
	// Update is called once per frame
	void Update () { }

	int GetTargetExp()
	{
        return targetExp;
    }

	void Save()
	{
        GameData.current.PlayerLevel = currentLevel;
        GameData.current.Exp = currentExp;
    }

	/// <summary>
	/// Levels up at most once per call: with currentExp 80, targetExp 100 and incomingExp 150,
	/// currentExp goes to 230, then to 130, and currentLevel rises by one.
	/// </summary>
	protected void UpGrade(int incomingExp)
	{	currentExp += incomingExp;
		if(currentExp >= targetExp)
		{
			currentExp -= targetExp;
			++currentLevel;
			targetExp = GetTargetExp();
		}
		Save();
	}

}
