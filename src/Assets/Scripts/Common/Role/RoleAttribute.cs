/*
 * Holds one character's saved state: base character, level, equipped mount, outfit pieces, three
 * flags and six skill levels. It is built from a comma-separated save string, duplicated with the
 * copy constructor, and written back by ConvertToSavedDictionary in the same field order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
[Serializable]
public class RoleAttribute
{
    public BaseCharacterID baseCharacterID;
    public int level;
    public int currentMount;
    public ClothID currentCloth;
    public FaceAccessoryID currentFace;
    public HeadAccessoryID currentHead;
    public ExhaustAccessoryID currentExhaust;
    public bool isBattle;
    public bool isUnlock;
    public bool buyEnable;
    public List<int> level_skill;
    public static RoleAttribute current;
	/// <summary>
	/// Copies every field and gives level_skill a new list, so edits to the copy leave the source
	/// unchanged; a null source list becomes empty.
	/// </summary>
	public RoleAttribute(RoleAttribute role)
    {
        level = role.level;
        currentMount = role.currentMount;
        currentCloth = role.currentCloth;
        currentFace = role.currentFace;
        currentHead = role.currentHead;
        isBattle = role.isBattle;
        isUnlock = role.isUnlock;
        baseCharacterID = role.baseCharacterID;
        currentExhaust = role.currentExhaust;
        buyEnable = role.buyEnable;
        level_skill = role.level_skill != null ? new List<int>(role.level_skill) : new List<int>();
    }

    public RoleAttribute(){
        level_skill = new List<int>();
    }
    
    /// <summary>
    /// Fields 0-9 are fixed: ids are stored as enum numbers, and a flag is true only for "1". With
    /// more than 10 fields, fields 10-15 are read as six skill levels, and a string with 11 to 15
    /// fields throws. Otherwise the skills default to [1,1,1,1,0,0]. A null string leaves every
    /// field at its default and level_skill null.
    /// </summary>
    public RoleAttribute(string iSaveDictionary)
    {
        if (iSaveDictionary != null)
        {
            string[] _localArray = (iSaveDictionary.Split(','));
            baseCharacterID = (BaseCharacterID)(int.Parse(_localArray[0]));
            level = int.Parse(_localArray[1]);
            currentMount = int.Parse(_localArray[2]);
            currentCloth = (ClothID)(int.Parse(_localArray[3]));
            currentFace = (FaceAccessoryID)(int.Parse(_localArray[4]));
            currentHead = (HeadAccessoryID)(int.Parse(_localArray[5]));
            currentExhaust = (ExhaustAccessoryID)int.Parse(_localArray[6]);
            isBattle = (_localArray[7] == "1");
            isUnlock = (_localArray[8] == "1");
            buyEnable = _localArray[9] == "1";
            level_skill = new List<int>();
            if(_localArray.Length > 10){
                for (int i = 10; i < 16; i++){
                    level_skill.Add(int.Parse(_localArray[i]));
                }
            }else{
                for (int i = 0; i < 6; i++){
                    if(i < 4){
                        level_skill.Add(1);
                    }else{
                        level_skill.Add(0);
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Writes the fields in the constructor's order with a comma after each, then removes the final
    /// comma, so a record with default skills ends "...,1,1,1,1,0,0". It throws if level_skill is
    /// null.
    /// </summary>
    public string ConvertToSavedDictionary()
    {
        var _localBuilder = string.Empty;
        _localBuilder += (((int)baseCharacterID).ToString() + ",");
        _localBuilder += (level.ToString() + ",");
        _localBuilder += (currentMount.ToString() + ",");
        _localBuilder += (((int)currentCloth).ToString() + ",");
        _localBuilder += (((int)currentFace).ToString() + ",");
        _localBuilder += (((int)currentHead).ToString() + ",");
        _localBuilder += (((int)currentExhaust).ToString() + ",");
        if (isBattle) { _localBuilder += ("1" + ","); }
        else { _localBuilder += ("0" + ","); }
        if (isUnlock) { _localBuilder += ("1" + ","); }
        else { _localBuilder += ("0" + ","); }
        if (buyEnable) { _localBuilder += ("1" + ","); }
        else { _localBuilder += ("0" + ","); }

        for(int i = 0; i < level_skill.Count; i++){
            _localBuilder += (level_skill[i].ToString() + ",");
        }

        _localBuilder = _localBuilder.Remove(_localBuilder.Length - 1);
        return _localBuilder;
    }

}
