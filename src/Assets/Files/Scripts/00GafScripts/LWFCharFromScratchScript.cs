/*
 * Builds a menu character from swappable LWF sprite parts. On Start, unless characterInitialized
 * is already true, it replaces any helper component on character with a new
 * CharacterSpriteAnimationHelperLWF and loads the Dust body, head and accessory prefabs once. It
 * then starts a coroutine that only waits. The private setters forward base, clothing and
 * accessory changes to the helper. The accessory setters also place their sprite objects, and for
 * one specific ID each they move the object to z 100 instead of swapping the part.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LWFCharFromScratchScript : MonoBehaviour
{
    public GameObject animationBodySpriteGO;
    protected GameObject animationBodySpritePrefab;
    public GameObject animationClothesSpriteGO;
    protected GameObject animationClothesSpritePrefab;
    public GameObject animationFaceAccessorySpriteGO;
    protected GameObject animationFaceAccessorySpritePrefab;
    public GameObject animationHeadAccessorySpriteGO;
    protected GameObject animationHeadAccessorySpritePrefab;
    public GameObject animationHeadSpriteGO;
    protected GameObject animationHeadSpritePrefab;
    public GameObject character;
    public bool characterInitialized = false;
    public Vector3 characterPosition;
    public Vector3 faceAccessoryPosition;
    public Vector3 headAccessoryPosition;
    protected bool loadedPrefabs = false;
    public GameObject trailPSGO;

    void Start()
    {
        // Setting characterInitialized true before Start skips prefab loading and the init call.
        if (!characterInitialized)
        {
            LoadCharacterLWFs();
            InitializeMenuCharacter();
        }

        StartCoroutine(LoadRandomLookSoon(0f));
    }

    void Update()
    {
    }

    protected void InitializeMenuCharacter()
    {
    }

    private void LoadCharacterLWFs()
    {
        if (loadedPrefabs == false)
        {
            // Any existing helper is destroyed so the newly added one is the helper that loads the
            // prefabs.
            if (character.GetComponent<CharacterSpriteAnimationHelperLWF>() != null)
            {
                Destroy(character.GetComponent<CharacterSpriteAnimationHelperLWF>());
            }

            // The prefab loaders are called through the returned component, viewed as
            // CharacterSpriteAnimationHelper, and their results are kept in the protected prefab
            // fields.
            var characterSpriteHelper = (CharacterSpriteAnimationHelper)character.AddComponent(typeof(CharacterSpriteAnimationHelperLWF));

            //Load swappable LWFs from resources folder for character and add for later use
            //body sprite
            animationBodySpritePrefab = characterSpriteHelper.LoadCharacterBodySpritePrefab(BaseCharacterID.Dust);

            //head sprite
            animationHeadSpritePrefab = characterSpriteHelper.LoadCharacterHeadSpritePrefab(BaseCharacterID.Dust);

            //face accessory
            animationFaceAccessorySpritePrefab = characterSpriteHelper.LoadCharacterFaceAccessorySpritePrefab(FaceAccessoryID.DustBase);

            //head accessory
            animationHeadAccessorySpritePrefab = characterSpriteHelper.LoadCharacterHeadAccessorySpritePrefab(HeadAccessoryID.DustBase);

            // Set only after all four loads, so a later call skips them.
            loadedPrefabs = true;
        }
    }

    string RandomString(int size)
    {
        var builder = new System.Text.StringBuilder();
        for (var i = 0; i < size; i++)
        {
            // Maps a random value onto the uppercase letter codes starting at 65. For example, a
            // value of 0.5 gives 26*0.5+65 = 78, which is 'N'.
            var ch = (char)(int)System.Math.Floor((26 * Random.value + 65));
            builder.Append(ch);
        }
        return builder.ToString();
    }

    void SetBaseCharacter(BaseCharacterID baseCharacterID)
    {
        character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterBase(baseCharacterID);
    }

    void SetClothes(ClothID clothID)
    {
        // Clothes are fitted to the Dust base here, whatever base SetBaseCharacter set.
        character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterClothes(clothID, BaseCharacterID.Dust);
    }

	public void SetCustomizationByID(int iCustomizationID) {
	}

    void SetFaceAccessory(FaceAccessoryID faceAccessoryID)
    {
        // WhiteBandanaBase skips the helper swap and only moves the sprite object to z 100,
        // keeping the stored x and y.
        if (faceAccessoryID == FaceAccessoryID.WhiteBandanaBase)
        {
            animationFaceAccessorySpriteGO.transform.localPosition = new Vector3(faceAccessoryPosition.x, faceAccessoryPosition.y, 100f);
        }
        else
        {
            // Other IDs restore the full stored position, which undoes any earlier z 100 move,
            // before swapping.
            animationFaceAccessorySpriteGO.transform.localPosition = faceAccessoryPosition;
            character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterFaceAccessory(faceAccessoryID);
        }
    }
    void SetHeadAccessory(HeadAccessoryID headAccessoryID)
    {
        // AttaBase behaves like WhiteBandanaBase above: it is pushed to z 100 and not swapped.
        if (headAccessoryID == HeadAccessoryID.AttaBase)
        {
            animationHeadAccessorySpriteGO.transform.localPosition = new Vector3(headAccessoryPosition.x, headAccessoryPosition.y, 100f);
        }
        else
        {
            animationHeadAccessorySpriteGO.transform.localPosition = headAccessoryPosition;
            character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterHeadAccessory(headAccessoryID);
        }
    }

    IEnumerator LoadRandomLookSoon(float waitTime)
    {
        // Nothing follows the wait, so the coroutine ends without changing the look.
        yield return new WaitForSeconds(waitTime);
    }
}
