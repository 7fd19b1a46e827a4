/*
 * Fills the mount panel with the selected mount's name, level, stat values, next-level values and
 * skill, and handles the attribute and skill upgrade buttons. Awake caches every text and sprite
 * by child path, so the prefab must contain Attribute/Attribute_0..3 and Skill/SkillInfo children.
 * SetCurPet is the entry point: it reads the level and cap, sets the upgrade price, then calls
 * PetDataInput, which calls FreshSkillData. A successful attribute upgrade calls SetCurPet again
 * to redraw everything, while a skill upgrade refreshes only the skill block.
 */
using UnityEngine;
using DG.Tweening;

public class PetAttribute : MonoBehaviour
{
   TextMesh[] AttributeNameTexts;
   TextMesh[] AttributeNumTexts;
   TextMesh[] AttributeNextNumTexts;
   tk2dSprite[] AttributeArrows;
   tk2dSprite[] AttributeMaxs;
   TextMesh SkillNameText;
   TextMesh SkillIntroText;
   tk2dTextMesh SkillLevelText;
   public tk2dSprite[] SkillMaxSprites;

   public tk2dSprite PetMainSkillSprite;
   public TextMesh PetNameText;
   public TextMesh PetLevelText;

   /// <summary>
   /// SetCurPet writes this field directly, bypassing the PetLevel setter.
   /// </summary>
   private int petLevel; // 坐骑等级
   private string petName = "未知名";
   /// <summary>
   /// Indexed by PetType in PetDataInput, so PetType must be 0 to 7.
   /// </summary>
   public string[] petNameStr = new string[] { "蹦蹦熊", "风暴绿焰", "虫宝宝", "灵迅小子", "疯狂啊驼", "终结者K-12", "无畏号", "永恒暮色" };

   public string PetName
   {
      get
      {
         return this.petName;
      }
      set
      {
         if (value != this.petName)
         {
            this.petName = value;
         }
      }
   }

   public int PetLevel
   {
      get
      {
         return this.petLevel;
      }
      set
      {
         if (value == this.petLevel)
         {
            return;
         }

         this.petLevel = value;
      }
   }

   // 属性升级
   public tk2dUIItem AttriUpGradeBtn;
   tk2dSprite AttriUpGradePriceUnitSprite;
   tk2dTextMesh AttriUpGradePriceText;
   string AttriUpGradePriceUnit;
   /// <summary>
   /// Set by SetCurPet below the level cap and read by UpGradeBtnClick; at the cap they keep their
   /// last values while the button component is disabled.
   /// </summary>
   int AttriUpGradePriceValue;

   // 技能升级
   public tk2dUIItem SkillUpGradeBtn;
   tk2dSprite SkillUpGradePriceUnitSprite;
   tk2dTextMesh SkillUpGradePriceText;

   /// <summary>
   /// The particle pool is created before any upgrade click can spawn from it; every child lookup
   /// below throws if its path is missing.
   /// </summary>
   void Awake()
   {
      instance = this;
      ScreenAdaptation();
      //创建坐骑升级特效对象池
      ObjectPoolExtensions.CreatePool<ParticleSystem>(SkillUpGradeParticlePre);

      Transform tempTrans = transform.FindChild("Attribute");
      Transform tempTrans2 = transform.FindChild("Skill/SkillInfo");
      AttributeNameTexts = new TextMesh[4];
      AttributeNumTexts = new TextMesh[4];
      AttributeNextNumTexts = new TextMesh[4];
      AttributeArrows = new tk2dSprite[4];
      AttributeMaxs = new tk2dSprite[4];
      // Four rows are cached although PetDataInput fills at most three, so row 3 is always hidden.
      for (int i = 0; i < 4; i++)
      {
         AttributeNameTexts[i] = tempTrans.FindChild("Attribute_" + i + "/NameText").GetComponent<TextMesh>();
         AttributeNumTexts[i] = tempTrans.FindChild("Attribute_" + i + "/NumText").GetComponent<TextMesh>();
         AttributeNextNumTexts[i] = tempTrans.FindChild("Attribute_" + i + "/NextNumText").GetComponent<TextMesh>();
         AttributeArrows[i] = tempTrans.FindChild("Attribute_" + i + "/Arrow").GetComponent<tk2dSprite>();
         AttributeMaxs[i] = tempTrans.transform.FindChild("Attribute_" + i + "/MaxSprite").GetComponent<tk2dSprite>();
      }
      SkillNameText = tempTrans2.FindChild("SkillName").GetComponent<TextMesh>();
      SkillIntroText = tempTrans2.FindChild("Introduce").GetComponent<TextMesh>();
      SkillLevelText = PetMainSkillSprite.transform.FindChild("SkillLevelText").GetComponent<tk2dTextMesh>();

      AttriUpGradePriceUnitSprite = AttriUpGradeBtn.transform.FindChild("PriceUnit").GetComponent<tk2dSprite>();
      AttriUpGradePriceText = AttriUpGradeBtn.transform.FindChild("PriceUnit/Num").GetComponent<tk2dTextMesh>();

      SkillUpGradePriceUnitSprite = SkillUpGradeBtn.transform.FindChild("PriceUnit").GetComponent<tk2dSprite>();
      SkillUpGradePriceText = SkillUpGradeBtn.transform.FindChild("PriceUnit/Num").GetComponent<tk2dTextMesh>();
   }

   /// <summary>
   /// 面板适配
   /// </summary>
   void ScreenAdaptation()
   {
      // Worked example: an offset of -1 shrinks the panel by 0.1 per axis, moves it 0.13 right,
      // raises Attribute by 0.25 and lowers Skill by 0.35. An offset of 2 only shifts it 1.0
      // right, and 0 changes nothing.
      float scaleOffset = UISceneManager.screenOffsetScale;
      if (scaleOffset > 0)
      {
         transform.localPosition += Vector3.right * 0.5f * scaleOffset;
      }
      else if (scaleOffset < 0)
      {
         scaleOffset = -scaleOffset;
         transform.localScale -= Vector3.one * 0.1f * scaleOffset;
         transform.localPosition += Vector3.right * 0.13f * scaleOffset;
         transform.FindChild("Attribute").localPosition += Vector3.up * 0.25f * scaleOffset;
         transform.FindChild("Skill").localPosition += Vector3.down * 0.35f * scaleOffset;
      }
   }

   void OnEnable()
   {
      AttriUpGradeBtn.OnClick += UpGradeBtnClick;
      SkillUpGradeBtn.OnClick += SkillUpGradeBtnClick;
   }

   void OnDisable()
   {
      AttriUpGradeBtn.OnClick -= UpGradeBtnClick;
      SkillUpGradeBtn.OnClick -= SkillUpGradeBtnClick;
   }

   int curPetNum; // 当前宠物编号
   int maxLevel; // 当前宠物满级等级
   /// <summary>
   /// index selects the mount both in MountSystemManager and in the save data, and it is kept in
   /// curPetNum for the later click handlers.
   /// </summary>
   public void SetCurPet(int index, bool isGradeUp = false)  // 设置当前坐骑的属性预制件的显示属性
   {
      curPetNum = index;
      petLevel = MountSystemManager.instance.GetMountData(curPetNum).level;

      //获取本坐骑满级等级
      maxLevel = MountSystemManager.instance.GetMountMaxLevel(index);

      // At or above the cap the button shows MAX, its price is hidden and the tk2dUIItem is
      // disabled.
      if (petLevel >= maxLevel)     // 检测坐骑等级是否超过已有等级
      {
         // 隐藏升级按钮
         AttriUpGradeBtn.transform.FindChild("BtnSprite/Sprite").GetComponent<tk2dSprite>().SetSprite("MAX");
         AttriUpGradePriceUnitSprite.gameObject.SetActive(false);
         AttriUpGradeBtn.enabled = false;
      }
      else  // 如果小于满级
      {
         // Price of the next upgrade. The table key is PetType + 1 and the level entry is level -
         // 1, so a level 1 mount of type 0 reads entry 0 under key 1.
         MountBean tempMount = Singleton<LoadingResources>.Instance.mountSaveData[(MOUNTID)(PetManager.instance.GetPetOfIndex(index).PetType + 1)].mountLevel[LoadingSaveData.GetInstance().mountData[index].level - 1];

         AttriUpGradePriceUnit = tempMount.moneyKinds;

         AttriUpGradePriceValue = tempMount.price;
         // Any other currency string leaves the unit sprite as it was.
         if (AttriUpGradePriceUnit == "Coin")
         {
            AttriUpGradePriceUnitSprite.SetSprite("Coin");
         }
         else if (AttriUpGradePriceUnit == "Diamonds")
         {
            AttriUpGradePriceUnitSprite.SetSprite("Diamond");
         }
         AttriUpGradePriceText.text = AttriUpGradePriceValue.ToString();


         // 显示升级按钮
         AttriUpGradeBtn.transform.FindChild("BtnSprite/Sprite").GetComponent<tk2dSprite>().SetSprite("upGrade");
         AttriUpGradePriceUnitSprite.gameObject.SetActive(true);
         AttriUpGradeBtn.enabled = true;
      }

      PetDataInput(petLevel, isGradeUp);
   }

   /// <summary>
   /// 列出各种信息，投放到场景中的显示框中
   /// </summary>
   private void PetDataInput(int level, bool isGradeUp)
   {
      PetLevelText.text = "Lv." + level;
      FreshSkillData();
      //插入坐骑属性，并刷新坐骑预制件

      MountBean tempBean = MountSystemManager.instance.GetMountConfigureData(curPetNum);
      // Slots 0 to 2 hold the last-time, max-velocity and accelerate-time points; -1 in a slot
      // marks an attribute this mount lacks.
      float[] values = new float[3];
      float[] nextValues = null;

      values[0] = tempBean.lastTimePoint;
      values[1] = tempBean.maxVelocityPoint;
      values[2] = tempBean.accelerateTimePoint;

      bool isMaxLevel = false;
      MountBean nextLevelBean = null;
      // Next-level values are loaded only below the cap; at the cap nextValues stays null and is
      // never read.
      if (level < maxLevel)
      {
         nextValues = new float[3];
         nextLevelBean = MountSystemManager.instance.GetMountNextConfigureData(curPetNum);
         nextValues[0] = nextLevelBean.lastTimePoint;
         nextValues[1] = nextLevelBean.maxVelocityPoint;
         nextValues[2] = nextLevelBean.accelerateTimePoint;
      }
      else
      {
         isMaxLevel = true;
      }


      int attributeCount = 0; // 有属性的坐骑数量
      for (int i = 0; i < values.Length; i++)
      {
         if (values[i] != -1)
         {
            attributeCount++;
         }
      }

      // Present values are packed into the first columns. Worked example: values {10, -1, 5} give
      // attributeCount 2, rows 0 and 1 show 10 and 5, and rows 2 and 3 are hidden.
      float[,] tempStr = new float[2, attributeCount]; // 用来存放对比数值，ifMax为true一行数据可不用
      // 影藏所有
      for (int i = 0; i < 4; i++)
      {
         if (i < attributeCount)
         {
            AttributeNameTexts[i].transform.parent.gameObject.SetActive(true);
         }
         else
         {
            AttributeNameTexts[i].transform.parent.gameObject.SetActive(false);
         }
      }

      // 查询对应的坐骑数据
      int attributeCount2 = 0;
      for (int i = 0; i < values.Length; i++)
      {
         if (values[i] != -1)
         {
            tempStr[0, attributeCount2] = values[i];
            if (!isMaxLevel)
            {
               tempStr[1, attributeCount2] = nextValues[i];
            }
            attributeCount2++;
         }
      }
      // At the cap each row shows the MAX sprite instead of the arrow, with an empty next value.
      for (int i = 0; i < attributeCount; i++)
      {
         AttributeNumTexts[i].text = tempStr[0, i].ToString();
         AttributeMaxs[i].renderer.enabled = isMaxLevel;
         AttributeArrows[i].renderer.enabled = !isMaxLevel;
         if (!isMaxLevel)
         {
            AttributeNextNumTexts[i].text = tempStr[1, i].ToString();
         }
         else
         {
            AttributeNextNumTexts[i].text = string.Empty;
         }
      }

      // 设置坐骑技能图片
      PetMainSkillSprite.SetSprite("PetMainSkill_" + PetManager.instance.GetCurPet().PetType);

      // 设置坐骑名字
      PetNameText.text = petNameStr[PetManager.instance.GetCurPet().PetType];
   }

   /// <summary>
   /// Redraws the skill block for curPetNum, so SetCurPet must have set it first.
   /// </summary>
   private void FreshSkillData()
   {
      SkillStr curSkillData = Skill_LevelUp.GetInstance().GetWord(curPetNum, 22);  // 第22个技能是坐骑属性技能，先定死第22个技能
      SkillNameText.text = curSkillData.name;
      SkillIntroText.text = Util_zh.NewlineOfText(SkillIntroText, curSkillData.intro, 310);

      SkillLevelText.text = Skill_LevelUp.GetInstance().GetSkillLevel(curPetNum).ToString();

      int maxLev = Skill_LevelUp.GetInstance().GetWord_CurrentData(curPetNum).Length;
      bool isMaxLev = Skill_LevelUp.GetInstance().IsMaxLevel(curPetNum);
      // At max skill level the upgrade button and level number are hidden and both max sprites are
      // shown; otherwise the price comes from the first currency slot.
      SkillUpGradeBtn.gameObject.SetActive(!isMaxLev);
      SkillLevelText.gameObject.SetActive(!isMaxLev);
      SkillMaxSprites[0].gameObject.SetActive(isMaxLev);
      SkillMaxSprites[1].gameObject.SetActive(isMaxLev);
      if (!isMaxLev)
      {
         // Any other currency type leaves the unit sprite unchanged.
         if (Skill_LevelUp.GetInstance().GetCurrency(curPetNum).currency_1 == CurrencyType.Gold)
         {
            SkillUpGradePriceUnitSprite.SetSprite("Coin");
         }
         else if (Skill_LevelUp.GetInstance().GetCurrency(curPetNum).currency_1 == CurrencyType.Diamonds)
         {
            SkillUpGradePriceUnitSprite.SetSprite("Diamond");
         }
         SkillUpGradePriceText.text = Skill_LevelUp.GetInstance().GetCurrency(curPetNum).num_1.ToString();
      }
   }

   /// <summary>
   /// Three outcomes: a hint when the skill is locked behind mount level; nothing at max skill
   /// level or when OnLevelUp returns false; otherwise the effect plays and only the skill block is
   /// redrawn.
   /// </summary>
   private void SkillUpGradeBtnClick()
   {
      if (!Skill_LevelUp.GetInstance().IsLevelUpEnable(curPetNum))
      {
         UIHintManager.instance.CreateHint("升级坐骑等级，才能升级该技能！");
      }
      else
      {
         if (Skill_LevelUp.GetInstance().IsMaxLevel(curPetNum) == false)
         {
            if (Skill_LevelUp.GetInstance().OnLevelUp(curPetNum))
            {
               // 播放坐骑升级特效
               PetAnimationControl.instance.PetGradeUpEffect();
               this.FreshSkillData();
            }
         }
      }
   }

   /// <summary>
   /// Clicking the mount and picking it from the head button end in the same PetManager call.
   /// </summary>
   public void PetAniClick()  //点击坐骑动画
   {
      PitchOnBtnClick();
   }

   public void PitchOnBtnClick()  // 从头像点击跳到坐骑
   {
      PetManager.instance.PitchOnCurPet();
   }

   /// <summary>
   /// Order matters: the level is raised before SetCurPet, so the redraw reads the new level, cap
   /// check and next price. Both daily-task counters rise by one for each successful upgrade.
   /// </summary>
   public void UpGradeBtnClick()  // 坐骑升级
   {
      if (this.JugePriceEnough(AttriUpGradePriceUnit, AttriUpGradePriceValue))
      {
         MountSystemManager.instance.MountLevelUp(curPetNum);

         LoadingSaveData.GetInstance().dailyTaskSaveData.mountUpgrade++;
         LoadingSaveData.GetInstance().dailyTaskSaveData.roleOrMountUpgrade++;

         // 播放坐骑升级气泡特效  
         PetAnimationControl.instance.PetGradeUpEffect();

         // 刷新坐骑属性
         SetCurPet(curPetNum, true);

         //统计坐骑升级
         MonoSingleton<TJSDK>.Instance.Collector.OnPurchase("坐骑编号" + curPetNum + "id" + PetManager.instance.GetCurPet().PetType + "升级"
                   , 1, AttriUpGradePriceValue);
      }
   }

   /// <summary>
   /// Returns true only when the Coin or Diamonds balance covers NeedPrice; any other type string
   /// returns false.
   /// </summary>
   private bool JugePriceEnough(string PriceType, int NeedPrice)
   {
      bool isEnough = false;
      if (PriceType == "Coin")
      {
         if (AccountInformation.GetInstance().Gold >= NeedPrice)
         {
            AccountInformation.GetInstance().Gold = -NeedPrice;
            isEnough = true;
         }
         else
         {
            AccountInformation.GetInstance().Gold = -NeedPrice;
            isEnough = false;
         }
      }
      else if (PriceType == "Diamonds")
      {
         if (AccountInformation.GetInstance().Diamonds >= NeedPrice)
         {
            AccountInformation.GetInstance().Diamonds = -NeedPrice;
            isEnough = true;
         }
         else
         {
            AccountInformation.GetInstance().Diamonds = -NeedPrice;
            isEnough = false;
         }
      }

      return isEnough;
   }
   
   /// <summary>
   /// Its pool is created in Awake.
   /// </summary>
   public ParticleSystem SkillUpGradeParticlePre;//技能升级特效预制件
   ParticleSystem SkillUpGradeParticleObj;//技能升级特效对象缓存

   public static PetAttribute instance;
}
