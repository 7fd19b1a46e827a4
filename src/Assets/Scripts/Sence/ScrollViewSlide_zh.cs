/*
 * Runs the horizontal character carousel: it spawns one head button per character, lets the player
 * drag the Content row with the mouse, and snaps to a character on release or on a head button
 * press. CurEmtNum is the hub: its setter clamps the index, resets the previous preview's
 * animation, pushes the index to CharacterShow.CurShowEleNum and moves the show ring and pick
 * markers. Snapping tweens Content with iTween and calls CheckElementsScale on each update, which
 * shrinks and lowers previews by their distance from this object's centre. It listens to
 * CharacterShow.SelectCharacterNumEvent to move the check mark, and takes input only while its
 * panel is shown and no unlock panel blocks the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScrollViewSlide_zh : MonoBehaviour
{
    public static ScrollViewSlide_zh instance;

    public Vector3 ElementOffsetPos = new Vector3(2.5f, 0, 0);
    public Vector3 OffsetY = Vector3.zero;

    public Transform Content;
    public Transform ClickArea;

    public Transform headTrans;
    public tk2dUIItem HeadBtnPre;
    private tk2dUIItem[] HeadBtns;

    public Transform CheckCircleTrans;
    public Transform ShowCircleTrans;
    public Transform hasPitchOnTrans;
    public Transform clickPitchOnTrans;
    private int curEmtNum;
    /// <summary>
    /// Clamps to 0..HeadBtns.Length - 1 before use, e.g. with two buttons 5 becomes 1 and -1
    /// becomes 0. The previous preview's animation is reset before the index is overwritten.
    /// </summary>
    private int CurEmtNum
    {
        get
        {
            return curEmtNum;
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            else if (value > HeadBtns.Length - 1)
            {
                value = HeadBtns.Length - 1;
            }

            CharacterShow.instance.GetCharacterAni(curEmtNum).ChangeAnimation(0, false, 1);

            curEmtNum = value;

            CharacterShow.instance.CurShowEleNum = CurEmtNum;

            ShowCircleTrans.parent = HeadBtns[curEmtNum].transform;
            ShowCircleTrans.localScale = Vector3.one;
            ShowCircleTrans.localPosition = Vector3.back * 0.01f;

            // When the shown character is already the picked one, the has-picked marker shows;
            // otherwise the click-to-pick marker shows under the head button, but only if the
            // attribute panel reports the character as owned.
            if (curEmtNum == CharacterShow.instance.SelectCharacterNum)
            {
                hasPitchOnTrans.renderer.enabled = true;
                clickPitchOnTrans.renderer.enabled = false;
            }
            else
            {
                hasPitchOnTrans.renderer.enabled = false;
                clickPitchOnTrans.renderer.enabled = CharacterAttribute_UI.instance.IsCharacterBuy();
                clickPitchOnTrans.localPosition = HeadBtns[curEmtNum].transform.localPosition + new Vector3(0, -0.47f, -0.03f);
            }
        }
    }

    private Vector3 ObjInitPos;

	private Transform[] ElementTrans;
    private Vector3 ElementLocalScale = new Vector3(0.68f, 0.68f, 0.01f);
    private Vector3 ElementLocalPos;

    /// <summary>
    /// Level sprite number per head button; only the first HeadBtns.Length entries are read.
    /// </summary>
    private int[] characterLevels = new int[] { 0, 1, 2, 2 };

    private Vector2 BtnDownPos = Vector2.zero;
    private Vector2 BtnSlidePos = Vector2.zero;
    private Vector2 BtnInitWorldPos = Vector2.zero;
    private Vector2 BtnSlideWorldPos = Vector2.zero;
    private Vector3 ObjSlidePos = Vector3.zero;
    private bool IsClickDown = false;

	private SenceModuleMove senceModuleMove;
    private float slideTime;

	// Use this for initialization
	void Awake () 
    {
        instance = this;

		senceModuleMove = GetComponent<SenceModuleMove> ();

		HeadBtnPre.CreatePool ();

        HeadBtns = new tk2dUIItem[2];
        for (int i = 0; i < HeadBtns.Length; i++)
        {
			HeadBtns[i] = HeadBtnPre.Spawn();
            HeadBtns[i].transform.SetParent(headTrans);
            // Buttons are centred on headTrans 0.8 units apart: with two buttons they sit at -0.4
            // and 0.4.
            HeadBtns[i].transform.localPosition = 0.8f * Vector3.right * (i - (HeadBtns.Length - 1) * 0.5f);
            HeadBtns[i].GetComponent<tk2dSprite>().SetSprite("CharacterHead_" + i);
            HeadBtns[i].transform.FindChild("Level").GetComponent<tk2dSprite>().SetSprite("level_" + characterLevels[i]);
            HeadBtns[i].name = "Head_" + i;
        }

        ElementTrans = new Transform[HeadBtns.Length];
	}

    void OnEnable()
    {
        for (int i = 0; i < HeadBtns.Length; i++)
        {
            HeadBtns[i].OnDownUIItem += HeadBtnClick;
        }

        CharacterShow.SelectCharacterNumEvent += PitchOnCharacter;
    }

    void OnDisable()
    {
        for (int i = 0; i < HeadBtns.Length; i++)
        {
            HeadBtns[i].OnDownUIItem -= HeadBtnClick;
        }

        CharacterShow.SelectCharacterNumEvent -= PitchOnCharacter;
    }

	// Use this for initialization
	void Start () 
    {
        StartCoroutine(GetElementTrans());
	}

    /// <summary>
    /// Waits one frame before looking up the Element_ previews that CharacterShow names when it
    /// spawns them.
    /// </summary>
    IEnumerator GetElementTrans()
    {
        yield return 1;

        //--------记录头像
        for (int i = 0; i < HeadBtns.Length; i++)
        {
            HeadBtns[i].GetComponent<tk2dSprite>().SetSprite("CharacterHead_" + i);
        }

        for (int i = 0; i < ElementTrans.Length; i++)
        {
            ElementTrans[i] = Content.FindChild("Element_" + i);
        }

        // Starts on GlobalData.CharacterTypeNum - 1, tries to pick it, and places Content so that
        // character is centred without a tween, e.g. index 1 puts Content at OffsetY minus 2.5 on
        // x.
        CurEmtNum = GlobalData.CharacterTypeNum - 1;

        CharacterShow.instance.JugeSelectCharacter(CurEmtNum);

        Content.localPosition = OffsetY - CurEmtNum * ElementOffsetPos;

        for (int i = 0; i < HeadBtns.Length; i++)
        {
            if (i == CurEmtNum)
            {
                HeadBtns[i].transform.localScale = Vector3.one;
            }
            else
            {
                HeadBtns[i].transform.localScale = 0.8f * Vector3.one;
            }
        }         

        CheckElementsScale();
    }

	// Update is called once per frame
	void Update () 
    {
		// Drag input is taken only while this panel is shown and no unlock panel has set
		// refuseExitScene.
		if(senceModuleMove.isShowOn && !UISceneManager.refuseExitScene)
		{
			if (Input.GetMouseButtonDown(0))
			{
				SlideBtnDown();
			}

			if (Input.GetMouseButton(0) && IsClickDown)
			{
				SlideObj();
			}

			if (Input.GetMouseButtonUp(0) && IsClickDown)
			{
				SlideBtnUp();
			}
		}
	}

    void SlideBtnDown()
    {
        slideTime = 0;
        
        BtnDownPos = Input.mousePosition;
        BtnInitWorldPos = Camera.main.ScreenToWorldPoint(BtnDownPos);
        // A drag starts only when the press lands inside ClickArea; any running snap tween is
        // stopped so the drag controls Content.
        if (CheckClickPos(BtnInitWorldPos, ClickArea))
        {
            ObjInitPos = Content.localPosition;
            ObjSlidePos = ObjInitPos;
            iTween.Stop(Content.gameObject);
            IsClickDown = true;
        }
    }

    void SlideObj()
    {
        slideTime += Time.deltaTime;

        BtnSlidePos = Input.mousePosition;
        BtnSlideWorldPos = Camera.main.ScreenToWorldPoint(BtnSlidePos);
        // Content follows only the x movement since the press, and only while the pointer stays
        // inside ClickArea; outside it the row holds its last position.
        if (CheckClickPos(BtnSlideWorldPos, ClickArea))
        {
            ObjSlidePos.x = ObjInitPos.x + (BtnSlideWorldPos.x - BtnInitWorldPos.x);
            Content.localPosition = ObjSlidePos;
        }

        // Once the pointer has moved more than 0.05 units from the press, ClickArea's collider is
        // turned on; SlideBtnUp turns it off again.
        if (Mathf.Abs(BtnSlideWorldPos.x - BtnInitWorldPos.x) > 0.05f)
        {
            ClickArea.collider.enabled = true;
        }

        CheckElementsScale();
    }

    void SlideBtnUp()
    {
        IsClickDown = false;

        ClickArea.collider.enabled = false;

        // Moves of 0.2 units or less snap back to the current character. Larger moves step by
        // whole offsets plus one: dragging right by 0.6 gives (int)(-0.24) - 1 = -1, the previous
        // character, and dragging left by 3.0 gives (int)(1.2) + 1 = 2, which BtnUpCheckPos
        // clamps.
        if (Mathf.Abs(BtnSlideWorldPos.x - BtnInitWorldPos.x) > 0.2f)
        {
            if (BtnSlideWorldPos.x - BtnInitWorldPos.x > 0)
            {
                BtnUpCheckPos((int)((BtnInitWorldPos.x - BtnSlideWorldPos.x) / ElementOffsetPos.x) - 1);
            }
            else
            {
                BtnUpCheckPos((int)((BtnInitWorldPos.x - BtnSlideWorldPos.x) / ElementOffsetPos.x) + 1);
            }
        }
        else
        {
            BtnUpCheckPos(0);
        }
    }

    /// <summary>
    /// Axis-aligned test against half the renderer bounds around the area's position; z is ignored
    /// and a point exactly on an edge counts as outside.
    /// </summary>
    bool CheckClickPos(Vector3 ClickPoint, Transform LimitArea)
    {
        if (Mathf.Abs(LimitArea.transform.position.x - ClickPoint.x) < LimitArea.renderer.bounds.size.x / 2)
        {
            if (Mathf.Abs(LimitArea.transform.position.y - ClickPoint.y) < LimitArea.renderer.bounds.size.y / 2)
            {
                return true;
            }
        }

        return false;
    }

    void HeadBtnClick(tk2dUIItem button)
    {
        for (int i = 0; i < HeadBtns.Length; i++)
        {
            if (button == HeadBtns[i])
            {
                // Pressing another head switches to it with slideTime preset to 0.25, which
                // CheckCharacter doubles into a 0.5 second move; pressing the head already shown
                // tries to pick that character.
                if (CurEmtNum != i)
                {
                    CurEmtNum = i;
                    slideTime = 0.25f;
                    CheckCharacter(0.5f, 0.3f);
                }
                else
                {
                    CharacterAttribute_UI.instance.PitchOnBtnClick();
                }

                return;
            }
        }
    }

    void CheckCharacter(float time_1, float time_2)
    {
        // The doubled drag time becomes the snap duration, kept between 0.3 and 2 seconds: a 0.1
        // second drag gives 0.3, and a 1.5 second drag gives 2.
        slideTime *= 2;
        if (slideTime <= 0.3f)
        {
            slideTime = 0.3f;
        }
        else if (slideTime > 2)
        {
            slideTime = 2;
        }

        Vector3 EmtPos = OffsetY - CurEmtNum * ElementOffsetPos;

        iTween.Stop(Content.gameObject);

        Hashtable hash = new Hashtable();
        hash.Add("easeType", iTween.EaseType.easeOutCirc);
        hash.Add("time", slideTime);
        hash.Add("position", EmtPos);
        hash.Add("islocal", true);
        // iTween runs CheckElementsScale by name on each update, so the previews rescale while
        // Content moves.
        hash.Add("onupdate", "CheckElementsScale");
        hash.Add("onupdatetarget", gameObject);
        iTween.MoveTo(Content.gameObject, hash);

        // time_2 sets how long the head buttons take to scale; the shown head grows to full size
        // and the others shrink to 0.8.
        for (int i = 0; i < HeadBtns.Length; i++)
        {
            if (i == CurEmtNum)
            {
                iTween.ScaleTo(HeadBtns[i].gameObject, Vector3.one, time_2);
            }
            else
            {
                iTween.ScaleTo(HeadBtns[i].gameObject, 0.8f * Vector3.one, time_2);
            }
        }
    }

    /// <summary>
    /// Jumps straight to the picked character with no tween; SwitchPanel calls this when opening
    /// panel 1 or 2.
    /// </summary>
    public void ResetCharacter()
    {
        CurEmtNum = CharacterShow.instance.SelectCharacterNum;
        CharacterShow.instance.CurShowEleNum = CurEmtNum;
        Content.localPosition = OffsetY - CurEmtNum * ElementOffsetPos;

        CheckElementsScale();

        for (int i = 0; i < HeadBtns.Length; i++)
        {
            if (i == CurEmtNum)
            {
                HeadBtns[i].transform.localScale = Vector3.one;
            }
            else
            {
                HeadBtns[i].transform.localScale = 0.8f * Vector3.one;
            }
        }   
    }

    public void BtnUpCheckPos(int index)
    {
        // Adds the step to the current index through the clamping setter, then starts the snap
        // tween from there.
        CurEmtNum += index;
        if (CurEmtNum < 0)
        {
            CurEmtNum = 0;
        }
        else if (CurEmtNum > HeadBtns.Length - 1)
        {
            CurEmtNum = HeadBtns.Length - 1;
        }
        CheckCharacter(0.5f, 0.3f);
    }

    /// <summary>
    /// Handler for SelectCharacterNumEvent: moves the check mark onto the picked head and shows the
    /// has-picked marker.
    /// </summary>
    public void PitchOnCharacter(int index)
    {
        UISoundMgr.instance.PlayerBtnSound();

        CheckCircleTrans.parent = HeadBtns[index].transform;
        CheckCircleTrans.localScale = Vector3.one;
        CheckCircleTrans.localPosition = new Vector3(0.27f, -0.27f, -0.02f);

        clickPitchOnTrans.renderer.enabled = false;
        hasPitchOnTrans.renderer.enabled = true;
    }

    private void CheckElementsScale()
    {
        float ElementScale = 0;
        for (int i = 0; i < ElementTrans.Length; i++)
        {
            ElementLocalPos = ElementTrans[i].transform.localPosition;

            // Scale falls off with the x distance d from this object's centre as 0.68 - 0.2d
            // inside 2.5 units, and is 0.255 beyond that; y drops by 0.6 of the lost scale.
            // Example: d = 1.25 gives scale 0.43 and y -0.15.
            if (Mathf.Abs(ElementTrans[i].position.x - transform.position.x) < 2.5f)
            {
                ElementScale = 0.68f - Mathf.Abs(ElementTrans[i].position.x - transform.position.x) * 0.2f;
            }
            else
            {
                ElementScale = 0.255f;
            }

            ElementLocalPos.y = (ElementScale - 0.68f) * 0.6f;
            ElementTrans[i].transform.localPosition = ElementLocalPos;

            ElementLocalScale.x = ElementScale;
            ElementLocalScale.y = ElementScale;
            ElementTrans[i].localScale = ElementLocalScale;
        }
    }

    /// <summary>
    /// Tries to pick the character currently at the carousel index.
    /// </summary>
    public void ClickAreaButtonClick()
    {
        CharacterShow.instance.JugeSelectCharacter(CurEmtNum);
    }
}
