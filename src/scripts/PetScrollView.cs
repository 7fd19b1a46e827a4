/*
 * Turns horizontal drags that start inside ClickArea into pet selection steps on PetManager. A
 * press inside the area's renderer bounds starts a drag, and each further 0.2 world units of
 * horizontal movement steps the selection by one pet. Releasing ends the drag, and input is read
 * only while UISceneManager.refuseExitScene is false.
 */
using UnityEngine;
using System.Collections;

public class PetScrollView : MonoBehaviour {

    private Vector2 ButtonDownPos = Vector2.zero;
    private Vector2 ButtonSlidePos = Vector2.zero;
    private Vector2 ButtonInitWorldPos = Vector2.zero;
    private Vector2 ButtonSlideWorldPos = Vector2.zero;
    private Vector3 ObjSlidePos = Vector3.zero;
    private bool IsClickDown = false;

    public Transform ClickArea;

   public static  PetScrollView instance;
    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () {
	
	}

    private void PetMove(int value)
    {
        // The step is added to the selected pet's petNum; results outside 0..count-1 are ignored,
        // so dragging past either end does nothing.
        value += PetManager.instance.GetCurPet().petNum;
        if (value >= 0 && value < PetManager.instance.PetToltalNum)
        {
            PetManager.instance.SetCurPet(value);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (!UISceneManager.refuseExitScene)
        {
            if (Input.GetMouseButtonDown(0))
            {
                SlideButtonDown();
            }

            if (Input.GetMouseButton(0) && IsClickDown)
            {
                SlideObj();
            }

            if (Input.GetMouseButtonUp(0) && IsClickDown)
            {
                SlideButtonUp();
            }
        }
	}

    void SlideButtonDown()
    {
        ButtonDownPos = Input.mousePosition;
        ButtonInitWorldPos = Camera.main.ScreenToWorldPoint(ButtonDownPos);
        if(CheckClickPos(ButtonInitWorldPos, ClickArea))
        {
            IsClickDown = true;
        }
    }

    void SlideObj()
    {
        ButtonSlidePos = Input.mousePosition;
        ButtonSlideWorldPos = Camera.main.ScreenToWorldPoint(ButtonSlidePos);

        // Past 0.05 units the ClickArea collider is turned on, and release turns it off again.
        // Past 0.2 the selection steps and the origin resets, so a steady 0.45 drag left from pet
        // 2 steps to 3 and then to 4.
        if (Mathf.Abs(ButtonSlideWorldPos.x - ButtonInitWorldPos.x) > 0.05f)
        {
            ClickArea.collider.enabled = true;
            if (Mathf.Abs(ButtonSlideWorldPos.x - ButtonInitWorldPos.x) > 0.2f)
            {
                // Dragging right selects the previous pet and dragging left the next one.
                if (ButtonSlideWorldPos.x - ButtonInitWorldPos.x > 0)
                {
                    PetMove(-1);
                }
                else
                {
                    PetMove(1);
                }
                ButtonInitWorldPos = ButtonSlideWorldPos;
            }
        }
    }

    IEnumerator judgeMove()
    {
        yield return new WaitForSeconds(0.5f);
    }

    void SlideButtonUp()
    {
        IsClickDown = false;
        ClickArea.collider.enabled = false;
    }

    bool CheckClickPos(Vector3 ClickPoint, Transform LimitArea)
    {
        // Only x and y are compared, against half the renderer's bounds around the transform
        // position; points exactly on an edge count as outside.
        if (Mathf.Abs(LimitArea.transform.position.x - ClickPoint.x) < LimitArea.renderer.bounds.size.x / 2)
        {
            if (Mathf.Abs(LimitArea.transform.position.y - ClickPoint.y) < LimitArea.renderer.bounds.size.y / 2)
            {
                return true;
            }
        }
        return false;
    }
}
