/*
 * Builds and runs a vertical accordion of announcement rows. Start spawns ItemNum rows 0.5 units
 * apart, each with its own text and line count, and sets the scroll limit on
 * AnnouncementScrollView. A click closes the open row and opens the clicked one, or toggles the
 * row if it is already open. Opening or closing moves one shared TextMesh and background under the
 * row, shifts every later row by a line-count-based offset, and changes the scroll limit and
 * position by the same amount. TextLenthOffset is the shared value both steps read, so it must be
 * set before IsOpen changes.
 */
using UnityEngine;

public class AnnouncementManager : MonoBehaviour {

    public int ItemNum = 0;

    public AnnouncementItem AnnoItemPre;

    private AnnouncementItem[] AnnoItems;

    public Transform Content;

    private AnnouncementItem CurrentItem;

    public TextMesh AnnouncementText;

    public tk2dSlicedSprite AnnouncementTextBG;

    public static AnnouncementManager instance = null;

    public Transform HeadItemTrans;

    /// <summary>
    /// Set as a side effect of GetString to the line count of the string it just returned; Start
    /// copies it into each item right after that call.
    /// </summary>
    private int TextLength;

    Vector3 TextLenthOffset = new Vector3(0f, 0f + 1.8f, 0f);

    void Awake()
    {
        instance = this;
        AnnoItemPre.CreatePool();
        AnnoItems = new AnnouncementItem[ItemNum];

    }

	void Start () {
        for (int i = 0; i < ItemNum; i++)
        {
            AnnoItems[i] = AnnoItemPre.Spawn();
            AnnoItems[i].ItemNum = i;
            // GetString must run before the TextLength copy on the next line, because that copy
            // reads the count GetString just stored.
            AnnoItems[i].TextString = GetString(i);
            AnnoItems[i].TextLength = TextLength;
            AnnoItems[i].transform.parent = this.Content;
            AnnoItems[i].name = "Item_" + i;
            // Row i sits at y = 0.8 − 0.5i: row 0 at 0.8, row 2 at −0.2.
            AnnoItems[i].transform.localPosition = new Vector3(0, 0f + 0.8f - 0.5f * i, 0);
        }

        // Start assumes ItemNum is at least 1, because row 0 is read here and below.
        HeadItemTrans.localPosition = AnnoItems[0].transform.localPosition;

        if (ItemNum < 6)
        {
            AnnouncementScrollView.instance.ContentMaxOffset_Y = 0f;
        }
        else
        {
            // Up to five rows fit without scrolling; each extra row adds 0.5 of scroll range, so 8
            // rows give (8 − 5) × 0.5 = 1.5.
            AnnouncementScrollView.instance.ContentMaxOffset_Y = (ItemNum - 5) * 0.5f;
        }

        CurrentItem = AnnoItems[0];
    }


    public void ItemButtonClick(int Index)
    {
        if (AnnoItems[Index] != CurrentItem)
        {
            // Setting IsOpen calls ChangeItemOpenState, which reads TextLenthOffset, so the offset
            // is set to the closing row's size before closing it and to the new row's size before
            // opening it.
            TextLenthOffset.y = CurrentItem.TextLength * 0.2f + 0.2f;

            // Row 0 starts as CurrentItem but closed, so the first click on another row makes this
            // a no-op through IsOpen's equality check.
            CurrentItem.IsOpen = false;

            TextLenthOffset.y = AnnoItems[Index].TextLength * 0.2f + 0.2f;

            AnnoItems[Index].IsOpen = true;

            CurrentItem = AnnoItems[Index];
        }
        else
        {
            // The offset is computed as lines × 0.2 + 0.2, so a 9-line text gives 2.0.
            TextLenthOffset.y = AnnoItems[Index].TextLength * 0.2f + 0.2f;

            CurrentItem.IsOpen = !CurrentItem.IsOpen;

        }
    }

    public void ChangeItemOpenState(int Index,bool isOpen)
    {
        if (isOpen)
        {
            ShowItemText(Index, true);

            // Opening grows the scroll range by the expanded height, scrolls so this row lines up
            // with HeadItemTrans, and pushes every later row down by that height.
            AnnouncementScrollView.instance.ContentMaxOffset_Y += TextLenthOffset.y;
            Vector3 Offset = HeadItemTrans.position - AnnoItems[Index].transform.position;
            AnnouncementScrollView.instance.ContentMove(Offset);

            if(Index < ItemNum -1)
            {
                for (int i = Index + 1; i < ItemNum; i++)
                {
                    AnnoItems[i].transform.localPosition -= TextLenthOffset;
                }
            }

        }
        else
        {

            ShowItemText(Index, false);

            AnnouncementScrollView.instance.ContentMaxOffset_Y -= TextLenthOffset.y;

            if (Index < ItemNum - 1)
            {
                for (int i = Index + 1; i < ItemNum; i++)
                {
                    AnnoItems[i].transform.localPosition += TextLenthOffset;
                }
            }
            // After collapsing, SlideButtonUp pulls the content back inside the scroll limits,
            // which have just shrunk.
            AnnouncementScrollView.instance.SlideButtonUp();
        }
    }

    /// <summary>
    /// A single TextMesh and background are shared, so only one row can show text at a time.
    /// Showing reparents them under the row; hiding returns them to Content at the origin.
    /// </summary>
    void ShowItemText(int Index, bool isShow)
    {
        if (isShow)
        {
            AnnouncementText.renderer.enabled = true;
            AnnouncementTextBG.renderer.enabled = true;
            AnnouncementText.transform.parent = AnnoItems[Index].transform;
            AnnouncementTextBG.transform.parent = AnnoItems[Index].transform;
            AnnouncementText.transform.localPosition = new Vector3(0f, -0.362f, 0f);
            AnnouncementTextBG.transform.localPosition = new Vector3(0f, -0.155f, 0.01f);
            AnnouncementText.text = AnnoItems[Index].TextString;
            // Background height is 40 + 20 per line, so a 9-line text gives 220.
            AnnouncementTextBG.dimensions = new Vector2(300,40 + 20 * AnnoItems[Index].TextLength);
        }
        else
        {
            AnnouncementText.renderer.enabled = false;
            AnnouncementTextBG.renderer.enabled = false;
            AnnouncementText.transform.parent = Content.transform;
            AnnouncementTextBG.transform.parent = Content.transform;
            AnnouncementText.transform.localPosition = Vector3.zero;
            AnnouncementTextBG.transform.localPosition = Vector3.zero;
        }

    }

    void Update()
    {

    }

    string GetString(int index)
    {
        string temp = null;
        switch(index)
        {
             case 0: temp=  "提取传奇威能： 摧毁一件物品\n，将其传奇威能添加到你收录\n的能力收藏中。\n提取一个传奇威能后，可以在\n不装备物品的情况下直接给你\n的角色装备传奇威能。\n玩家同一时间可以装备一种武\n器、一种护甲以及一种首饰的\n传奇威能。";
                     break;
            case 1: temp = "提取传奇威能： 摧毁一件物品\n，将其传奇威能添加到你收录\n的能力收藏中。\n提取一个传奇威能后，可以在\n不装备物品的情况下直接给你\n的角色装备传奇威能。";
                    break;
            case 2: temp = "提取传奇威能： 摧毁一件物品\n，将其传奇威能添加到你收录\n的能力收藏中。";
                    break;
            case 3: temp = "提取传奇威能： 摧毁一件物品\n，将其传奇威能添加到你收录\n的能力收藏中。\n提取一个传奇威能后，可以在\n不装备物品的情况下直接给你\n的角色装备传奇威能。\n玩家同一时间可以装备一种武\n器";
                    break;
            case 4: temp = "提取传奇威能： 摧毁一件物品\n，将其传奇威能添加到你收录\n的能力收藏中。\n提取一个传奇威能后，可以在\n不装备物品的情况下直接给你\n的角色装备传奇威能。";
                    break;
            case 5: temp = "提取传奇威能： 摧毁一件物品\n，将其传奇威能添加到你收录\n的能力收藏中。\n提取一个传奇威能";
                    break;
        }
        // The line count is the number of '\n'-separated parts, so "a\nb\nc" counts 3.
        string[] Lenth = temp.Split('\n');
        TextLength = Lenth.Length;
        return temp;
    }
}
