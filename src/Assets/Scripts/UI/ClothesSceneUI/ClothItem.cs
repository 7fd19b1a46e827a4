/*
 * Each button in the clothes grid keeps its index, name, lock flag and sex, and setting any of
 * them updates the sprite, label, lock icon or tint at once. While enabled, the button listens for
 * its own press and for CharacterShow's shown-character event. On each character change it checks
 * whether the item's sex fits that character and greys the icon when it doesn't. A press plays the
 * button sound and passes this index to ClothesManager, adding the item's sex when it doesn't fit.
 */
using UnityEngine;

public class ClothItem : MonoBehaviour {

  public tk2dUIItem itemBtn;

  //BtnElements
  public tk2dSprite img;
  public TextMesh nameText;
  public tk2dSprite lockSprite;

  private int _clothIndex;
  public int clothIndex
  {
    set
    {
      _clothIndex = value;

      // The sprite and the GameObject name both use "Clothes_<index>", and
      // ClothesManager.SwitchClothes reads the "Img" child's sprite name back to show the large
      // preview.
      img.SetSprite("Clothes_" + _clothIndex);
      name = "Clothes_" + _clothIndex;

    }

    get
    {
      return _clothIndex;
    }
  }

  private string _clothName;

  public string clothName
  {
    set
    {
      _clothName = value;

      nameText.text = _clothName;
    }

    get
    {
      return _clothName;
    }
  }

  private bool _isLock;

  public bool isLock
  {
    set
    {
      _isLock = value;

      lockSprite.renderer.enabled = _isLock;

      if (_isLock == true)
      {
        img.color = new Color(1f, 1f, 1f, 0.5f);
      }
      else
      {
        img.color = Color.white;
      }
    }
    get
    {
      return _isLock;
    }
  }

  private int _sex = 3;
  public int sex
  {
    get { return _sex; }
    set
    {
      // Assigning a sex immediately re-runs the fit test against the character CharacterShow is
      // showing now.
      _sex = value;
      ChangeCharacter(CharacterShow.instance.CurShowEleNum);

    }
  }

  private bool _isSuit = true;
  private bool isSuit
  {
    get { return _isSuit; }
    set
    {
      _isSuit = value;
      if (_isSuit)
      {
        // Running the lock setter again restores the normal or half-transparent tint in place of
        // the grey used for a mismatch.
        isLock = _isLock;
      }
      else {
        img.color = new Color(0.4f, 0.4f, 0.4f, 1f);
      }
    }
  }
  void Awake()
  {

  }
  void OnEnable()
  {
    itemBtn.OnDown += BtnClick;
    CharacterShow.CurShowNumEvent += ChangeCharacter;
  }

  void OnDisable()
  {
    itemBtn.OnDown -= BtnClick;
    CharacterShow.CurShowNumEvent -= ChangeCharacter;
  }

  void BtnClick()
  {
    UISoundMgr.instance.PlayerBtnSound();
    if (isSuit)
      ClothesManager.instance.ClotheBtnClick(clothIndex);
    else {
      ClothesManager.instance.ClotheBtnClick(clothIndex, false,sex);
    }
  }
  void ChangeCharacter(int characterIndex)
  {
    // IsFemale is called with one-based character numbers, here and in ClothesManager, so the
    // zero-based event index is shifted: 0 becomes 1.
    characterIndex += 1;
  
    if (sex == (int)CommonEnums.Sex.Both || sex == (int)CommonEnums.Sex.Robot
      || (sex == (int)CommonEnums.Sex.Female && ClothesManager.instance.IsFemale(characterIndex))
      || (sex == (int)CommonEnums.Sex.Male && !ClothesManager.instance.IsFemale(characterIndex)))
    {
      isSuit = true;

    }
    else {
      isSuit = false;
    }
  }
}
