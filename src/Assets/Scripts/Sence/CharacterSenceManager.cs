/*
 * Switches the character scene between its four sub-panels, numbered 1 to 4, which the four button
 * handlers pass in. Awake records each panel's starting local position. SwitchPanel parks every
 * panel at a fixed offset, returns the chosen one (and panel 0 for indices 1 and 2) to its
 * recorded place and runs its SenceModuleMove. It also sets the isShowOn flags, which
 * ScrollViewSlide_zh checks before taking drag input, and repositions CharacterShow's selection
 * area and info bar.
 */
using UnityEngine;

public class CharacterSenceManager: MonoBehaviour
{
	public Transform[] CharacterPanels;
	public int CurrentPageNum;
	private GameObject CurrentPage;
	private Vector3[] CharacterPanelInitPos;
	private Vector3 CharacterPanelOffsetPos = Vector3.right * 25;
	/// <summary>
	/// Indexed by panel number; the button handlers never choose entry 0.
	/// </summary>
	private string[] scenesName = { "", "角色", "服装", "坐骑", "孵化" };

	private Vector3 CharacterHeadButtonObjPos;

	public tk2dUIItem PetPanelBtn;
	public tk2dUIItem EggPanelBtn;

	public Transform BG;

	public static CharacterSenceManager instance;

	void Awake ()
	{
		instance = this;
		CharacterPanelInitPos = new Vector3[CharacterPanels.Length];
		for (int i = 0; i < CharacterPanels.Length; i++)
		{
			CharacterPanelInitPos [i] = CharacterPanels [i].localPosition;
		}
		ScreenAdaptation ();
	}

	private void ScreenAdaptation()
	{
		float offsetScale = UISceneManager.screenOffsetScale;
		// Only a positive screen offset shifts the two buttons, by 0.7 units left per unit of
		// offset, e.g. an offset of 0.5 moves them 0.35 left.
		if(offsetScale > 0)
		{
			PetPanelBtn.transform.localPosition += Vector3.left * 0.7f * offsetScale;
			EggPanelBtn.transform.localPosition += Vector3.left * 0.7f * offsetScale;
		}
	}

	void OnEnable ()
	{
		PetPanelBtn.OnClick += PetBtnClick;
		EggPanelBtn.OnClick += EggBtnClick;
	}

	void OnDisable ()
	{
		PetPanelBtn.OnClick -= PetBtnClick;
		EggPanelBtn.OnClick -= EggBtnClick;
	}

	/// <summary>
	/// index must be valid for CharacterPanels, CharacterPanelInitPos and scenesName; any index
	/// from 1 to 4 also touches panels 0, 3 and 4, so the panel array needs at least five entries.
	/// </summary>
	public void SwitchPanel (int index)
	{
		// The background stays visible only for indices below 3, the ones CharacterBtnClick and
		// ClothesBtnClick pass.
		BG.gameObject.SetActive (index<3);
		// Index 2 enlarges and lowers the character selection area and hides the info bar; every
		// other index restores the default layout.
		if (index == 2)
		{
			CharacterShow.instance.transform.FindChild ("CharacterSelect").localPosition = new Vector3 (-0.3f, -0.48f, -0.03f);
			CharacterShow.instance.transform.FindChild ("CharacterSelect").localScale = new Vector3 (1.2f, 1.2f, 1.0f);
			CharacterShow.instance.transform.FindChild ("InfoBar").gameObject.SetActive (false);
		}
		else
		{
			CharacterShow.instance.transform.FindChild("CharacterSelect").localPosition = new Vector3(0, -0.08f, -0.03f);
			CharacterShow.instance.transform.FindChild("CharacterSelect").localScale = Vector3.one;
			CharacterShow.instance.transform.FindChild ("InfoBar").gameObject.SetActive (true);
		}
		UpBarManager.instance.ShowSceneName (scenesName[index]);
		for (int i = 0; i < CharacterPanels.Length; i++)
		{
			CharacterPanels[i].localPosition = CharacterPanelOffsetPos;
		}
		// Indices 1 and 2 both use panel 0, so it is restored and moved in as well; the previews
		// reset their animation and the carousel jumps back to the picked character.
		if (index == 1 || index == 2)
		{
			CharacterPanels[0].localPosition = CharacterPanelInitPos[0];
			CharacterPanels[0].GetComponent<SenceModuleMove>().Move ();
			CharacterPanels[0].GetComponent<SenceModuleMove>().isShowOn = true;
			CharacterPanels[3].GetComponent<SenceModuleMove>().isShowOn = false;
			CharacterPanels[4].GetComponent<SenceModuleMove>().isShowOn = false;
			CharacterShow.instance.ResetAnimation();
			ScrollViewSlide_zh.instance.ResetCharacter();
		}
		else if (index == 3)
		{
			CharacterPanels[0].GetComponent<SenceModuleMove>().isShowOn = false;
			CharacterPanels[4].GetComponent<SenceModuleMove>().isShowOn = false;
			CharacterPanels[3].GetComponent<SenceModuleMove>().isShowOn = true;
			PetAnimationControl.instance.CheckPos();
		}
		else if (index == 4)
		{
			CharacterPanels[0].GetComponent<SenceModuleMove>().isShowOn = false;
			CharacterPanels[3].GetComponent<SenceModuleMove>().isShowOn = false;
			CharacterPanels[4].GetComponent<SenceModuleMove>().isShowOn = true;
		}

		// The chosen panel is restored last, so for index 2 both panel 0 and panel 2 end up at
		// their recorded positions.
		CharacterPanels[index].localPosition = CharacterPanelInitPos[index];
		CharacterPanels[index].GetComponent<SenceModuleMove>().Move ();

		CurrentPageNum = index;
	}

	public void CharacterBtnClick()
	{
        SwitchPanel(1);
	}

	public void ClothesBtnClick()
	{
        SwitchPanel(2);
	}

	public void PetBtnClick()
	{
        SwitchPanel(3);
	}

	public void EggBtnClick()
	{
        SwitchPanel(4);
	}
}
