/*
 * Holds the player's dynamic data: roles, mounts and eggs, stage progress per difficulty, costume
 * parts, and growth and daily tasks, behind a lazily created static instance. Data comes in either
 * as server lists through the Set methods or as saved section strings parsed by JsonToDic. Each
 * Deal method turns one entry back into a server request through KBEMgr. Save packs the sections
 * named in fileName into one string and writes this object as a binary .adat file named by
 * loginID, storing only saveCount and that string. ObtainData chooses between the local file and
 * the strings a caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MiniJSON;

/// <summary>
/// LoadingSaveData文件类，
/// 充当一个数据结构的作用，有利于数据的保存与读取
/// </summary>
[Serializable]
public class LoadingSaveData : ISerializable
{
    /// <summary>
    /// Created by the first GetInstance and dropped by Clear.
    /// </summary>
    protected static LoadingSaveData current;

    public Dictionary<BaseCharacterID, RoleAttribute> roleDynamicData = new Dictionary<BaseCharacterID, RoleAttribute>();                // 角色动态数据
    public Dictionary<int, MountDataModelMgr> mountDynamicData = new Dictionary<int, MountDataModelMgr>();                              // 坐骑动态数据
    public Dictionary<LevelModeDifficultyType, List<CheckPointAttribute>> checkPointDynamicData = new Dictionary<LevelModeDifficultyType, List<CheckPointAttribute>>();// 关卡动态数据
    public Dictionary<FaceAccessoryID, int> costumeFaceSaveData = new Dictionary<FaceAccessoryID, int>();     //换颜部件数据(包括新皮肤数据)
    public Dictionary<HeadAccessoryID, int> costumeHeadSaveData = new Dictionary<HeadAccessoryID, int>();     //换头部件数据(包括新皮肤数据)
    public Dictionary<ClothID, int> costumeBodySaveData = new Dictionary<ClothID, int>();     //换装部件数据(包括新皮肤数据)
    public Dictionary<ExhaustAccessoryID, int> costumeExhaustSaveData = new Dictionary<ExhaustAccessoryID, int>();    //换尾部件数据(包括新皮肤数据)
    /// <summary>
    /// Stays null until LoadingGrowthTask, SetGrowthTask or JsonToDic sets it; GrowthTaskDeal
    /// checks for null before using it.
    /// </summary>
    public GrowthTaskSaveData growthTaskSaveData;

    public DailyTaskSaveData dailyTaskSaveData;

    /// <summary>
    /// The mount, account and costume sections are encrypted and decrypted with this key, so both
    /// directions must use the same value.
    /// </summary>
    public string encryptKey = "YOUR_KEY";
    /// <summary>
    /// This string and saveCount are the only fields GetObjectData writes, so every other field has
    /// to be rebuilt from this string or from the server after loading.
    /// </summary>
    public string allPlayerSaveFilesString;
    public string lastLoginName;
    public string lastSavedVersion;
    /// <summary>
    /// Save increments this count, and the two-argument ObtainData compares it with a count
    /// supplied by the caller.
    /// </summary>
    public int saveCount = 0;
    /// <summary>
    /// The constructor argument only sets the starting capacity; the list begins empty.
    /// </summary>
    public List<MountData> mountData = new List<MountData>(5);       // 坐骑数据
    public List<EggData> eggData = new List<EggData>(3);
    /// <summary>
    /// Holds the object read back by GetLatestMasterSaveFile, which is a separate instance from
    /// this one.
    /// </summary>
    public LoadingSaveData file;

    public int edition = 3;
    /// <summary>
    /// Names of the sections that DicToString packs and ToDic unpacks, in order. Each name must
    /// match a branch in DicToJson and JsonToDic.
    /// </summary>
    private string[] fileName = new string[] { };

    public LoadingSaveData()
    {
    }

    /// <summary>
    /// The binary formatter calls this constructor. It restores only the two keys written by
    /// GetObjectData, and every other field keeps its initialiser.
    /// </summary>
    public LoadingSaveData(SerializationInfo info, StreamingContext context)
    {
        allPlayerSaveFilesString = String.Empty;
        allPlayerSaveFilesString = info.GetString("allPlayerSaveFilesString");
        saveCount = info.GetInt32("saveCount");
    }

    /// <summary>
    /// Writes the same two keys the deserialisation constructor reads; renaming a key on either
    /// side stops existing files from loading.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("saveCount", saveCount);
        info.AddValue("allPlayerSaveFilesString", allPlayerSaveFilesString);
    }

    protected static bool hasInstance
    {
        get { return current != null; }
    }

    public static LoadingSaveData GetInstance()
    {
        if (!hasInstance)
        {
            current = new LoadingSaveData();
        }
        return current;
    }

    /// <summary>
    /// The next GetInstance starts from a fresh object, while references already held keep the old
    /// one.
    /// </summary>
    public static void Clear()
    {
        current = null;
    }

    public void LoadingData()
    {
    }

    public void Delete()
    {
        // The cast requires the current player entity to be an Account, otherwise it throws.
        KBEngine.Account account = (KBEngine.Account) KBEngine.KBEngineApp.app.player();
        account.reqClearData();
        SaveLoad.DeleteFile(GlobalData.loginID + ".adat");
        GlobalData.count = 1;
        UnityEngine.Application.Quit();
    }

    /// <summary>
    /// GlobalData is saved first. DicToString then refreshes the packed string, and saveCount is
    /// bumped before writing so the file holds the new count.
    /// </summary>
    public void Save()
    {
        GlobalData.SaveData();
        //保存
        DicToString();
        saveCount++;
        SaveLoad.WriteSaveFile(GlobalData.loginID + ".adat", this, typeof(LoadingResources));
    }

    /// <summary>
    /// Returns null when the login's file is missing or cannot be deserialised, because
    /// ReadSaveFile returns null in both cases.
    /// </summary>
    private LoadingSaveData GetLatestMasterSaveFile()
    {
        LoadingSaveData latestMasterSaveFile = null;
        LoadingSaveData loadingSaveData = SaveLoad.ReadSaveFile(GlobalData.loginID + ".adat", typeof(LoadingSaveData)) as LoadingSaveData;
        if (loadingSaveData != null)
        {
            latestMasterSaveFile = loadingSaveData;
        }
        if (latestMasterSaveFile == null)
        {
            MyDebug.Log("No master save file founded, creating a new master save file. It's a new game! ");
            return latestMasterSaveFile;
        }
        MyDebug.Log("Loading save file:" + "LoadingResources.adat");
        return latestMasterSaveFile;
    }

    #region 存档的字典和字符串的解析

    /// <summary>
    /// Parses one saved section, chosen by iJsonID, into the matching fields. Backslashes are
    /// stripped first, and the mount, account and costume sections are then DES-decrypted with
    /// encryptKey. Entries are added with Add, so a key that is already present throws, and an
    /// unknown ID changes nothing.
    /// </summary>
    private void JsonToDic(string iJsonString, string iJsonID)
    {
        if (iJsonID == "roleDynamic")
        {
            iJsonString = iJsonString.Replace("\\", string.Empty);
            string[] roleStr = iJsonString.Split(';');
            for (int i = 0; i < roleStr.Length; i++)
            {
                // Piece i of the ';'-separated list becomes BaseCharacterID i+1; for example,
                // "a;b" fills IDs 1 and 2.
                roleDynamicData.Add((BaseCharacterID) (i + 1), new RoleAttribute(roleStr[i]));
            }
        }
        else if (iJsonID == "mountDynamic")
        {
            iJsonString = iJsonString.Replace("\\", string.Empty);
            iJsonString = StringEncryption.DecryptDES(iJsonString, encryptKey);
            // The layout is eggs '.' mounts, each ';'-separated. For example, "e1;e2." gives two
            // eggs and, because the mount part is empty, returns before adding any mount. A string
            // with no '.' makes mStr[1] throw.
            string[] mStr = iJsonString.Split('.');
            string[] eStr = mStr[0].Split(';');
            for (int i = 0; i < eStr.Length; i++)
            {
                if (eStr[i] != string.Empty)
                {
                    eggData.Add(new EggData(eStr[i]));
                }
            }
            if (mStr[1] == string.Empty)
            {
                return;
            }
            string[] m = mStr[1].Split(';');
            for (int i = 0; i < m.Length; i++)
            {
                mountData.Add(new MountData(m[i]));
            }
        }
        else if (iJsonID == "checkPointDynamic")
        {
            iJsonString = iJsonString.Replace("\\", string.Empty);
            string[] checkStr = iJsonString.Split('.');
            // Exactly three '.'-separated groups are read, and group j becomes difficulty j; fewer
            // groups throw.
            for (int j = 0; j < 3; j++)
            {
                string[] levelStr = checkStr[j].Split(';');
                List<CheckPointAttribute> t = new List<CheckPointAttribute>();
                for (int i = 0; i < levelStr.Length; i++)
                {
                    t.Add(new CheckPointAttribute(levelStr[i]));
                }
                checkPointDynamicData.Add((LevelModeDifficultyType)j, t);
            }
        }
        else if (iJsonID == "accountDynamic")
        {
            //简单加密
            iJsonString = iJsonString.Replace("\\", string.Empty);
            iJsonString = StringEncryption.DecryptDES(iJsonString, encryptKey);
            //解析
            AccountInformation.GetInstance().ConvertToReadString(iJsonString);
        }
        else if (iJsonID == "costumsSaveData")
        {
            iJsonString = iJsonString.Replace("\\", string.Empty);
            iJsonString = StringEncryption.DecryptDES(iJsonString, encryptKey);
            // Four ';'-separated groups in a fixed order: face, head, body, exhaust. Inside each
            // group, ','-separated ints map to IDs by position starting at 1; for example, "0,1"
            // gives ID 1 = 0 and ID 2 = 1.
            string[] costums = iJsonString.Split(';');
            string[] tOne = costums[0].Split(',');
            for (int i = 0; i < tOne.Length; i++)
            {
                costumeFaceSaveData.Add((FaceAccessoryID)(i + 1), int.Parse(tOne[i]));
            }

            string[] tTwo = costums[1].Split(',');
            for (int i = 0; i < tTwo.Length; i++)
            {
                costumeHeadSaveData.Add((HeadAccessoryID)(i + 1), int.Parse(tTwo[i]));
            }

            string[] tThree = costums[2].Split(',');
            for (int i = 0; i < tThree.Length; i++)
            {
                costumeBodySaveData.Add((ClothID)(i + 1), int.Parse(tThree[i]));
            }

            string[] tFour = costums[3].Split(',');
            for (int i = 0; i < tFour.Length; i++)
            {
                costumeExhaustSaveData.Add((ExhaustAccessoryID)(i + 1), int.Parse(tFour[i]));
            }
        }
        else if (iJsonID == "growthTaskSaveData")
        {
            iJsonString = iJsonString.Replace("\\", string.Empty);
            growthTaskSaveData = new GrowthTaskSaveData(iJsonString);
        }
        else if (iJsonID == "dailyTaskSaveData")
        {
            iJsonString = iJsonString.Replace("\\", string.Empty);
            dailyTaskSaveData = new DailyTaskSaveData(iJsonString);
        }
    }

    /// <summary>
    /// The reverse of JsonToDic. It builds the section string for the given ID with the same
    /// separators and order, encrypts the same three sections, and wraps the result as a JSON
    /// string; an unknown ID yields an empty string.
    /// </summary>
    private string DicToJson(string iJsonString)
    {
        if (iJsonString == "roleDynamic")
        {
            string strRoleDictionary = string.Empty;
            // Only IDs 1 to 4 are written, and each must be present, or the indexer throws.
            for (int i = 1; i <= 4; i++)
            {
                strRoleDictionary += roleDynamicData[(BaseCharacterID) i].ConvertToSavedDictionary();
                if (i != 4)
                {
                    strRoleDictionary += ";";
                }
            }

            string result = Json.Serialize(strRoleDictionary);

            return result;
        }
        if (iJsonString == "mountDynamic")
        {
            string mounts = string.Empty;
            for (int i = 0; i < eggData.Count; i++)
            {
                mounts += eggData[i].ConvertToSavedDictionary();
                if (i != eggData.Count - 1)
                {
                    mounts += ";";
                }
            }
            // The '.' is always written, even when there are no eggs or mounts, so JsonToDic
            // always finds a mount part.
            mounts += ".";
            for (int i = 0; i < mountData.Count; i++)
            {
                mounts += mountData[i].ConvertToSavedDictionary();
                if (i != mountData.Count - 1)
                {
                    mounts += ";";
                }
            }

            mounts = StringEncryption.EncryptDES(mounts, encryptKey);
            string result = Json.Serialize(mounts);
            return result;
        }
        if (iJsonString == "checkPointDynamic")
        {
            string checkSaveData = string.Empty;

            foreach (LevelModeDifficultyType iKey in checkPointDynamicData.Keys)
            {
                for (int i = 0; i < checkPointDynamicData[iKey].Count; i++)
                {
                    checkSaveData += checkPointDynamicData[iKey][i].ConvertToSavedDictionary();
                    if (i != checkPointDynamicData[iKey].Count - 1)
                    {
                        checkSaveData += ";";
                    }
                }
                checkSaveData += ".";
            }

            checkSaveData.Remove(checkSaveData.Length - 1);

            string result = Json.Serialize(checkSaveData);
            return result;
        }
        if (iJsonString == "accountDynamic")
        {
            String accountSaveData = StringEncryption.EncryptDES(AccountInformation.GetInstance().ConvertToSavedDictionary(), encryptKey);

            string result = Json.Serialize(accountSaveData);
            return result;
        }
        if (iJsonString == "costumsSaveData")
        {
            // Each group appends "value," per key and then removes the trailing comma, so each
            // costume dictionary needs at least one entry. Only values are written, and JsonToDic
            // reassigns IDs from 1 by position, so keys must run 1..n in enumeration order to
            // round-trip.
            string costumsSaveData = string.Empty;
            foreach (FaceAccessoryID t in costumeFaceSaveData.Keys)
            {
                costumsSaveData += costumeFaceSaveData[t] + ",";
            }
            costumsSaveData = costumsSaveData.Remove(costumsSaveData.Length - 1);
            costumsSaveData += ";";
            foreach (HeadAccessoryID t in costumeHeadSaveData.Keys)
            {
                costumsSaveData += costumeHeadSaveData[t] + ",";
            }
            costumsSaveData = costumsSaveData.Remove(costumsSaveData.Length - 1);
            costumsSaveData += ";";
            foreach (ClothID t in costumeBodySaveData.Keys)
            {
                costumsSaveData += costumeBodySaveData[t] + ",";
            }
            costumsSaveData = costumsSaveData.Remove(costumsSaveData.Length - 1);
            costumsSaveData += ";";
            foreach (ExhaustAccessoryID t in costumeExhaustSaveData.Keys)
            {
                costumsSaveData += costumeExhaustSaveData[t] + ",";
            }

            string costumeSave = StringEncryption.EncryptDES(costumsSaveData.Remove(costumsSaveData.Length - 1), encryptKey);
            string result = Json.Serialize(costumeSave);
            return result;
        }
        if (iJsonString == "growthTaskSaveData")
        {
            string result = Json.Serialize(growthTaskSaveData.ConvertToSavedDictionary());
            return result;
        }
        if (iJsonString == "dailyTaskSaveData")
        {
            {
                string result1 = Json.Serialize(dailyTaskSaveData.ConvertToSavedDictionary());
                return result1;
            }

        }
        return string.Empty;
    }

    #endregion

    #region 角色数据解析

    /// <summary>
    /// Server role strings fill IDs from 1 upward, and IDs already present are skipped. With fewer
    /// than two entries, the remaining starting roles are created from index role.Count; for
    /// example, one entry creates only ID 2.
    /// </summary>
    public void SetRole(List<object> role)
    {
        for (int i = 0; i < role.Count; i++)
        {
            string str = role[i] as string;

            if (!roleDynamicData.ContainsKey((BaseCharacterID) (i + 1)))
            {
                roleDynamicData.Add((BaseCharacterID) (i + 1), new RoleAttribute(str));
            }
        }
        if (role.Count < 2)
        {
            LoadingroleDynamicData(role.Count);
        }
    }

    public void RoleDeal(BaseCharacterID baseCharacterID)
    {
        // The server index is the ID minus 1, so ID 1 is sent as 0.
        string roleStr = roleDynamicData[baseCharacterID].ConvertToSavedDictionary();
        MonoSingleton<KBEMgr>.Instance.reqUpdateCharacterInfo((int) (baseCharacterID - 1), roleStr, roleDynamicData[baseCharacterID]);
    }

    /// <summary>
    /// Creates default data for roles index+1 through 2 and sends each one to the server. Only the
    /// first role starts unlocked and in battle. Add throws if the ID is already present.
    /// </summary>
    public void LoadingroleDynamicData(int index = 0)
    {
        for (int i = index; i < 2; i++)
        {
            RoleAttribute attri = new RoleAttribute();
            attri.level = 1;
            attri.currentMount = 0;
            BaseCharacterID characterType = (BaseCharacterID) (i + 1);
            // Base parts are looked up by name, the character's enum name plus "Base", so each
            // part enum needs such a member or Enum.Parse throws.
            ClothID bodyID = (ClothID) Enum.Parse(typeof(ClothID), characterType.ToString() + "Base");
            HeadAccessoryID headID = (HeadAccessoryID) Enum.Parse(typeof(HeadAccessoryID), characterType.ToString() + "Base");
            FaceAccessoryID faceID = (FaceAccessoryID) Enum.Parse(typeof(FaceAccessoryID), characterType.ToString() + "Base");
            attri.currentCloth = bodyID;
            attri.currentFace = faceID;
            attri.currentHead = headID;
            attri.isBattle = false;
            if (i == 0)
            {
                attri.isBattle = true;
            }
            attri.isUnlock = false;
            if (i == 0)
            {
                attri.isUnlock = true;
            }
            attri.buyEnable = true;
            // Six skill levels: the first four start at 1 and the last two at 0.
            for (int j = 0; j < 5 + 1; j++)
            {
                if (j < 4)
                {
                    attri.level_skill.Add(1);
                }
                else
                {
                    attri.level_skill.Add(0);
                }
            }
            attri.baseCharacterID = (BaseCharacterID) (i + 1);
            roleDynamicData.Add((BaseCharacterID) (i + 1), attri);
            RoleDeal((BaseCharacterID) (i + 1));
        }
    }

    #endregion

    #region 坐骑数据解析

    /// <summary>
    /// Replaces the list with the server's strings in order, so each mount's index is its position
    /// in that list.
    /// </summary>
    public void SetMount(List<object> mount)
    {
        mountData.Clear();
        for (int i = 0; i < mount.Count; i++)
        {
            string str = mount[i] as string;
            mountData.Add(new MountData(str));
        }
    }

    public void MountDeal(int mountID)
    {
        // mountID is both the list index and the id written into the entry, so the two stay equal
        // for every mount sent.
        mountData[mountID].id = mountID;
        string mounts = mountData[mountID].ConvertToSavedDictionary();
        MonoSingleton<KBEMgr>.Instance.reqUpdateMountInfo(mountID, mounts, mountData[mountID]);
    }

    /// <summary>
    /// Appends without clearing and skips the empty pieces left by leading, trailing or doubled
    /// ';'.
    /// </summary>
    public void SetNest(string eggs)
    {
        string[] eStr = eggs.Split(';');
        for (int i = 0; i < eStr.Length; i++)
        {
            if (eStr[i] != string.Empty)
            {
                eggData.Add(new EggData(eStr[i]));
            }
        }
    }

    public void NestDeal()
    {
        // Joins the eggs with ';', the same format SetNest parses.
        string eggs = string.Empty;
        for (int i = 0; i < eggData.Count; i++)
        {
            eggs += eggData[i].ConvertToSavedDictionary();
            if (i != eggData.Count - 1)
            {
                eggs += ";";
            }
        }
        MonoSingleton<KBEMgr>.Instance.reqUpdateMountEggs(eggs);
    }

    public void LoadingMount()
    {
        mountData.Add(new MountData { mountId = MOUNTID.LadyBug, level = 1 });
        // Index 0 is the new mount only when the list was empty beforehand.
        MountDeal(0);
    }

    public void LoadingEgg()
    {
    }

    #endregion

    #region 关卡数据解析

    /// <summary>
    /// The server list comes in blocks of 18, six entries per difficulty, and i % 18 / 6 picks the
    /// difficulty. For example, i = 25 gives 25 % 18 = 7 and 7 / 6 = 1, making it entry 7 of
    /// difficulty 1.
    /// </summary>
    public void SetCheckLevel(List<object> missions)
    {
        for (int i = 0; i < missions.Count; i++)
        {
            if (!checkPointDynamicData.ContainsKey((LevelModeDifficultyType)(i % 18 / 6)))
            {
                List<CheckPointAttribute> missionList = new List<CheckPointAttribute>();
                checkPointDynamicData.Add((LevelModeDifficultyType)(i % 18 / 6), missionList);
            }
            string str = missions[i] as string;
            CheckPointAttribute att = new CheckPointAttribute(str);
            checkPointDynamicData[(LevelModeDifficultyType)(i % 18 / 6)].Add(att);
        }
    }

    public void ChectLevelDeal(LevelModeDifficultyType difficultyType, int id)
    {
        string mission = checkPointDynamicData[difficultyType][id].ConvertToSavedDictionary();
        // The reverse of SetCheckLevel's layout. For example, difficulty 1 with id 7 gives 6 + 1 +
        // 18 = 25.
        MonoSingleton<KBEMgr>.Instance.reqUpdateMissionInfo((int)difficultyType * 6 + id % 6 + id / 6 * 18, mission);
    }

    #endregion

    #region 任务数据解析

    public void LoadingDailyTask()
    {
        dailyTaskSaveData = new DailyTaskSaveData();
    }

    public void LoadingGrowthTask()
    {
        growthTaskSaveData = new GrowthTaskSaveData();
    }

    #endregion

    #region 初次关卡保存的解析

    /// <summary>
    /// Creates 30 zero-star stages for each of three difficulties, with only the first stage of
    /// difficulty 0 unlocked. Each stage goes to the server using ChectLevelDeal's index layout;
    /// for example, j = 2 and i = 13 give 12 + 1 + 36 = 49. Add throws if a difficulty is already
    /// present.
    /// </summary>
    public void LoadingFristCheckPointDynamicData()
    {
        for (int j = 0; j < 3; j++)
        {
            List<CheckPointAttribute> tmpList = new List<CheckPointAttribute>();

            for (int i = 0; i < 30; i++)
            {
                CheckPointAttribute attribute = new CheckPointAttribute();
                if (j == 0 && i == 0)
                {
                    attribute.isUnlock = true;
                    attribute.star = 0;
                }
                else
                {
                    attribute.isUnlock = false;
                    attribute.star = 0;
                }
                tmpList.Add(attribute);

                string mission = attribute.ConvertToSavedDictionary();
                MonoSingleton<KBEMgr>.Instance.reqUpdateMissionInfo(j * 6 + i % 6 + i / 6 * 18, mission);
            }
            checkPointDynamicData.Add((LevelModeDifficultyType)j, tmpList);
        }
    }

    #endregion

    #region 配件数据解析

    /// <summary>
    /// Each item is a dictionary with "type", "id" and "info" keys. Type 0 is head, 1 is face, 2 is
    /// body and 3 is exhaust, which differs from the face-first order of the saved string. IDs
    /// already present keep their value, and any other type is ignored.
    /// </summary>
    public void SetCostume(List<object> costumes)
    {
        for (int i = 0; i < costumes.Count; i++)
        {
            Dictionary<string, object> item = costumes[i] as Dictionary<string, object>;
            int type = Convert.ToInt32(item["type"]);
            int id = Convert.ToInt32(item["id"]);
            int info = Convert.ToInt32(item["info"]);
            switch (type)
            {
                case 0:
                    {
                        if (!costumeHeadSaveData.ContainsKey((HeadAccessoryID)id))
                        {
                            costumeHeadSaveData.Add((HeadAccessoryID)id, info);
                        }
                        break;
                    }
                case 1:
                    {
                        if (!costumeFaceSaveData.ContainsKey((FaceAccessoryID)id))
                        {
                            costumeFaceSaveData.Add((FaceAccessoryID)id, info);
                        }
                        break;
                    }
                case 2:
                    {
                        if (!costumeBodySaveData.ContainsKey((ClothID)id))
                        {
                            costumeBodySaveData.Add((ClothID)id, info);
                        }

                        break;
                    }
                case 3:
                    {
                        if (!costumeExhaustSaveData.ContainsKey((ExhaustAccessoryID)id))
                        {
                            costumeExhaustSaveData.Add((ExhaustAccessoryID)id, info);
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Uses SetCostume's type numbering. The id must already be in the chosen dictionary or the
    /// indexer throws, and any other type sends nothing.
    /// </summary>
    public void CostumeDeal(int type, int id)
    {
        UnityEngine.Debug.Log("CostumeDeal type : " + type + "id : " + id);
        switch (type)
        {
            case 0:
                {
                    MonoSingleton<KBEMgr>.Instance.reqUpdateCostumeInfo(type, id, costumeHeadSaveData[(HeadAccessoryID)id]);
                    break;
                }
            case 1:
                {
                    MonoSingleton<KBEMgr>.Instance.reqUpdateCostumeInfo(type, id, costumeFaceSaveData[(FaceAccessoryID)id]);
                    break;
                }
            case 2:
                {
                    MonoSingleton<KBEMgr>.Instance.reqUpdateCostumeInfo(type, id, costumeBodySaveData[(ClothID)id]);
                    break;
                }
            case 3:
                {
                    MonoSingleton<KBEMgr>.Instance.reqUpdateCostumeInfo(type, id, costumeExhaustSaveData[(ExhaustAccessoryID)id]);
                    break;
                }
        }
    }

    private bool CheckCharacterCostume(string costumeName)
    {
        bool flag = false;
        // Tests enum values from 1 up to, but not including, the count CommonUtil returns; the
        // name is logged only when none of them match.
        for (int i = 1; i < CommonUtil.GetEnumTotleCount(typeof(BaseCharacterID)); i++)
        {
            if (costumeName.Contains(((BaseCharacterID)(i)).ToString()))
            {
                flag = true;
            }
        }
        if (!flag)
        {
            UnityEngine.Debug.Log("CheckCharacterCostume  name : " + costumeName);
        }
        return flag;
    }

    public void LoadingCostumsSaveData()
    {
    }

    #endregion

    public void SetDailyTask(string str)
    {
        dailyTaskSaveData = new DailyTaskSaveData(str);
    }

    public void DailyTaskDeal()
    {
        string str = dailyTaskSaveData.ConvertToSavedDictionary();
        // Task type 0 is daily, and 1 is growth.
        MonoSingleton<KBEMgr>.Instance.reqUpdateTaskInfo(0, str);
    }

    public void SetGrowthTask(string str)
    {
        growthTaskSaveData = new GrowthTaskSaveData(str);
    }

    public void GrowthTaskDeal()
    {
        if (growthTaskSaveData != null)
        {
            string str = growthTaskSaveData.ConvertToSavedDictionary();
            MonoSingleton<KBEMgr>.Instance.reqUpdateTaskInfo(1, str);
        }
    }

    /// <summary>
    /// Joins each DicToJson section with '|' in fileName order, so sections A and B give "A|B". The
    /// whole string is then JSON-encoded, which means each section is encoded twice.
    /// </summary>
    private string DicToString()
    {
        string result = string.Empty;
        for (int j = 0; j < fileName.Length; j++)
        {
            result += DicToJson(fileName[j]);
            if (j != fileName.Length - 1)
            {
                result += "|";
            }
        }
        allPlayerSaveFilesString = Json.Serialize(result);

        return allPlayerSaveFilesString;
    }

    private void StringToDic()
    {
        ToDic(Json.Deserialize(allPlayerSaveFilesString).ToString());
    }

    private void ToDic(string iStr)
    {
        // Removes every double quote left by the JSON wrapping, then splits on '|'. Part i is
        // parsed as fileName[i], so there must be at least as many parts as names.
        iStr = iStr.Replace("\"", string.Empty);
        string[] str = iStr.Split('|');
        for (int i = 0; i < fileName.Length; i++)
        {
            JsonToDic(str[i], fileName[i]);
        }
    }

    /// <summary>
    /// When a local file exists, its count and packed string are copied. If the local count equals
    /// count, strs is used when it is non-empty and the local string otherwise; if they differ, the
    /// local string is used. With no local file, strs is parsed unless it is empty. int.Parse
    /// throws on a non-numeric count only when a file exists.
    /// </summary>
    public void ObtainData(string strs, string count)
    {
        file = GetLatestMasterSaveFile();
        if (file != null)
        {
            saveCount = file.saveCount;
            allPlayerSaveFilesString = file.allPlayerSaveFilesString;
            if (saveCount == int.Parse(count))
            {
                if (strs == string.Empty)
                {
                    StringToDic();
                }
                else
                {
                    ToDic(strs);
                }
            }
            else
            {
                StringToDic();
            }
        }
        else
        {
            if (strs == String.Empty)
            {
                LoadingData();
            }
            else
            {
                ToDic(strs);
            }
        }
    }

    public void ObtainData(Dictionary<string, object> iStr)
    {
        // The flag is set to "false" before the loop, and its own key matches no branch in
        // JsonToDic, so parsing it changes nothing.
        if (iStr["IsQuitNormally"] as string == "true")
        {
            iStr["IsQuitNormally"] = "false";
            foreach (string iKey in iStr.Keys)
            {
                JsonToDic(iStr[iKey] as string, iKey);
            }
        }
        else
        {
            file = GetLatestMasterSaveFile();
            if (file != null)
            {
                allPlayerSaveFilesString = file.allPlayerSaveFilesString;
                ToDic(Json.Deserialize(allPlayerSaveFilesString).ToString());
            }
            else
            {
                LoadingData();
            }
        }
    }
}
