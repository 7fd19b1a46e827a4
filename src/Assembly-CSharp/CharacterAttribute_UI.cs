/*
 * Drives the character-detail panel: it shows the stats, price and six skills of the character at
 * index CurShowEleNum and handles buying the character, raising its level and raising its skills.
 * CharacterShow raises events with a character index, and FreshAttributeData answers them by
 * copying that character's RoleAttributes and RoleDatas from CharacterShow.instance; every later
 * handler reads those copies. The 0-based display index becomes a BaseCharacterID by adding one,
 * and server updates send baseCharacterID minus one. Each purchase first passes through JugeMoney.
 * Each successful change is sent with reqUpdateCharacterInfo and then redrawn.
 */
using Skill;
using System.Collections;
using UnityEngine;

public class CharacterAttribute_UI : MonoBehaviour
{
	public tk2dSprite nameSprite;

	/// <summary>
	/// One row per stat that is not -1: column 0 holds the current value, column 1 the next-level
	/// value (left 0 at max level), and column 2 the stat's original 0–8 slot, which
	/// GetAttributeName turns into a label.
	/// </summary>
	private float[,] AttributeDatas;

	private const int attributeLength = 4;

	private Transform[] AttributeBars;

	private TextMesh[] AttributeNameTexts;

	private TextMesh[] AttributeNumTexts;

	private TextMesh[] AttributeNextNumTexts;

	private tk2dSprite[] AttributeArrows;

	private tk2dSprite[] AttributeMaxs;

	private Transform[] SkillBars;

	private tk2dUIItem[] SkillBtns;

	private tk2dSprite[] SkillSprites;

	private tk2dTextMesh[] SkillLevelTexts;

	private TextMesh[] SkillNameTexts;

	private TextMesh[] SkillInfoTexts;

	private tk2dUIItem[] SkillUpGradeBtns;

	private tk2dSprite[] SkillUpGradePriceSprites;

	private tk2dTextMesh[] SkillUpGradePriceTexts;

	private string[] SkillUpGradePriceType;

	private float[] SkillUpGradePriceValue;

	/// <summary>
	/// 0-based index of the character on display; add one to get its BaseCharacterID.
	/// </summary>
	private int CurShowEleNum;

	public tk2dUIItem BuyCharacterBtn;

	public tk2dUIItem AttributeUpgradeBtn;

	/// <summary>
	/// Set by JugeUpgradeBtnState and read by UpgradeBtnClick, so the upgrade button always charges
	/// the price it last showed.
	/// </summary>
	private string CurBtnPriceType;

	private int CurBtnPriceValue;

	private Color lockSpriteColor = new Color(0.4f, 0.4f, 0.4f);

	private RoleAttribute RoleAttributes;

	private System.Collections.Generic.List<RoleDataManager> RoleDatas;

	private System.Collections.Generic.Dictionary<SkillName, SkillData> skillData;

	private System.Collections.Generic.Dictionary<SkillName, SkillStr> skillIntroduceData;

	public TextMesh CharacterLevelText;

	private const int skillLength = 6;

	public ParticleSystem SkillUpGradeParticlePre;

	private ParticleSystem SkillUpGradeParticleObj;

	private Transform[] SkillMaxLevelText;

	private Transform[] SkillMaxLevelSprite;

	private Transform skillInfoPanel;

	private TextMesh skillInfoText;

	public Transform UnlockSkillPanel;

	public tk2dUIItem CloseUnlockSkillBtn;

	/// <summary>
	/// Set in Awake; the last instance to wake wins.
	/// </summary>
	public static CharacterAttribute_UI instance;

	/// <summary>
	/// All the child paths below must exist in the prefab, because each FindChild result is used at
	/// once without a null check.
	/// </summary>
	private void Awake()
	{
		instance = this;
		ScreenAdaptation();
		AttributeBars = new Transform[4];
		AttributeNumTexts = new TextMesh[4];
		AttributeNextNumTexts = new TextMesh[4];
		AttributeNameTexts = new TextMesh[4];
		AttributeArrows = new tk2dSprite[4];
		AttributeMaxs = new tk2dSprite[4];
		for (int i = 0; i < 4; i++)
		{
			AttributeBars[i] = base.transform.FindChild("Attribute/Bars/Attribute_" + i);
			AttributeNumTexts[i] = AttributeBars[i].FindChild("NumText").GetComponent<TextMesh>();
			AttributeNextNumTexts[i] = AttributeBars[i].FindChild("NextNumText").GetComponent<TextMesh>();
			AttributeNameTexts[i] = AttributeBars[i].FindChild("AttributeName").GetComponent<TextMesh>();
			AttributeArrows[i] = AttributeBars[i].FindChild("Arrow").GetComponent<tk2dSprite>();
			AttributeMaxs[i] = AttributeBars[i].FindChild("MaxSprite").GetComponent<tk2dSprite>();
		}
		SkillBars = new Transform[6];
		SkillBtns = new tk2dUIItem[6];
		SkillSprites = new tk2dSprite[6];
		SkillLevelTexts = new tk2dTextMesh[6];
		SkillNameTexts = new TextMesh[6];
		SkillInfoTexts = new TextMesh[6];
		SkillUpGradeBtns = new tk2dUIItem[6];
		SkillUpGradePriceSprites = new tk2dSprite[6];
		SkillUpGradePriceTexts = new tk2dTextMesh[6];
		SkillMaxLevelText = new Transform[6];
		SkillMaxLevelSprite = new Transform[6];
		skillData = Singleton<LoadingResources>.Instance.skillData;
		skillIntroduceData = Singleton<LoadingResources>.Instance.skillIntroduceData;
		for (int j = 0; j < 6; j++)
		{
			SkillBars[j] = base.transform.FindChild("SixSkills/Scroll/Content/Skill_" + j);
			SkillBtns[j] = SkillBars[j].GetComponent<tk2dUIItem>();
			SkillSprites[j] = SkillBars[j].FindChild("SkillSprite").GetComponent<tk2dSprite>();
			SkillLevelTexts[j] = SkillBars[j].FindChild("SkillLevelText").GetComponent<tk2dTextMesh>();
			SkillNameTexts[j] = SkillBars[j].FindChild("SkillName").GetComponent<TextMesh>();
			SkillInfoTexts[j] = SkillBars[j].FindChild("Introduce").GetComponent<TextMesh>();
			SkillUpGradeBtns[j] = SkillBars[j].FindChild("UpgradeBtn").GetComponent<tk2dUIItem>();
			SkillUpGradePriceSprites[j] = SkillUpGradeBtns[j].transform.FindChild("PriceUnit").GetComponent<tk2dSprite>();
			SkillUpGradePriceTexts[j] = SkillUpGradePriceSprites[j].transform.FindChild("Num").GetComponent<tk2dTextMesh>();
			SkillMaxLevelText[j] = SkillBars[j].FindChild("SkillMaxText");
			SkillMaxLevelSprite[j] = SkillBars[j].FindChild("SkillMaxSprite");
		}
		skillInfoPanel = base.transform.FindChild("SixSkills/Scroll/Content/SkillInfo");
		skillInfoText = skillInfoPanel.FindChild("Info").GetComponent<TextMesh>();
		SkillUpGradeParticlePre.CreatePool();
	}

	private void ScreenAdaptation()
	{
		// A positive offset shifts the panel right; a negative one shrinks it and pulls it left.
		// For example, -0.2 cuts scale by 0.03 and moves left by 0.074, and it also shifts the
		// attribute block up and the skill block down. Zero leaves everything as it is.
		float num = UISceneManager.screenOffsetScale;
		if (num > 0f)
		{
			base.transform.localPosition += Vector3.right * 0.5f * num;
		}
		else
		{
			if (!(num < 0f))
			{
				return;
			}
			num = 0f - num;
			base.transform.localScale -= Vector3.one * 0.15f * num;
			base.transform.localPosition += Vector3.left * 0.37f * num;
			base.transform.FindChild("Attribute").localPosition += Vector3.up * 0.15f * num;
			base.transform.FindChild("SixSkills").localPosition += Vector3.down * 0.35f * num;
		}
	}

	/// <summary>
	/// Every subscription here has a matching removal in OnDisable, so a disabled panel does not
	/// react to character changes or button presses.
	/// </summary>
	private void OnEnable()
	{
		CharacterShow.CurShowNumEvent += FreshAttributeData;
		CharacterShow.SelectCharacterNumEvent += FreshAttributeData;
		for (int i = 0; i < SkillBtns.Length; i++)
		{
			SkillBtns[i].OnDownUIItem += SkillBtnDown;
			SkillBtns[i].OnUp += SkillBtnUp;
			SkillUpGradeBtns[i].OnDownUIItem += SkillUpGradeBtnClick;
		}
		BuyCharacterBtn.OnDown += BuyCharacterBtnClick;
		AttributeUpgradeBtn.OnDown += UpgradeBtnClick;
		CloseUnlockSkillBtn.OnClick += CloseUnlockSkillPanel;
	}

	private void OnDisable()
	{
		CharacterShow.CurShowNumEvent -= FreshAttributeData;
		CharacterShow.SelectCharacterNumEvent -= FreshAttributeData;
		for (int i = 0; i < SkillBtns.Length; i++)
		{
			SkillBtns[i].OnDownUIItem -= SkillBtnDown;
			SkillBtns[i].OnUp -= SkillBtnUp;
			SkillUpGradeBtns[i].OnDownUIItem -= SkillUpGradeBtnClick;
		}
		BuyCharacterBtn.OnDown -= BuyCharacterBtnClick;
		AttributeUpgradeBtn.OnDown -= UpgradeBtnClick;
		CloseUnlockSkillBtn.OnClick -= CloseUnlockSkillPanel;
	}

	private void Start()
	{
		InitData();
		// This subscription lives from Start to OnDestroy, not enable to disable, so changes to
		// the account level reach the panel even while it is hidden.
		AccountInformation.GetInstance().ValueUpdateEvent += OnValueUpdateEventArgs;
	}

	private void OnDestroy()
	{
		AccountInformation.GetInstance().ValueUpdateEvent -= OnValueUpdateEventArgs;
	}

	private void OnValueUpdateEventArgs(object obj, ValueUpdateEventArgs valueUpdateEventArgs)
	{
		// The buy price comes from a per-account-level table, so a new account level can change
		// the price that IsCharacterBuy shows.
		if (valueUpdateEventArgs.key == "AccountLevel")
		{
			IsCharacterBuy();
		}
	}

	private void InitData()
	{
		// Nothing is drawn if CharacterShow has not yet created its instance.
		if ((bool)CharacterShow.instance)
		{
			CurShowEleNum = CharacterShow.instance.CurShowEleNum;
			FreshAttributeData(CurShowEleNum);
		}
	}

	public void PitchOnBtnClick()
	{
		// Only an unlocked character can be picked as the active one.
		if (RoleAttributes.isUnlock)
		{
			CharacterShow.instance.SelectCharacterNum = CurShowEleNum;
		}
	}

	private void UpgradeBtnClick()
	{
		// RoleAttributes.level is 1-based, and it reaches its cap when it equals RoleDatas.Count;
		// below that there is a next level to buy.
		if (JugeMoney(CurBtnPriceType, CurBtnPriceValue) && RoleAttributes.isUnlock && RoleAttributes.level < RoleDatas.Count)
		{
			RoleAttributes.level++;
			LoadingSaveData.GetInstance().dailyTaskSaveData.roleUpgrade++;
			LoadingSaveData.GetInstance().dailyTaskSaveData.roleOrMountUpgrade++;
			MonoSingleton<KBEMgr>.Instance.reqUpdateCharacterInfo((int)(RoleAttributes.baseCharacterID - 1), RoleAttributes.ConvertToSavedDictionary(), RoleAttributes);
			// Levels 10 and 20 unlock skills 4 and 5. These are the same thresholds freshSkillData
			// uses to draw those skills as locked.
			if (RoleAttributes.level == 10)
			{
				OpenUnlockSkillPanel(4);
				PlayUnLockEffect(5);
				Skill_LevelUp.GetInstance().OnLevelUp((BaseCharacterID)(CurShowEleNum + 1), 4);
			}
			else if (RoleAttributes.level == 20)
			{
				OpenUnlockSkillPanel(5);
				PlayUnLockEffect(6);
				Skill_LevelUp.GetInstance().OnLevelUp((BaseCharacterID)(CurShowEleNum + 1), 5);
			}
			// GlobalData is kept in step only when the upgraded character is also the one picked
			// for play.
			if (CurShowEleNum == CharacterShow.instance.SelectCharacterNum)
			{
				GlobalData.CharacterLevel = RoleAttributes.level;
			}
			CharacterLevelText.text = "Lv." + RoleAttributes.level;
			FreshAttributeData(CurShowEleNum, false);
			if (RoleAttributes.level < RoleDatas.Count)
			{
				IsCharacterBuy();
			}
			CharacterShow.instance.CharacterGradeUpEffect(CurShowEleNum);
			// Sends the upgrade to the analytics collector as a purchase, using the price that was
			// just charged.
			MonoSingleton<TJSDK>.Instance.Collector.OnPurchase("角色" + RoleAttributes.baseCharacterID + "升级", 1, CurBtnPriceValue);
		}
	}

	private void PlayUnLockEffect(int skillNum)
	{
	}

	/// <summary>
	/// Returns true only when the balance in the named currency is at least priceValue. Any price
	/// type other than "Coin" or "Diamonds" returns false.
	/// </summary>
	private bool JugeMoney(string priceType, int priceValue)
	{
		bool flag = false;
		if (priceType == "Coin")
		{
			if (AccountInformation.GetInstance().Gold >= priceValue)
			{
				AccountInformation.GetInstance().Gold = -priceValue;
				flag = true;
			}
			else
			{
				AccountInformation.GetInstance().Gold = -priceValue;
			}
		}
		else if (priceType == "Diamonds")
		{
			if (AccountInformation.GetInstance().Diamonds >= priceValue)
			{
				AccountInformation.GetInstance().Diamonds = -priceValue;
				flag = true;
			}
			else
			{
				AccountInformation.GetInstance().Diamonds = -priceValue;
			}
		}
		if (flag)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shows the buy button for a locked character and the upgrade button for an unlocked one. For
	/// a locked character it also fills in the price, using the account-level table at the current
	/// account level and the character index. Returns the unlock flag.
	/// </summary>
	public bool IsCharacterBuy()
	{
		BuyCharacterBtn.gameObject.SetActive(!RoleAttributes.isUnlock);
		AttributeUpgradeBtn.gameObject.SetActive(RoleAttributes.isUnlock);
		if (!RoleAttributes.isUnlock)
		{
			BuyCharacterBtn.transform.FindChild("PriceUnit").GetComponent<tk2dSprite>().SetSprite(Singleton<LoadingResources>.Instance.accountLevelData[AccountInformation.GetInstance().Level].currencyTypes[CurShowEleNum].ToString());
			BuyCharacterBtn.transform.FindChild("PriceUnit/Num").GetComponent<tk2dTextMesh>().text = Singleton<LoadingResources>.Instance.accountLevelData[AccountInformation.GetInstance().Level].currencyNumber[CurShowEleNum].ToString();
		}
		return RoleAttributes.isUnlock;
	}

	private void BuyCharacterBtnClick()
	{
		// On success the character is unlocked, the growth-task counter rises, and the change is
		// sent to the server. The buttons are then redrawn, the buy panel is hidden, and the pick
		// marker is shown before CharacterShow opens its unlock panel.
		if (JudgeBuyCharacter())
		{
			RoleAttributes.isUnlock = true;
			LoadingSaveData.GetInstance().growthTaskSaveData.unlockRoleNumber++;
			MonoSingleton<KBEMgr>.Instance.reqUpdateCharacterInfo((int)(RoleAttributes.baseCharacterID - 1), RoleAttributes.ConvertToSavedDictionary(), RoleAttributes);
			IsCharacterBuy();
			CharacterShow.instance.BuyPanel.gameObject.SetActive(false);
			ScrollViewSlide_zh.instance.clickPitchOnTrans.renderer.enabled = true;
			CharacterShow.instance.OpenUnlockPanel();
		}
	}

	/// <summary>
	/// Builds the price from the same table entry that IsCharacterBuy displays, so the amount
	/// charged matches the amount shown.
	/// </summary>
	public bool JudgeBuyCharacter()
	{
		string priceType = Singleton<LoadingResources>.Instance.accountLevelData[AccountInformation.GetInstance().Level].currencyTypes[CurShowEleNum].ToString();
		int priceValue = Singleton<LoadingResources>.Instance.accountLevelData[AccountInformation.GetInstance().Level].currencyNumber[CurShowEleNum];
		return JugeMoney(priceType, priceValue);
	}

	private void JugeUpgradeBtnState(bool isMaxLevel, int CurrentCharacterNum)
	{
		// Row level-1 of the role table holds the cost of leaving the current level. At level 3,
		// for example, roleData[2] gives the price for reaching level 4.
		CurBtnPriceType = Singleton<LoadingResources>.Instance.roleSaveData[(BaseCharacterID)(CurrentCharacterNum + 1)].roleData[RoleAttributes.level - 1].currencyName.ToString();
		CurBtnPriceValue = Singleton<LoadingResources>.Instance.roleSaveData[(BaseCharacterID)(CurrentCharacterNum + 1)].roleData[RoleAttributes.level - 1].currencyNumber;
		if (CurBtnPriceType == "Coin")
		{
			AttributeUpgradeBtn.transform.FindChild("PriceUnit").GetComponent<tk2dSprite>().SetSprite("Coin");
		}
		else if (CurBtnPriceType == "Diamonds")
		{
			// The "Diamonds" currency uses the sprite named "Diamond".
			AttributeUpgradeBtn.transform.FindChild("PriceUnit").GetComponent<tk2dSprite>().SetSprite("Diamond");
		}
		AttributeUpgradeBtn.transform.FindChild("PriceUnit/Num").GetComponent<tk2dTextMesh>().text = CurBtnPriceValue.ToString();
		if (!isMaxLevel)
		{
			AttributeUpgradeBtn.enabled = true;
			AttributeUpgradeBtn.transform.FindChild("BtnSprite/Sprite").GetComponent<tk2dSprite>().SetSprite("upGrade");
			AttributeUpgradeBtn.transform.FindChild("PriceUnit").gameObject.SetActive(true);
		}
		else
		{
			// At max level the button is turned off and its price hidden, but the price fields are
			// still filled from the current row.
			AttributeUpgradeBtn.enabled = false;
			AttributeUpgradeBtn.transform.FindChild("BtnSprite/Sprite").GetComponent<tk2dSprite>().SetSprite("MAX");
			AttributeUpgradeBtn.transform.FindChild("PriceUnit").gameObject.SetActive(false);
		}
	}

	// 供 CharacterShowEvent(int) 订阅
	public void FreshAttributeData(int Index)
	{
		FreshAttributeData(Index, true);
	}

	public void FreshAttributeData(int Index, bool isGradeUp = true)
	{
		// RoleAttributes and RoleDatas are read from CharacterShow.instance, not looked up by
		// Index, so CharacterShow must already point at the same character.
		CurShowEleNum = Index;
		RoleAttributes = CharacterShow.instance.RoleAttributes;
		RoleDatas = CharacterShow.instance.RoleDatas;
		CharacterLevelText.text = "Lv." + RoleAttributes.level;
		FreshSkillData(CurShowEleNum);
		if (IsCharacterBuy())
		{
			CharacterShow.instance.BuyPanel.gameObject.SetActive(false);
			CharacterLevelText.renderer.enabled = true;
		}
		else
		{
			CharacterShow.instance.BuyPanel.gameObject.SetActive(true);
			CharacterLevelText.renderer.enabled = false;
		}
		// The nine slots follow the label order in GetAttributeName; a value of -1 marks a stat
		// this character does not have.
		float[] array = new float[9];
		float[] array2 = null;
		array[0] = RoleDatas[RoleAttributes.level - 1].velocityFront;
		array[1] = RoleDatas[RoleAttributes.level - 1].maxVelocityFront;
		array[2] = RoleDatas[RoleAttributes.level - 1].expPlus;
		array[3] = RoleDatas[RoleAttributes.level - 1].goldBouns;
		array[4] = RoleDatas[RoleAttributes.level - 1].pieceChance;
		array[5] = RoleDatas[RoleAttributes.level - 1].decAvoidVelocityPlus;
		array[6] = RoleDatas[RoleAttributes.level - 1].invincibleTime;
		array[7] = RoleDatas[RoleAttributes.level - 1].mountStarNeed;
		array[8] = RoleDatas[RoleAttributes.level - 1].reviveTime;
		bool flag = false;
		// The next-level row exists only below the cap. At the cap, flag marks max level and
		// array2 stays null.
		if (RoleAttributes.level < RoleDatas.Count)
		{
			array2 = new float[9];
			array2[0] = RoleDatas[RoleAttributes.level].velocityFront;
			array2[1] = RoleDatas[RoleAttributes.level].maxVelocityFront;
			array2[2] = RoleDatas[RoleAttributes.level].expPlus;
			array2[3] = RoleDatas[RoleAttributes.level].goldBouns;
			array2[4] = RoleDatas[RoleAttributes.level].pieceChance;
			array2[5] = RoleDatas[RoleAttributes.level].decAvoidVelocityPlus;
			array2[6] = RoleDatas[RoleAttributes.level].invincibleTime;
			array2[7] = RoleDatas[RoleAttributes.level].mountStarNeed;
			array2[8] = RoleDatas[RoleAttributes.level].reviveTime;
		}
		else
		{
			flag = true;
		}
		JugeUpgradeBtnState(flag, Index);
		// Counts the stats in use. There are only four bar slots, so the data should leave at most
		// four stats that are not -1.
		int num = 0;
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != -1f)
			{
				num++;
			}
		}
		// Packs the used stats into consecutive rows. If only slots 0, 2 and 3 are used, for
		// example, rows 0–2 record those slot numbers and bar 3 is hidden.
		AttributeDatas = new float[num, 3];
		int num2 = 0;
		for (int j = 0; j < array.Length; j++)
		{
			if (array[j] != -1f)
			{
				AttributeDatas[num2, 0] = array[j];
				if (!flag)
				{
					AttributeDatas[num2, 1] = array2[j];
				}
				AttributeDatas[num2, 2] = j;
				num2++;
			}
		}
		for (int k = 0; k < 4; k++)
		{
			if (k < num)
			{
				AttributeNameTexts[k].transform.parent.gameObject.SetActive(true);
			}
			else
			{
				AttributeNameTexts[k].transform.parent.gameObject.SetActive(false);
			}
		}
		for (int l = 0; l < num; l++)
		{
			AttributeNameTexts[l].text = GetAttributeName(l, (int)AttributeDatas[l, 2]);
			AttributeNumTexts[l].text = AttributeDatas[l, 0].ToString();
			// At max level each bar shows the MAX sprite and an empty next value; below it, the
			// bar shows an arrow and the next-level value.
			AttributeMaxs[l].renderer.enabled = flag;
			AttributeArrows[l].renderer.enabled = !flag;
			if (!flag)
			{
				AttributeNextNumTexts[l].text = AttributeDatas[l, 1].ToString();
			}
			else
			{
				AttributeNextNumTexts[l].text = string.Empty;
			}
		}
	}

	/// <summary>
	/// A negative skillIndex redraws all six skills; otherwise only the one given.
	/// </summary>
	private void FreshSkillData(int charaterIndex, int skillIndex = -1)
	{
		if (skillIndex >= 0)
		{
			freshSkillData(charaterIndex, skillIndex);
			return;
		}
		for (int i = 0; i < 6; i++)
		{
			freshSkillData(charaterIndex, i);
		}
	}

	private void freshSkillData(int charaterIndex, int skillIndex)
	{
		// flag means the skill is at max level, flag2 means the character level still locks it,
		// and flag3 means the character is not yet bought.
		bool flag = Skill_LevelUp.GetInstance().IsMaxLevel((BaseCharacterID)(charaterIndex + 1), skillIndex);
		string[] word_CurrentData = Skill_LevelUp.GetInstance().GetWord_CurrentData((BaseCharacterID)(charaterIndex + 1), skillIndex);
		bool flag2 = false;
		// IsCharacterBuy also toggles the buy and upgrade buttons, so each skill redraw runs those
		// side effects again.
		bool flag3 = !IsCharacterBuy();
		if (skillIndex == 4 && RoleAttributes.level < 10)
		{
			flag2 = true;
		}
		else if (skillIndex == 5 && RoleAttributes.level < 20)
		{
			flag2 = true;
		}
		SkillStr word = Skill_LevelUp.GetInstance().GetWord((BaseCharacterID)(charaterIndex + 1), skillIndex, 22);
		SkillInfoTexts[skillIndex].text = Util_zh.NewlineOfText(SkillInfoTexts[skillIndex], word.intro, 300);
		SkillLevelTexts[skillIndex].text = Skill_LevelUp.GetInstance().GetSkillLevel((BaseCharacterID)(charaterIndex + 1), skillIndex).ToString();
		int skillLevel = Skill_LevelUp.GetInstance().GetSkillLevel((BaseCharacterID)(CurShowEleNum + 1), skillIndex);
		// Sprite names join the character and skill index, with "_0" added for the locked art;
		// character 2's locked skill 4 becomes "UISkillButtonSprite_2_4_0".
		string text = "UISkillButtonSprite_" + CurShowEleNum + "_" + skillIndex;
		if (flag2)
		{
			text += "_0";
			SkillNameTexts[skillIndex].text = string.Format("{0}", word.name);
		}
		else
		{
			SkillNameTexts[skillIndex].text = string.Format("{0}(Lv.{1})", word.name, skillLevel);
		}
		SkillSprites[skillIndex].SetSprite(text);
		SkillLevelTexts[skillIndex].text = skillLevel.ToString();
		// The level text and the upgrade button appear only for a bought, unlocked skill below
		// max. The MAX markers appear only for a bought, unlocked skill at max.
		SkillLevelTexts[skillIndex].gameObject.SetActive(!flag3 && !flag2 && !flag);
		SkillMaxLevelText[skillIndex].gameObject.SetActive(!flag3 && !flag2 && flag);
		SkillMaxLevelSprite[skillIndex].gameObject.SetActive(!flag3 && !flag2 && flag);
		SkillUpGradeBtns[skillIndex].gameObject.SetActive(!flag3 && !flag2 && !flag);
		// For an unbought character, the button art and the price are left as they were.
		if (flag3)
		{
			return;
		}
		if (flag2)
		{
			SkillUpGradeBtns[skillIndex].transform.FindChild("BtnSprite").GetComponent<tk2dSprite>().SetSprite("UpGradeBtn_0");
		}
		else
		{
			SkillUpGradeBtns[skillIndex].transform.FindChild("BtnSprite").GetComponent<tk2dSprite>().SetSprite("UpGradeBtn_1");
		}
		// The price is filled in only when the upgrade button is visible.
		if (!flag && !flag2)
		{
			int num_ = Skill_LevelUp.GetInstance().GetCurrency((BaseCharacterID)(charaterIndex + 1), skillIndex).num_1;
			if (Skill_LevelUp.GetInstance().GetCurrency((BaseCharacterID)(charaterIndex + 1), skillIndex).currency_1 == CurrencyType.Coin)
			{
				SkillUpGradePriceSprites[skillIndex].SetSprite("Coin");
			}
			else if (Skill_LevelUp.GetInstance().GetCurrency((BaseCharacterID)(charaterIndex + 1), skillIndex).currency_1 == CurrencyType.Diamonds)
			{
				SkillUpGradePriceSprites[skillIndex].SetSprite("Diamond");
			}
			SkillUpGradePriceTexts[skillIndex].text = num_.ToString();
		}
	}

	private void SkillBtnDown(tk2dUIItem btn)
	{
		for (int i = 0; i < SkillBtns.Length; i++)
		{
			if (btn == SkillBtns[i])
			{
				// Starting the coroutine by name lets SkillBtnUp cancel it with
				// StopCoroutine(string).
				StartCoroutine("LongPressSkill", i);
			}
		}
	}

	private void SkillBtnUp()
	{
		// Releasing before 0.3 seconds cancels the wait, so the info panel opens only on a long
		// press.
		StopCoroutine("LongPressSkill");
		showSkillInfo(false);
	}

	private IEnumerator LongPressSkill(int skillIndex)
	{
		yield return new WaitForSeconds(0.3f);
		showSkillInfo(true, skillIndex);
	}

	private void showSkillInfo(bool isShow, int skillIndex = 0)
	{
		if (isShow)
		{
			// Moves the info panel to the pressed skill's row so it shows beside that skill.
			Util_zh.SetLocalY(skillInfoPanel.transform, SkillBars[skillIndex].localPosition.y);
			skillInfoPanel.gameObject.SetActive(true);
			SkillStr word = Skill_LevelUp.GetInstance().GetWord((BaseCharacterID)(CurShowEleNum + 1), skillIndex, 22);
			SkillAttribute currency = Skill_LevelUp.GetInstance().GetCurrency((BaseCharacterID)(CurShowEleNum + 1), skillIndex);
			string text = null;
			string[] array = null;
			bool flag = Skill_LevelUp.GetInstance().IsMaxLevel((BaseCharacterID)(CurShowEleNum + 1), skillIndex);
			if (!flag)
			{
				array = Skill_LevelUp.GetInstance().GetWord_NextData((BaseCharacterID)(CurShowEleNum + 1), skillIndex);
				// One line per attribute_ui entry, matched by position with word.property and the
				// next-level values. At max level every line shows "MAX" in place of the next
				// value.
				for (int i = 0; i < currency.attribute_ui.Length; i++)
				{
					text += string.Format("<color=#ffe375>{0}:</color> {1} → <color=#a9d774>{2}</color>\n", word.property[i], currency.attribute_ui[i], array[i]);
				}
			}
			else
			{
				for (int j = 0; j < currency.attribute_ui.Length; j++)
				{
					text += string.Format("<color=#ffe375>{0}:</color> {1} → <color=#fe660a>{2}</color>\n", word.property[j], currency.attribute_ui[j], "MAX");
				}
			}
			skillInfoText.text = text;
		}
		else
		{
			skillInfoPanel.gameObject.SetActive(false);
		}
	}

	private void SkillUpGradeBtnClick(tk2dUIItem btn)
	{
		int num = -1;
		for (int i = 0; i < SkillUpGradeBtns.Length; i++)
		{
			if (btn == SkillUpGradeBtns[i])
			{
				num = i;
				break;
			}
		}
		// The skill's level limit is checked first; when it blocks the upgrade, a hint tells the
		// player to raise the character level.
		if (Skill_LevelUp.GetInstance().IsLevelUpEnable((BaseCharacterID)(CurShowEleNum + 1), num))
		{
			if (!Skill_LevelUp.GetInstance().IsMaxLevel((BaseCharacterID)(CurShowEleNum + 1), num) && Skill_LevelUp.GetInstance().OnLevelUp((BaseCharacterID)(CurShowEleNum + 1), num))
			{
				CharacterShow.instance.CharacterGradeUpEffect(CurShowEleNum);
				// Only the upgraded skill row is redrawn.
				FreshSkillData(CurShowEleNum, num);
			}
		}
		else
		{
			UIHintManager.instance.CreateHint("升级人物等级，才能升级该技能！");
		}
	}

	private float GetSkillValue(SkillName SkillID, int SkillLevel)
	{
		float result = float.Parse(skillData[SkillID].skilldata[SkillLevel - 1].skillAttribute[0]);
		return result;
	}

	/// <summary>
	/// Maps the stat slot in index (0–8) to its display label; any other value gets a fallback
	/// label.
	/// </summary>
	private string GetAttributeName(int AttributeIndex, int index)
	{
		string result = null;
		switch (index)
		{
		case 0:
			result = "速度加成";
			break;
		case 1:
			result = "最大速度加成";
			break;
		case 2:
			result = "经验加成";
			break;
		case 3:
			result = "金币加成";
			break;
		case 4:
			result = "碎片获得加成";
			break;
		case 5:
			result = "减速减免";
			break;
		case 6:
			result = "无敌时间加成";
			break;
		case 7:
			result = "星星能量加成";
			break;
		case 8:
			result = "复活时间缩短";
			break;
		default:
			result = "无此属性";
			break;
		}
		return result;
	}

	public void OpenUnlockSkillPanel(int skillIndex)
	{
	}

	public void CloseUnlockSkillPanel()
	{
		// Lets the scene be left again, then shrinks the panel to 0.2 scale over 0.2 seconds.
		UISceneManager.refuseExitScene = false;
		Hashtable hashtable = new Hashtable();
		hashtable.Add("easeType", iTween.EaseType.easeInBack);
		hashtable.Add("time", 0.2f);
		hashtable.Add("scale", new Vector3(0.2f, 0.2f, 1f));
		// iTween calls HideUnlockPanel by name on this object when the tween ends, so the method
		// name must match this string.
		hashtable.Add("oncomplete", "HideUnlockPanel");
		hashtable.Add("oncompletetarget", base.gameObject);
		iTween.ScaleTo(UnlockSkillPanel.gameObject, hashtable);
	}

	private void HideUnlockPanel()
	{
		UnlockSkillPanel.gameObject.SetActive(false);
	}
}
