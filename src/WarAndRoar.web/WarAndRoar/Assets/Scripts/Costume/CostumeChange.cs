using UnityEngine;
using LWF;

public class CostumeChange : MonoBehaviour
{

    CharacterSpriteAnimationHelperLWF characterSpriteAnimationHelperLWF;

    // Use this for initialization
    void Start()
    {
        // Cached once in Start. The Change methods need the helper on this same GameObject, and
        // Start must have run before any of them is called.
        characterSpriteAnimationHelperLWF = GetComponent<CharacterSpriteAnimationHelperLWF>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 更换身体
    /// </summary>
    /// <param name="baseCharacterID"></param>
    public void ChangeBody(BaseCharacterID baseCharacterID)
    {

        characterSpriteAnimationHelperLWF.ReplaceCharacterBase(baseCharacterID);
    }

    /// <summary>
    /// 更换衣服
    /// </summary>
    /// <param name="clothID"></param>
    public void ChangeCloth(ClothID clothID)
    {
        // Clothes are always applied against BaseCharacterID.Dust, whatever body ChangeBody set.
        characterSpriteAnimationHelperLWF.ReplaceCharacterClothes(clothID, BaseCharacterID.Dust);
    }

    /// <summary>
    /// 更换面部
    /// </summary>
    /// <param name="faceAccessoryID"></param>
    public void ChangeFace(FaceAccessoryID faceAccessoryID)
    {
        characterSpriteAnimationHelperLWF.ReplaceCharacterFaceAccessory(faceAccessoryID);
    }

    /// <summary>
    /// 更换头饰
    /// </summary>
    /// <param name="headAccessoryID"></param>
    public void ChangeHead(HeadAccessoryID headAccessoryID)
    {
        characterSpriteAnimationHelperLWF.ReplaceCharacterHeadAccessory(headAccessoryID);
    }
}
