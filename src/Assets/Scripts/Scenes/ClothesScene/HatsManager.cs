/*
 * Builds the clothes scene's hat grid and keeps the shown character's hat, the saved hat choice
 * and the hat stat bonuses in step. Start spawns one button per hat entry from the JSON data after
 * a fixed default button at index 0, so button index k maps to headIDs[k - 1]. It also locks the
 * buttons of hats absent from the save data. Clicks, unlocks and character switches all go through
 * ChanageHead, which shows the hat, persists it when allowed and moves the background cursor via
 * SwitchHats; when saving, it resets the bonuses and sets currentHatNum. That setter records the
 * choice in GlobalData only for the default or an owned hat, then moves the ownership cursor
 * through ownHatNum.
 */
using UnityEngine;
using System.Collections.Generic;

public class HatsManager : MonoBehaviour
{

    //特殊所需变量
    /*   帽子分两种：装饰帽子   */

    public static HatsManager instance;

    /// <summary>
    /// HatButtonClick indexes this by button index to build the sprite name sent to the info panel,
    /// so the number in that name can differ from the index; its 13 entries cover button indices 0
    /// to 12.
    /// </summary>
    private int[] HatNameNum = new[] { 0, 1, 2, 3, 6, 5, 3, 7, 8, 9, 19, 11, 12 }; //帽子名称中的数字对齐

    public tk2dUIItem HatPrefab;
    private tk2dUIItem[] HatArr;
    private int _currentHatNum;
    /// <summary>
    /// Button index of the hat last chosen. Negative values, such as the -1 GetIdsIndex returns for
    /// an unknown ID, are ignored. A valid value moves the background cursor. For the default
    /// button or an owned hat, it also becomes ownHatNum and is written to GlobalData.HatIDs for
    /// the shown character, and to GlobalData.HatID when that character is the selected one.
    /// </summary>
    private int currentHatNum
    {
        get { return _currentHatNum; }
        set
        {
            if (value >= 0)
            {
                SwitchHats(value);

                _currentHatNum = value;

                //存储当前选择帽子的index - 这个保存的index是按钮数组中帽子的编号
                if (_currentHatNum == 0
                    || (_currentHatNum > 0 && costumeHatSaveData.ContainsKey(headIDs[_currentHatNum - 1]) && costumeHatSaveData[headIDs[_currentHatNum - 1]] == (int)CostumeLockType.Own))
                {
                    ownHatNum = _currentHatNum;
                    if (_currentHatNum > 0)
                    {
                        GlobalData.HatIDs[CharacterShow.instance.CurShowEleNum] = (int)headIDs[_currentHatNum - 1];
                        if (CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)
                        {
                            GlobalData.HatID = (int)headIDs[_currentHatNum - 1];
                        }
                    }
                    else
                    {
                        // The default button stores the character's own base head ID rather than
                        // 0, looked up from its 1-based role number.
                        GlobalData.HatIDs[CharacterShow.instance.CurShowEleNum] = GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1);
                        if (CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)
                        {
                            GlobalData.HatID = GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1);
                        }
                    }
                }
            }
        }
    }

    public Transform HatBtnCursor;
    public Transform HatBtnBGCursor;

    private Dictionary<HeadAccessoryID, int> costumeHatSaveData; //已经解锁的数据
    private Dictionary<HeadAccessoryID, CostumeHeadData> costumeHeadData; //从Json中读取的数据

    //提前选中标记
    private int _ownHatNum; //当前拥有的头饰编号
    /// <summary>
    /// Button index of the equipped owned hat; every write moves HatBtnCursor onto that button
    /// through ShowOwnHat.
    /// </summary>
    private int ownHatNum
    {
        get { return _ownHatNum; }
        set
        {
            _ownHatNum = value;
            ShowOwnHat(_ownHatNum);
        }
    }

    //获得按钮显示
    public ParticleSystem UnlockParticlePre;
    ParticleSystem UnlockParticleObj;

    public HeadAccessoryID[] headIDs;//当前我们拥有的头饰的ID

    //透明度
    Vector4 lockColor = new Vector4(1, 1, 1, 0.5f);


    void Awake()
    {
        instance = this;
        // The pools are created in Awake so that Start and UnLockEffect can Spawn from them.
        HatPrefab.CreatePool();
        UnlockParticlePre.CreatePool();
    }

    /// <summary>
    /// Replays a click on the current button so the info panel and preview refresh; HatArr is built
    /// in Start, so this cannot run before Start.
    /// </summary>
    public void ShowInfo() //显示界面物体的时候执行-主动执行
    {
        HatButtonClick(HatArr[currentHatNum]);
    }

    void Start()
    {
        //数据统一加载
        costumeHatSaveData = LoadingSaveData.GetInstance().costumeHeadSaveData;
        //从json文件中读取数据
        costumeHeadData = Singleton<LoadingResources>.Instance.costumeHeadData;

        //初始化物体
        HatArr = new tk2dUIItem[costumeHeadData.Count + 1];//初始化

        //HatArr[0]为默认帽子
        HatArr[0] = transform.FindChild("Hat_0").GetComponent<tk2dUIItem>();

        //初始化ID数组
        headIDs = new HeadAccessoryID[costumeHeadData.Count];

        // Button index for the next spawned hat; it starts at 1 because index 0 is the default
        // hat.
        int ClothesCount = 1;//已经解锁出来的衣服数量，用来做一个判定的数组

        foreach (var item in costumeHeadData)
        {

            HatArr[ClothesCount] = HatPrefab.Spawn();

            HatArr[ClothesCount].transform.SetParent(transform);
            HatArr[ClothesCount].name = "Hat_" + ClothesCount;
            // Lays out buttons row by row: the column is ClothesCount % lineCellNum and the row is
            // ClothesCount / lineCellNum. With lineCellNum 4, button 5 lands in column 1 of row 1,
            // and the default button counts as cell 0.
            HatArr[ClothesCount].transform.localPosition = ClothesSceneManager.ClothesPreInitPos + ClothesCount % ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.x * Vector3.right +
                ClothesCount / ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.y * Vector3.up;


            // The icon sprite is named after the button index, and SwitchHats later reads this
            // name back to preview the hat on the character.
            HatArr[ClothesCount].transform.FindChild("Img").GetComponent<tk2dSprite>().SetSprite("Hat_" + ClothesCount);
            HatArr[ClothesCount].transform.FindChild("Name").GetComponent<TextMesh>().text = costumeHeadData[item.Key].name;

            //装备ID数组
            headIDs[ClothesCount - 1] = item.Key;

            //判断衣服是否拥有--拥有的随意，不拥有上锁
            if (!costumeHatSaveData.ContainsKey(item.Key))
            {
                //不拥有
                HatArr[ClothesCount].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = true;
                // Locked hats get the lock icon and the half-transparent lockColor; UnLockHat
                // reverses both.
                HatArr[ClothesCount].transform.FindChild("Img").GetComponent<tk2dSprite>().color = lockColor;
            }

            ClothesCount++;
        }

        for (int i = 0; i < HatArr.Length; i++)
        {
            // Every button, the default included, shares one handler that finds the pressed button
            // by reference.
            HatArr[i].OnDownUIItem += HatButtonClick;
        }


        // Unsubscribed in OnDestroy together with the button handlers.
        CharacterShow.CurShowNumEvent += ChangeCharacter; //更换角色事件

        //初始化帽子

        int hatid = GlobalData.HatIDs[CharacterShow.instance.CurShowEleNum];
        // A stored ID of 0 means no hat was saved for this character, so its base head is used.
        if (hatid == 0)
        {
            hatid = GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1);
        }
        // Saves without fit, so bonuses and currentHatNum are set while the character model and
        // SaveChange are left alone.
        ChanageHead(hatid, true, false);

    }
    void OnDestroy()
    {
        for (int i = 0; i < HatArr.Length; i++)
        {
            HatArr[i].OnDownUIItem -= HatButtonClick;
        }
        CharacterShow.CurShowNumEvent -= ChangeCharacter;
    }

    /// <summary>
    /// Re-applies the hat stored for the newly shown character without fitting; the index comes
    /// from CharacterShow, not from the event argument.
    /// </summary>
    void ChangeCharacter(int CurrentShowNum) //更换当前角色
    {
        int hat = GlobalData.HatIDs[CharacterShow.instance.CurShowEleNum];
        ChanageHead(hat, true, false);
    }

    //按钮点击相关
    void HatButtonClick(tk2dUIItem button)
    {

        //按钮点击声音
        UISoundMgr.instance.PlayerBtnSound();

        for (int i = 0; i < HatArr.Length; i++)
        {
            if (button == HatArr[i])
            {
                if (i == 0)
                {
                    // Only show indices 0 and 1 get their base head from the default button;
                    // others get ID 0, which ChanageHead treats like a base head for the cursor
                    // and bonuses.
                    if (CharacterShow.instance.CurShowEleNum < 2)
                    {
                        ChanageHead(GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1), true);
                    }
                    else
                    {
                        ChanageHead(0, true);
                    }
                    // The default button's panel reuses the price fields of headIDs[0], the first
                    // JSON hat, and passes false for the flag that locked hats pass as true.
                    ClothesSceneManager.instance.ShowClothesInfo(costumeHeadData[headIDs[0]].GetType, costumeHeadData[headIDs[0]].currencyType, costumeHeadData[headIDs[0]].currencyNumber,
                        "Hat_" + HatNameNum[i], "默认帽子", string.Empty, string.Empty, UnLockHat, i, false, 3);
                }
                else
                {
                    ChanageHead((int)headIDs[i - 1], true);

                    // Only owned hats pass false before the final 3; a hat missing from the save
                    // data, or saved with a state other than Own, passes true.
                    if (costumeHatSaveData.ContainsKey(headIDs[i - 1]) && costumeHatSaveData[headIDs[i - 1]] == (int)CostumeLockType.Own)
                    {
                        ClothesSceneManager.instance.ShowClothesInfo(costumeHeadData[headIDs[i - 1]].GetType, costumeHeadData[headIDs[i - 1]].currencyType, costumeHeadData[headIDs[i - 1]].currencyNumber,
                           "Hat_" + HatNameNum[i], costumeHeadData[headIDs[i - 1]].name, costumeHeadData[headIDs[i - 1]].introduce,
                           costumeHeadData[headIDs[i - 1]].attributeTypeStr, UnLockHat, i, false, 3);
                    }
                    else
                    {
                        ClothesSceneManager.instance.ShowClothesInfo(costumeHeadData[headIDs[i - 1]].GetType, costumeHeadData[headIDs[i - 1]].currencyType, costumeHeadData[headIDs[i - 1]].currencyNumber,
                           "Hat_" + HatNameNum[i], costumeHeadData[headIDs[i - 1]].name, costumeHeadData[headIDs[i - 1]].introduce,
                           costumeHeadData[headIDs[i - 1]].attributeTypeStr, UnLockHat, i, true, 3);
                    }
                }

                return;
            }
        }
    }

    /// <summary>
    /// Takes a button index of 1 or more; the hat is headIDs[index - 1]. Ownership is written to
    /// the dictionary before ChanageHead runs.
    /// </summary>
    public void UnLockHat(int index) //解锁一件服装
    {
        //将购买（解锁）的帽子记录到数据中
        if (costumeHatSaveData.ContainsKey(headIDs[index - 1]))
        {
            costumeHatSaveData[headIDs[index - 1]] = (int)CostumeLockType.Own;
        }
        else
        {
            costumeHatSaveData.Add(headIDs[index - 1], (int)CostumeLockType.Own);
        }
        // Records the deal through the save loader, then reports a purchase of one item at the
        // hat's JSON price.
        LoadingSaveData.GetInstance().CostumeDeal((int)CostumeType.Head, (int)headIDs[index - 1]);

        //统计相关
        MonoSingleton<TJSDK>.Instance.Collector.OnPurchase(headIDs[index - 1].ToString(), 1, costumeHeadData[headIDs[index - 1]].currencyNumber);

        //切换帽子
        ChanageHead((int)headIDs[index - 1], true, false);

        //btn操作相关
        HatArr[index].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = false;
        // Opaque white undoes lockColor.
        HatArr[index].transform.FindChild("Img").GetComponent<tk2dSprite>().color = Vector4.one;

        //粒子特效相关-解锁
        UnLockEffect(index);
    }

    void UnLockEffect(int index)//解锁帽子
    {
        // Spawns the particles as a child of the button, 0.1 units along -z, and destroys the
        // object after 2 seconds.
        UnlockParticleObj = UnlockParticlePre.Spawn();
        UnlockParticleObj.transform.SetParent(HatArr[index].transform);
        UnlockParticleObj.transform.localPosition = Vector3.back * 0.1f;

        Destroy(UnlockParticleObj.gameObject, 2);
    }

    //人物默认配件
    int GetRoleHeadsID(int roleID)
    {
        // Turns a 1-based role number into its base head by name: the BaseCharacterID name plus
        // "Base" is parsed as a HeadAccessoryID, and Enum.Parse throws when no such member exists.
        // Callers pass CurShowEleNum + 1.
        BaseCharacterID baseCharacterID = (BaseCharacterID)roleID;

        return (int)System.Enum.Parse(typeof(HeadAccessoryID), baseCharacterID.ToString() + "Base");
    }

    /// <summary>
    /// With fit, it updates the shown model, persists only the role's base head or an owned hat,
    /// and moves the background cursor. With save, it resets this class's bonuses, adds the JSON
    /// attribute bonuses of any other nonzero ID, and sets currentHatNum.
    /// </summary>
    void ChanageHead(int id, bool save, bool fit = true)
    {
        if (fit)
        {
            CharacterShow.instance.ChangeHats(id);

            if (id == GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1)
                || (costumeHatSaveData.ContainsKey((HeadAccessoryID)id) && costumeHatSaveData[(HeadAccessoryID)id] == (int)CostumeLockType.Own))//特定角色的默认头饰or解锁了的头饰
            {
                //切换角色
                CharacterShow.instance.SaveChange((int)CostumeType.Head, id);
            }

            //切换连接相关
            if (id != GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1) && id != 0)
            {
                // SwitchHats gets a hat ID here and converts it to a button index; the base head
                // and 0 both point at the default button.
                SwitchHats(id);
            }
            else
            {
                SwitchHats(0);
            }
        }

        if (save)
        {
            // Bonuses are keyed by this type, so clearing them first leaves only one hat's bonuses
            // active; attributeType and attribute are read as parallel lists.
            TemporaryData.GetInstance().DecBouns(typeof(HatsManager));
            if (id != GetRoleHeadsID(CharacterShow.instance.CurShowEleNum + 1) && id != 0)
            {
                for (int i = 0; i < costumeHeadData[(HeadAccessoryID)id].attributeType.Count; i++)
                {
                    TemporaryData.GetInstance().AddBouns(costumeHeadData[(HeadAccessoryID)id].attributeType[i], typeof(HatsManager), costumeHeadData[(HeadAccessoryID)id].attribute[i]);
                }
                currentHatNum = GetIdsIndex(id);
            }
            else
            {
                currentHatNum = 0;
            }
        }
    }

    /// <summary>
    /// Maps a hat ID to its button index, its position in headIDs plus 1, keeping the last match.
    /// It returns -1 when the ID is absent.
    /// </summary>
    int GetIdsIndex(int value)//查找装备对应数组的index
    {
        int index = -1;
        for (int i = 0; i < headIDs.Length; i++)
        {
            if ((int)headIDs[i] == value)
            {
                index = i + 1;
            }
        }
        return index;
    }
    /// <summary>
    /// Accepts a hat ID or a button index. A value found as a key in costumeHeadData is first
    /// converted to a button index, and any other value is used as an index as it stands. The
    /// method then moves the background cursor onto that button and previews its icon sprite.
    /// </summary>
    void SwitchHats(int NextHatNum)
    {
        if (costumeHeadData.ContainsKey((HeadAccessoryID)NextHatNum))
        {
            NextHatNum = GetIdsIndex(NextHatNum);
        }

        HatBtnBGCursor.SetParent(HatArr[NextHatNum].transform);
        HatBtnBGCursor.localPosition = new Vector3(0, 0, -0.01f);

        //为角色设置已经解锁的头饰
        ClothesSceneManager.instance.ShowClothSprite(HatArr[NextHatNum].transform.FindChild("Img").GetComponent<tk2dSprite>().CurrentSprite.name);
    }

    void ShowOwnHat(int index)
    {
        HatBtnCursor.SetParent(HatArr[index].transform);
        // Places the ownership cursor at the button's lower right, in front of the background
        // cursor (z -0.02 against -0.01).
        HatBtnCursor.localPosition = new Vector3(0.284f, -0.285f, -0.02f);
    }

}
