/*
 * Runs the pet list screen. It builds one pooled PetItem for each saved mount, lays them out in a
 * horizontal row, and tracks two pets. The used pet (CurUsePet) is written to GlobalData and
 * MainSenceManager. The selected pet (curSelectPet) is shown with a frame, an enlarged icon,
 * PetAttribute details and a preview from PetAnimationControl. InitPet fills the list one frame
 * after Start, CreateNewPet appends, DeletePet removes and renumbers, and PetBtnClick or
 * PetScrollView change the selection. Each item's petNum equals its list index, which the
 * index-based calls rely on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetManager : MonoBehaviour {

    /// <summary>
    /// Pets in display order; after any add or delete, item i has petNum i and sits at
    /// CheckPetPos(i).
    /// </summary>
    [HideInInspector]
    private List<PetItem> petItemList;

    public PetItem petItemPre;
    private PetItem tempPetItem;
    private int petToltalNum;
    public int PetToltalNum
    {
        get { return petToltalNum; }
        set
        {
            petToltalNum = value;

            // The count sizes the scroll content: below 4 pets it stays 1.01, and each pet beyond
            // 4 adds 0.8, the same spacing CheckPetPos uses; for 6 pets that is 1.01 + 0.8 * 2 =
            // 2.61.
            if (petToltalNum < 4)
            {
                scroll.ContentLength = 1.01f;
            }
            else
            {
                scroll.ContentLength = 1.01f + 0.8f * (petToltalNum-4);
            }

            // With zero pets the select and use frames, the upgrade button, the name and the skill
            // icon are hidden; any positive count shows them again.
            if (petToltalNum <= 0)
            {
                selectPetFrame.renderer.enabled = false;
                pitchOnPetFrame.renderer.enabled = false;
                PetAttribute.instance.AttriUpGradeBtn.gameObject.SetActive(false);
                PetAttribute.instance.PetNameText.renderer.enabled = false;
                PetAttribute.instance.PetMainSkillSprite.gameObject.SetActive(false);
            }
            else
            {
                selectPetFrame.renderer.enabled = true;
                pitchOnPetFrame.renderer.enabled = true;
                PetAttribute.instance.AttriUpGradeBtn.gameObject.SetActive(true);
                PetAttribute.instance.PetNameText.renderer.enabled = true;
                PetAttribute.instance.PetMainSkillSprite.gameObject.SetActive(true);
            }
        }
    }

    private Vector3 PetPos = Vector3.zero;

    public tk2dSprite IconBGPre;
    [HideInInspector]
    private tk2dSprite tempIconBG;
    [HideInInspector]
    private List<tk2dSprite> IconBGList;
    public Transform petsContent;
    private int totalLine;

    private PetItem curUsePet;
    /// <summary>
    /// Setting the used pet calls MainSenceManager.CheckPet only when the pet actually changes, but
    /// always rewrites GlobalData and moves the use frame, so assigning the same pet again still
    /// refreshes them.
    /// </summary>
    private PetItem CurUsePet
    {
        get { return curUsePet; }
        set 
        {
            if (curUsePet != value)
            {
                curUsePet = value;
                MainSenceManager.instance.CheckPet(curUsePet.PetType);
            }
            // PetType is zero-based (mountId - 1), so adding 1 stores the mount id again, e.g.
            // PetType 2 stores 3.
            GlobalData.PetType = curUsePet.PetType + 1;
            GlobalData.PetLevel = curUsePet.petLevel;
            GlobalData.PetNum = curUsePet.petNum;

            pitchOnPetFrame.SetParent(curUsePet.transform);
            pitchOnPetFrame.localScale = Vector3.one;
            pitchOnPetFrame.localPosition = new Vector3(0.18f, -0.18f, -0.03f);
            pitchOnTextSprite.renderer.enabled = true;
        }
    }

    private PetItem _curSelectPet;
    private PetItem curSelectPet
    {
        get { return _curSelectPet; }
        set
        {
            // The whole change is dropped while the preview is playing a skill or moving, so a
            // caller cannot assume the selection took effect.
            if (PetAnimationControl.instance.isPlayingSkill || PetAnimationControl.instance.isMove)
                return;

            petAni.CurPetTypeNum = value.PetType;
            // The preview is created with a direction: +1 when the new pet has a higher petNum
            // than the old one, -1 when lower, and 0 for the very first selection; an equal petNum
            // creates no new preview.
            if (_curSelectPet != null)
            {
                if (value.petNum > _curSelectPet.petNum )
                {
                    petAni.CreatePet(petAni.CurPetTypeNum, 1);
                }
                else if (value.petNum < _curSelectPet.petNum)
                {
                    petAni.CreatePet(petAni.CurPetTypeNum, -1);
                }

                // The previous pet shrinks back to scale 1 while the new one grows to 1.2, both
                // over 0.3 seconds.
                iTween.ScaleTo(_curSelectPet.gameObject, Vector3.one, 0.3f);
            }
            else
            {
                petAni.CreatePet(petAni.CurPetTypeNum, 0);
            }

            iTween.ScaleTo(value.gameObject, new Vector3(1.2f, 1.2f, 1), 0.3f);
            _curSelectPet = value;


            PetAttribute.instance.SetCurPet(_curSelectPet.petNum,false);

            selectPetFrame.SetParent(_curSelectPet.transform);
            selectPetFrame.localScale = 0.8f * Vector3.one;
            selectPetFrame.localPosition = Vector3.back * 0.02f;

            // Selecting the used pet shows its in-use text; any other pet gets the use-this prompt
            // instead, placed 0.5 below it.
            if (_curSelectPet == curUsePet)
            {
                pitchOnTextSprite.renderer.enabled = true;
                clickPitchOnTrans.renderer.enabled = false;
            }
            else
            {
                pitchOnTextSprite.renderer.enabled = false;
                clickPitchOnTrans.renderer.enabled = true;
                clickPitchOnTrans.localPosition = _curSelectPet.transform.localPosition + new Vector3(0, -0.5f, -0.03f);
            }
            // The row only scrolls when there are more than 4 pets, toward petNum / (count + 1);
            // pet 3 of 6 gives 3 / 7 ≈ 0.43.
            if (PetToltalNum > 4)
            {
                StartCoroutine(ScrollValueChange((float)_curSelectPet.petNum / (float)(PetToltalNum + 1)) );
            }

        }
    }
    public Transform selectPetFrame;
    public Transform pitchOnPetFrame;
    public Transform pitchOnTextSprite;
    public Transform clickPitchOnTrans;

    public UIScrollableArea_zh scroll;

    public PetAnimationControl petAni;

    /// <summary>
    /// Mount id pools for each egg quality; CreateNewPet picks one entry at random and casts it to
    /// MOUNTID.
    /// </summary>
    private int[] typeC = new int[3] { 1, 2, 3 };
    private int[] typeB = new int[2] { 5, 6 };
    private int[] typeA = new int[1] { 8 };


    public static PetManager instance;
    void Awake()
    {
        instance = this;
        ScreenAdaptation();
        // The pools must exist before InitPet or CreateNewPet spawn any items.
        petItemPre.CreatePool();
        IconBGPre.CreatePool();
        petItemList = new List<PetItem>();
        IconBGList = new List<tk2dSprite>();
    }

    private void ScreenAdaptation()
    {
        // A negative offset shrinks the panel by a tenth per unit: -2 takes 0.2 off every axis, so
        // scale 1 becomes 0.8. Zero or positive offsets leave the scale unchanged.
        float adaptationScale = UISceneManager.screenOffsetScale;
        if (adaptationScale > 0)
        {
        }
        else if(adaptationScale < 0)
        {
            adaptationScale = -adaptationScale;
            transform.localScale -= Vector3.one * 0.1f * adaptationScale;
        }
    }

    IEnumerator ScrollValueChange(float targetValue)
    {
        // The distance is measured once, at the start; each of the 11 frames then adds a tenth of
        // that first distance to scroll.Value.
        float offset = targetValue - scroll.Value;
        for (int i = 0; i < 11; i++)
        {
            scroll.Value += (offset * 0.1f);
            yield return 1;
        }
    }

    void Start()
    {
        StartCoroutine(InitPet());
    }

    IEnumerator InitPet()
    {
        // Waits one frame before reading the save data.
        yield return 1;
        // The count is set before any item exists, so its setter sizes the scroll and shows or
        // hides the frames first.
        PetToltalNum = LoadingSaveData.GetInstance().mountData.Count;
        if (PetToltalNum > 0)
        {
            for (int i = 0; i < PetToltalNum; i++)
            {
                CreatePet(i,LoadingSaveData.GetInstance().mountData[i]);
            }
            // GlobalData.PetNum is used directly as a list index, so it must be within 0..count-1
            // whenever pets exist.
            CurUsePet = petItemList[GlobalData.PetNum];
            curSelectPet = CurUsePet;
        }

    }

    private void JudgePetIconBG(int count)
    {
        int f,p,v;
    }

    private void CreatePet(int index, MountData mountData)
    {
        // Items come from the pool created in Awake and are parented under petsContent; petNum is
        // the list index and PetType is the zero-based mount id.
        tempPetItem = petItemPre.Spawn();
        tempPetItem.transform.parent = petsContent;
        tempPetItem.transform.localPosition = CheckPetPos(index);
        tempPetItem.transform.localScale = Vector3.one;

        tempPetItem.PetType = (int)mountData.mountId-1;
        tempPetItem.petNum = index;
        tempPetItem.petLevel = mountData.level;
        tempPetItem.name = "Pet_" + index;
        petItemList.Add(tempPetItem);

    }



    private Vector3 CheckPetPos(int index)
    {
        // Only x changes: index 0 sits at -1.2, index 3 at 1.2, and each pet is 0.8 further right.
        // PetPos is a struct, so each caller receives its own copy.
        PetPos.x = 0.8f * index - 1.2f;
        return PetPos;
    }

    public void CreateNewPet(EggQuality qulity)
    {
        if (qulity == EggQuality.Level_None)
        {
            // The int overload of Random.Range excludes its upper bound, so any entry of the
            // chosen pool can be picked.
            MountSystemManager.instance.AddOneMount((MOUNTID)typeC[Random.Range(0, typeC.Length)]);
        }
        else if (qulity == EggQuality.Level_B)
        {
            MountSystemManager.instance.AddOneMount((MOUNTID)typeB[Random.Range(0, typeB.Length)]);
        }
        else if (qulity == EggQuality.Level_A)
        {
            int num = typeA[Random.Range(0, typeA.Length)];
            MountSystemManager.instance.AddOneMount((MOUNTID)num);
        }
        // The count is raised first so the scroll is resized; then the last mountData entry is
        // read as the new mount, spawned at the end of the row and selected.
        PetToltalNum++;
        CreatePet(PetToltalNum - 1, LoadingSaveData.GetInstance().mountData[PetToltalNum - 1]);
        curSelectPet = petItemList[PetToltalNum - 1];

        scroll.Value = 1;
        LoadingSaveData.GetInstance().growthTaskSaveData.unlockMountNumber++;
    }
    /// <summary>
    /// Same flow as the quality overload, but the mount id is given directly.
    /// </summary>
    public void CreateNewPet(MOUNTID mounID)
    {
        MountSystemManager.instance.AddOneMount(mounID);
        PetToltalNum++;
        CreatePet(PetToltalNum - 1, LoadingSaveData.GetInstance().mountData[PetToltalNum - 1]);
        curSelectPet = petItemList[PetToltalNum - 1];

        scroll.Value = 1;
        LoadingSaveData.GetInstance().growthTaskSaveData.unlockMountNumber++;
    }

    public void DeletePet(int index)
    {
        MountSystemManager.instance.SellOneMount(index);
        tempPetItem = petItemList[index];
        // The removed item is kept in tempPetItem so it can be compared with the used pet and
        // destroyed after the list is fixed up.
        petItemList.RemoveAt(index);

        // Every remaining item is moved and renamed so petNum equals its list index again;
        // deleting 1 from 0,1,2 turns the old 2 into 1 at x = -0.4.
        for (int i = 0; i < petItemList.Count; i++)
        {
            petItemList[i].transform.localPosition = CheckPetPos(i);
            petItemList[i].petNum = i;
            petItemList[i].name = "Pet_" + i;
        }
        PetToltalNum--;
        // If the removed pet was in use, the first pet takes over, and the selection moves to the
        // first pet. With no pets left, nothing is reassigned and the count setter has already
        // hidden the frames.
        if (petItemList.Count > 0)
        {
            CurUsePet = CurUsePet == tempPetItem ? petItemList[0] : CurUsePet;
            curSelectPet = petItemList[0];
        }
        Destroy(tempPetItem.gameObject);
    }

    public void PetBtnClick(int index)
    {
        // A click on another pet selects it; a click on the pet that is already selected plays its
        // animation through PetAttribute.
        if (petItemList[index] != curSelectPet)
        {
            curSelectPet = petItemList[index];
        }
        else
        {
            PetAttribute.instance.PetAniClick();
        }
    }

    public PetItem GetCurPet()
    {
        return curSelectPet;
    }

    public void SetCurPet(int index)
    {
        curSelectPet = petItemList[index];
    }

    public PetItem GetPetOfIndex(int index)
    {
        // Returns the item at index, or the first item when that entry is null.
        if (petItemList[index] != null)
            return petItemList[index];
        else
        {
            return petItemList[0];
        }
    }

    public void PitchOnCurPet()
    {
        // Makes the selected pet the used one and swaps the prompt for the in-use text.
        CurUsePet = curSelectPet;
        clickPitchOnTrans.renderer.enabled = false;
        pitchOnTextSprite.renderer.enabled = true;
    }

    public bool isCurUsePet(int index)
    {
        // Compares the selected pet with the used pet.
        return (CurUsePet == curSelectPet);
    }
}
