/*
 * Represents one row of a collapsible announcement list. It forwards its button clicks by index to
 * AnnouncementManager, which decides which rows open and close.
 */
using UnityEngine;

public class AnnouncementItem : MonoBehaviour {

    public int ItemNum;
    public int TextLength;
    public string TextString;
    public tk2dUIItem ItemButton;
    public bool isOpen = false;

    public bool IsOpen
    {
        get { return isOpen; }
        // Changing the value calls the manager to expand or collapse the row; setting the current
        // value returns early without calling it.
        set
        {
            if (value == isOpen)
                return;
            isOpen = !isOpen;
            AnnouncementManager.instance.ChangeItemOpenState(ItemNum, isOpen);
        }
    }

    void OnEnable()
    {
        ItemButton.OnClick += ItemButtonClick;
    }

    void OnDisable()
    {
        ItemButton.OnClick -= ItemButtonClick; 
    }
    void ItemButtonClick()
    {
        AnnouncementManager.instance.ItemButtonClick(ItemNum);
    }
}
