/*
 * Builds the clothes grid and tracks which outfit the shown character wears and owns. Start spawns
 * one ClothItem per costume-table entry after the fixed default slot 0. It packs each entry into
 * clothIDs as id*10+sex, so grid slot n maps to clothIDs[n-1]. ChangeCloth is the central path: it
 * resolves the table key, optionally dresses the character, moves the highlight and, when saving,
 * rebuilds stat bonuses and sets currentClotheNum, whose setter writes owned outfits into
 * GlobalData. Unisex entries switch between male and female ids whenever the shown character's sex
 * changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClothesManager : MonoBehaviour
{
  #region member

  public ClothItem ClothesPrefab;
  ClothItem[] ClothesArr;

  private int _currentClotheNum;
  int currentClotheNum
  {
    // The setter moves the highlight first. If the slot is 0 or the current table id is saved with
    // value 1, it moves the owned marker and writes the cloth id for the shown character. Negative
    // values, such as GetIdsIndex's not-found -1, are ignored entirely.
    set
    {
      if (value >= 0)
      {
        SwitchClothes(value);
        _currentClotheNum = value;
        if (_currentClotheNum == 0 ||
          (_currentClotheNum > 0 && costumeBodySaveData.ContainsKey((ClothID)mCurrentDataID)
          && costumeBodySaveData[(ClothID)mCurrentDataID] == 1))
        {
          ownClotheNum = _currentClotheNum;
          if (_currentClotheNum > 0)
          {
            // Slot n reads clothIDs[n - 1]; for example, slot 3 reads clothIDs[2], and the
            // division by 10 drops the packed sex digit.
            GlobalData.ClothIDs[CharacterShow.instance.CurShowEleNum] = (int)GetClothIDFromAssort(_currentClotheNum - 1);
            if (CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)
            {
              GlobalData.ClothID = (int)GetClothIDFromAssort(_currentClotheNum - 1);
            }
          }
          else
          {
            // Slot 0 stands for the character's base outfit, looked up by the one-based character
            // number.
            int lastId = GetRoleClothesID(CharacterShow.instance.CurShowEleNum + 1);
            GlobalData.ClothIDs[CharacterShow.instance.CurShowEleNum] = lastId;
            if (CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)
            {
              GlobalData.ClothID = lastId;
            }

          }
        }
      }
    }

    get
    {
      return _currentClotheNum;
    }
  }

  public static ClothesManager instance;
  public Transform ClothesBtnCursor;
  public Transform ClothesBtnBGCursor;

  //@ data
  Dictionary<ClothID, int> costumeBodySaveData;
  public Dictionary<ClothID, CostumeBodyData> costumeBodyData;

  #region Effect
  public ParticleSystem UnlockParticlePre;
  ParticleSystem UnlockParticleObj;

  #endregion

  /// <summary>
  /// Holds one packed entry (id*10+sex) per table entry, indexed by grid slot minus 1.
  /// </summary>
  int[] clothIDs;
  Vector4 lockColor = new Vector4(1f, 1f, 1f, 0.5f);

  private int _ownClotheNum;
  int ownClotheNum
  {
    set
    {
      _ownClotheNum = value;
      ShowOwnClothes(_ownClotheNum);
    }
    get
    {
      return _ownClotheNum;
    }
  }
  /// <summary>
  /// Parallel lists for unisex entries: their position in clothIDs, and the packed male and female
  /// ids to swap in.
  /// </summary>
  private List<int> mMixClothIndexs = new List<int>();
  private List<int> mMixMaleClothIds = new List<int>();
  private List<int> mMixFeMaleClothIds = new List<int>();
  /// <summary>
  /// Records the sex last applied by CheckSexChangeIds. It starts false, so unisex entries keep
  /// their male ids until a female character is shown.
  /// </summary>
  private bool mCurrentSex;
  /// <summary>
  /// Holds the id actually put on the character, which may be a female variant.
  /// </summary>
  private int mCurrentShowID;
  /// <summary>
  /// Holds the table key for mCurrentShowID from GetTableDataId, with trailing F stripped when that
  /// variant isn't a table key.
  /// </summary>
  private int mCurrentDataID;

  void Awake()
  {
    instance = this;
    // The pools must exist before Start spawns the grid items and UnLockEffect spawns particles.
    ClothesPrefab.CreatePool();
    UnlockParticlePre.CreatePool();

  }
  public void ShowInfo()
  {
    // Re-sends a click for the current slot so the info panel is filled again; ClothesSceneManager
    // calls this after switching to this tab.
    ClotheBtnClick(ClothesArr[currentClotheNum].clothIndex);
  }
  private void AssortClothSex(int count, int sex, int id)
  {

    // For example, id 57 with sex 2 packs to 572, and GetClothIDFromAssort divides by 10 to get 57
    // back.
    clothIDs[count - 1] = id * 10 + sex;
    if (sex == (int)CommonEnums.Sex.Both)
    {
      mMixClothIndexs.Add(count - 1);
      mMixMaleClothIds.Add(id * 10 + sex);
      // GetFemaleId returns ClothID.none when no F variant exists, and that value is packed as-is.
      mMixFeMaleClothIds.Add((int)GetFemaleId(id) * 10 + sex);
    }
  }

  public ClothID GetClothIDFromAssort(int assorID)
  {
    return (ClothID)(clothIDs[assorID] / 10);
  }
  void Start()
  {
    costumeBodySaveData = LoadingSaveData.GetInstance().costumeBodySaveData;

    costumeBodyData = Singleton<LoadingResources>.Instance.costumeBodyData;

    // Index 0 is the existing default button, so the array holds one more entry than the table.
    ClothesArr = new ClothItem[costumeBodyData.Count + 1];
    ClothesArr[0] = transform.FindChild("Clothes_0").GetComponent<ClothItem>();

    clothIDs = new int[costumeBodyData.Count];

    int count = 1;
    foreach (var entry in costumeBodyData)
    {
      ClothesArr[count] = ClothesPrefab.Spawn();
      ClothesArr[count].transform.SetParent(transform);
      // The column is count % lineCellNum and the row is count / lineCellNum. With 5 per line,
      // count 7 sits at column 2, row 1: 1.7 right and 0.85 down from the origin.
      ClothesArr[count].transform.localPosition = ClothesSceneManager.ClothesPreInitPos + count % ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.x *
            Vector3.right + count / ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.y * Vector3.up;

      ClothesArr[count].clothIndex = count;
      ClothesArr[count].clothName = costumeBodyData[entry.Key].name;
      AssortClothSex(count, costumeBodyData[entry.Key].sex, (int)entry.Key);
      // An item is locked only when its table id has no save entry at all, whatever that entry's
      // value.
      ClothesArr[count].isLock = !costumeBodySaveData.ContainsKey(entry.Key);
      // Set after the index, so the fit test inside the sex setter runs with the item fully set
      // up.
      ClothesArr[count].sex = costumeBodyData[entry.Key].sex;
      count += 1;
    }
    CharacterShow.CurShowNumEvent += ChangeCharacter;
    int curID = GlobalData.ClothIDs[CharacterShow.instance.CurShowEleNum];
    // 0 means no outfit is stored for this character, so the code falls back to the member named
    // after its base character plus "Base".
    if (curID == 0) {
      BaseCharacterID baID = (BaseCharacterID)(CharacterShow.instance.CurShowEleNum + 1);
      curID = (int)Enum.Parse(typeof(ClothID), baID.ToString() + "Base");
    }
    CheckSexChangeIds(GlobalData.CharacterTypeNum);
    // With save true and fit false, the shown character isn't redressed, but the highlight,
    // bonuses and owned marker are restored.
    ChangeCloth(curID, true,false);
  }
  void OnDestroy()
  {
    CharacterShow.CurShowNumEvent -= ChangeCharacter;
  }
  /// <summary>
  /// The event gives a zero-based index. Unisex ids are switched for the new character before its
  /// stored outfit is applied again.
  /// </summary>
  void ChangeCharacter(int currentRoleIndex)
  {
    int clothid = GlobalData.ClothIDs[currentRoleIndex];
    CheckSexChangeIds(currentRoleIndex + 1);
 
    ChangeCloth(clothid,true,false);
  }
  public void ClotheBtnClick(int clothIndex, bool isSuit = true,int suitNum = (int)CommonEnums.Sex.Robot)
  {
    ClothID lastID = ClothID.none;
    // Slot 0 is the default outfit: it is always shown as owned and labelled with a fixed name and
    // empty description.
    if (clothIndex == 0)
    {
      // Shown characters 0 and 1 are dressed in their enum-named base outfit; any other is dressed
      // with id 0.
      if (CharacterShow.instance.CurShowEleNum < 2)
      {
        ChangeCloth(GetRoleClothesID(CharacterShow.instance.CurShowEleNum + 1));
      }
      else
      {
        ChangeCloth(0);
      }
      // The default slot's acquisition type, currency and price are read from the first packed
      // table entry.
      lastID = GetClothIDFromAssort(0);
      ClothesSceneManager.instance.ShowClothesInfo(
      costumeBodyData[lastID].GetType,
      costumeBodyData[lastID].currencyType,
      costumeBodyData[lastID].currencyNumber,
      "Clothes_" + clothIndex,
      "默认衣服",
      string.Empty,
      string.Empty,
      UnLockClothes,
      clothIndex,
      false);
    }
    else
    {
      // A mismatched item only raises a hint and returns, so the info panel is filled only for
      // items that fit, and suitNum keeps its default Robot.
      if (!isSuit)
      {
        UIHintManager.instance.CreateHint("性别不符，无法装备！");
        return;
      }
      lastID = GetClothIDFromAssort(clothIndex - 1);
      ChangeCloth((int)lastID);
      // Owned entries open the panel with isLock false; otherwise isLock true shows the buy button
      // or the source text.
      if (costumeBodySaveData.ContainsKey((ClothID)mCurrentDataID) && costumeBodySaveData[(ClothID)mCurrentDataID] == 1)
      {
        ClothesSceneManager.instance.ShowClothesInfo(
        costumeBodyData[(ClothID)mCurrentDataID].GetType,
        costumeBodyData[(ClothID)mCurrentDataID].currencyType,
        costumeBodyData[(ClothID)mCurrentDataID].currencyNumber,
        "Clothes_" + clothIndex,
        costumeBodyData[(ClothID)mCurrentDataID].name,
        costumeBodyData[(ClothID)mCurrentDataID].introduce,
        costumeBodyData[(ClothID)mCurrentDataID].attributeTypeStr,
        UnLockClothes,
        clothIndex,
        false,
        suitNum);
      }
      else
      {
        ClothesSceneManager.instance.ShowClothesInfo(
     costumeBodyData[(ClothID)mCurrentDataID].GetType,
     costumeBodyData[(ClothID)mCurrentDataID].currencyType,
     costumeBodyData[(ClothID)mCurrentDataID].currencyNumber,
     "Clothes_" + clothIndex,
     costumeBodyData[(ClothID)mCurrentDataID].name,
     costumeBodyData[(ClothID)mCurrentDataID].introduce,
     costumeBodyData[(ClothID)mCurrentDataID].attributeTypeStr,
     UnLockClothes,
     clothIndex,
     true,
     suitNum);
      }
    }
  }
  #endregion

  /// <summary>
  /// Buy callback handed to the info panel, where index is the grid slot. It marks the table key
  /// owned, reports the change and the purchase, wears the outfit, and clears the lock with a
  /// particle burst.
  /// </summary>
  public void UnLockClothes(int index)
  {
    ClothID lastID = GetClothIDFromAssort(index - 1);
    // A female variant that isn't a table key is stored under its base key.
    var dataID = (ClothID)GetTableDataId((int)lastID);
    if (costumeBodySaveData.ContainsKey(dataID))
    {
      costumeBodySaveData[dataID] = 1;
    }
    else
    {
      costumeBodySaveData.Add(dataID, 1);
    }
    LoadingSaveData.GetInstance().CostumeDeal(2, (int)dataID);

    MonoSingleton<TJSDK>.Instance.Collector.OnPurchase(lastID.ToString(),1,costumeBodyData[dataID].currencyNumber); 

    ChangeCloth((int)lastID);
    ClothesArr[index].isLock = false;
    UnLockEffect(index);
  }

  private void UnLockEffect(int index)
  {
    UnlockParticleObj = UnlockParticlePre.Spawn();
    UnlockParticleObj.transform.SetParent(ClothesArr[index].transform);
    UnlockParticleObj.transform.localPosition = Vector3.back * 0.1f;
    // The particle object is destroyed 2 seconds after spawning.
    Destroy(UnlockParticleObj.gameObject, 2);
  }

  /// <summary>
  /// Parses "&lt;BaseCharacterID name&gt;Base" as a ClothID; Enum.Parse throws if no such member
  /// exists.
  /// </summary>
  private int GetRoleClothesID(int roleID)
  {
    BaseCharacterID baseEnum = (BaseCharacterID)roleID;
    return (int)Enum.Parse(typeof(ClothID), baseEnum.ToString() + "Base");
  }

  //返回默认服装id数组
  private int[] GetRoleClothesIDs()
  {
    int[] roleIds = new int[2];
    for (int i = 0; i < roleIds.Length; i++)
    {
      roleIds[i] = this.GetRoleClothesID(i + 1);
    }
    return roleIds;
  }



  /// <summary>
  /// Linear scan that returns the one-based grid slot of a cloth id, or -1; with duplicate ids the
  /// last match wins.
  /// </summary>
  int GetIdsIndex(int value)
  {
    int index = -1;
    for (int i = 0; i < clothIDs.Length; i++)
    {
      if ((int)GetClothIDFromAssort(i) == value)
      {
        index = i + 1;
      }
    }

    return index;
  }

  /// <summary>
  /// Linear membership test against ConstItem.FemaleCharacters, where id is the one-based character
  /// number.
  /// </summary>
  public bool IsFemale(int id)
  {
    bool isFemale = false;
    for (int i = 0; i < ConstItem.FemaleCharacters.Length; i++)
    {
      if (id == ConstItem.FemaleCharacters[i])
      {
        isFemale = true;
      }
    }
    return isFemale;
  }

  void CheckSexChangeIds(int id)
  {
    var isfemale = IsFemale(id);
    // Rewrites clothIDs only when the sex flips, swapping every unisex entry to its male or female
    // packed id.
    if (isfemale != mCurrentSex)
    {
      mCurrentSex = isfemale;

      int index = 0;
      for (int i = 0; i < mMixClothIndexs.Count; i++)
      {
        index = mMixClothIndexs[i];
        if (isfemale)
          clothIDs[index] = mMixFeMaleClothIds[i];
        else
          clothIDs[index] = mMixMaleClothIds[i];
      }
    }

  }

  /// <summary>
  /// Looks up "&lt;name&gt;F" only for ids that are table keys; otherwise returns ClothID.none.
  /// </summary>
  ClothID GetFemaleId(int id)
  {
    ClothID newId = ClothID.none;
    if (costumeBodyData.ContainsKey((ClothID)id)
      && Enum.IsDefined(typeof(ClothID), ((ClothID)id).ToString() + "F"))
    {
      newId = (ClothID)Enum.Parse(typeof(ClothID), ((ClothID)id).ToString() + "F");

    }
    return newId;
  }

  public int GetTableDataId(int id)
  {
    // The base outfit, 0, and ids that are already table keys pass through unchanged. Any other id
    // is treated as a female variant and mapped back by trimming trailing F characters, so
    // "<name>F" becomes "<name>".
    if (id != GetRoleClothesID(CharacterShow.instance.CurShowEleNum + 1) && id != 0 && !costumeBodyData.ContainsKey((ClothID)id))
    {
      return (int)Enum.Parse(typeof(ClothID), ((ClothID)id).ToString().TrimEnd('F'));
    }
    else
    {
      return id;
    }
  }
  void ChangeCloth(int id, bool save = true, bool fit = true)
  {
    mCurrentDataID = GetTableDataId(id);
    mCurrentShowID = id;

    // fit dresses the shown character, but the choice is saved only for the base outfit or an
    // owned one, so a locked outfit is just previewed.
    if (fit)
    {
      CharacterShow.instance.ChangeClothes(mCurrentShowID);
      if ((mCurrentShowID == GetRoleClothesID(CharacterShow.instance.CurShowEleNum + 1))
        || (costumeBodySaveData.ContainsKey((ClothID)mCurrentDataID) && costumeBodySaveData[(ClothID)mCurrentDataID] == 1))
      {
        CharacterShow.instance.SaveChange((int)CommonEnums.ShowType.Clothe, id);
      }
    }

    if (mCurrentShowID == GetRoleClothesID(CharacterShow.instance.CurShowEleNum + 1) || mCurrentShowID == 0)
    {
      SwitchClothes(0);
    }
    else
    {
      // Ids whose table key exists are located by their grid slot through the packed table.
      if (costumeBodyData.ContainsKey((ClothID)GetTableDataId(mCurrentShowID)))
      {
        SwitchClothes(GetIdsIndex(mCurrentShowID));

      }
      else {
        SwitchClothes(mCurrentShowID);
      }
    }

    if (save)
    {
      // The bonus calls are tagged with typeof(ClothesManager), and this decrement runs before the
      // loop that adds the new entry's attributes.
      TemporaryData.GetInstance().DecBouns(typeof(ClothesManager));


      if (mCurrentShowID == GetRoleClothesID(CharacterShow.instance.CurShowEleNum + 1) || mCurrentShowID == 0)
      {
        currentClotheNum = 0;
      }
      else
      {
        // attributeType and attribute are parallel lists read at the same index.
        for (int i = 0; i < costumeBodyData[(ClothID)mCurrentDataID].attributeType.Count; i++)
        {
          TemporaryData.GetInstance().AddBouns(costumeBodyData[(ClothID)mCurrentDataID].attributeType[i], typeof(ClothesManager), costumeBodyData[(ClothID)mCurrentDataID].attribute[i]);
        }
        currentClotheNum = GetIdsIndex(mCurrentShowID);
      }

    }

  }



  void SwitchClothes(int NextClotheNum)
  {
    // The highlight background sits just in front of the chosen slot (z -0.01), and the large
    // preview copies that slot's Img sprite name.
    ClothesBtnBGCursor.SetParent(ClothesArr[NextClotheNum].transform);
    ClothesBtnBGCursor.localPosition = new Vector3(0f, 0f, -0.01f);

    ClothesSceneManager.instance.ShowClothSprite(ClothesArr[NextClotheNum].transform.FindChild("Img").GetComponent<tk2dSprite>().CurrentSprite.name);
  }

  void ShowOwnClothes(int index)
  {
    // The owned marker is parented to the slot and placed at its lower-right offset, in front of
    // the highlight (z -0.02).
    ClothesBtnCursor.SetParent(ClothesArr[index].transform);
    ClothesBtnCursor.localPosition = new Vector3(0.284f, -0.285f, -0.02f);
  }
}
