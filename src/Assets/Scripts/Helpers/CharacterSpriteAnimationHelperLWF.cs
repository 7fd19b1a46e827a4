/*
 * Drives a layered character made of up to four LWF sprites (body, head, head accessory and face
 * accessory), and each play request sends the same frame range to every sprite that exists.
 * LoadAllAnimationInfo fills a static table once. The table maps an animation plus an optional
 * type number to a start frame and a frame count, and it also holds held-item positions for each
 * body frame. currentAnimation works as a small state machine: SetAnimationTo methods refuse some
 * transitions, and one-shot clips move to their next state through animationCompleteDelegate
 * handlers that remove themselves. Body textures can also be built by blending a clothes sheet
 * over a base sheet, and the result can be stored as a PNG under persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Setup order for each character: call LoadAllAnimationInfo once, then the Load and Initialize
/// pair for each layer, all before Start runs. Start and UpdateAnimPlaySpeed use lwfSprite and
/// lwfSpriteHead without checking them for null.
/// </summary>
public class CharacterSpriteAnimationHelperLWF : CharacterSpriteAnimationHelper
{
    /// <summary>
    /// Shared offset computed by LoadAllAnimationInfo from the first two rows of the flags file.
    /// Each instance copies it in Awake, so the table must be loaded before characters wake, or
    /// they keep Vector3.zero.
    /// </summary>
    public static Vector3 staticLWFSpriteOffset = Vector3.zero;
    /// <summary>
    /// This instance's copy of the offset. It is added to the instantiation position of every body,
    /// head and accessory sprite this helper creates, so all layers stay aligned.
    /// </summary>
    public Vector3 lwfSpriteOffset = Vector3.zero;

    /// <summary>
    /// Set from the body sprite's default tick on every UpdateRunSpeed call made while running. It
    /// is the base value that the speed-scaled tick rate multiplies.
    /// </summary>
    protected float animationTick;
    /// <summary>
    /// Body layer. Its frameNo selects the held-item position. It is the only sprite whose
    /// animationCompleteDelegate is subscribed, so its clip end is what moves the state machine
    /// forward for all layers.
    /// </summary>
    public LWFPlayerAnimatedSprite lwfSprite;
    public LWFPlayerAnimatedSprite lwfSpriteHead;
    public LWFPlayerAnimatedSprite lwfSpriteHeadAccessory;
    public LWFPlayerAnimatedSprite lwfSpriteFaceAccessory;
    /// <summary>
    /// The state the transition guards check. It is set before a clip plays, so a completion
    /// handler can confirm that the animation it waited for is still the current one.
    /// </summary>
    protected CharacterAnimations currentAnimation;
    /// <summary>
    /// Remembered by LoadCharacterBodySprite so that the deferred SetClothesSoon, and later
    /// ExportCharacterBodyClothes, know which base and cloth pair to use.
    /// </summary>
    protected BaseCharacterID myBaseCharacterID;
    protected ClothID myClothID;

    protected Queue<int> mountFrames;

    // head item positioning
    public static Dictionary<int, Vector2> itemPositions;
    protected static Vector3 defaultItemPosition = Vector3.zero;

    /// <summary>
    /// Records whether ScreenCrash or LaunchBack started the current one-shot.
    /// SetAnimationToRunningAfterCurrentAnimation uses it to call the matching reset on
    /// CharacterAnimationOP, then puts it back to none.
    /// </summary>
    protected CharacterAnimations lastSpecialAnimation = CharacterAnimations.none;

    // lwf animation data struct
    protected struct LWFAnimationInfo
    {
        public CharacterAnimations animation;
        /// <summary>
        /// With frameCount it marks the frame range [startFrame, startFrame + frameCount) that is
        /// handed to every sprite layer. The Ready randomiser picks inside this same half-open
        /// range.
        /// </summary>
        public int startFrame;
        public int frameCount;

        public LWFAnimationInfo(CharacterAnimations ani, int strt, int cnt)
        {
            animation = ani;
            startFrame = strt;
            frameCount = cnt;
        }
    }

    /// <summary>
    /// Table key. Two keys match only when both the animation and the type number are equal. A type
    /// of -1 stands for a row with no underscore suffix, such as "Run" as opposed to "Run_13".
    /// </summary>
    protected struct LWFAnimationInfoKey
    {
        public CharacterAnimations animation;
        public int animationType;

        public LWFAnimationInfoKey(CharacterAnimations ani, int type)
        {
            animation = ani;
            animationType = type;
        }
    }

    /// <summary>
    /// Static and filled once by LoadAllAnimationInfo, then shared by every instance. When the file
    /// repeats a key, the first row is kept.
    /// </summary>
    protected static Dictionary<LWFAnimationInfoKey, LWFAnimationInfo> animations;

    private bool cacheAlways = false;
    /// <summary>
    /// When true, ReplaceCharacterBaseOrClothes first looks for a cached composed PNG on disk and
    /// only blends the two sheets when no such file exists.
    /// </summary>
    private bool useCaching = true;

    /// <summary>
    /// Type number used whenever Run is played through PlayClipOnce or PlayClipLooped. The default
    /// of -1 selects the plain "Run" row. Setting it to, say, 13 selects the row "Run_13".
    /// </summary>
    public int RunType = -1;

    public CharacterAnimations GetCurrentAnimation()
    {
        return currentAnimation;
    }

    /// <summary>
    /// Must run before any clip is played and before instances wake. Otherwise the lookups fail on
    /// a null dictionary and the sprite offset stays zero.
    /// </summary>
    public static void LoadAllAnimationInfo()
    {
        // Load animaion model import parameter
        animations = new Dictionary<LWFAnimationInfoKey, LWFAnimationInfo>();
        // Layout of the flags file: rows 0 and 1 carry the x and y offsets in column 1, and every
        // later row holds a name, a start frame and a frame count, split into columns by
        // GHTool.ParseRow.
        TextAsset textAsset = (TextAsset)Resources.Load("Documents/AnimationFlags", typeof(TextAsset));
        if (textAsset == null) {
            Debug.LogError("Can't load Animation Flag File");
        }
        string text = textAsset.text;
        string[] lines = text.Split('\n');

        // load offset
        string[] cols = GHTool.ParseRow(lines[0]);
        string[] cols2 = GHTool.ParseRow(lines[1]);
        float xoffset = (float)Convert.ToDouble(cols[1]);
        float yoffset = (float)Convert.ToDouble(cols2[1]);

        // The x offset is halved and negated, then both offsets are multiplied by 0.03125 (1/32).
        // For example, an x of 64 and a y of 32 give (-32 × 1/32, 32 × 1/32) = (-1, 1, 0).
        xoffset *= -0.5f;
        float scale = 0.03125f;
        Vector3 offset = new Vector3(xoffset, yoffset, 0) * scale;
        staticLWFSpriteOffset = offset;

        for (int i = 2; i < lines.Length; i++)
        {
            string line = lines[i];
            // Blank lines are skipped, which includes the empty string that Split returns after a
            // trailing newline.
            if (line.Trim() == string.Empty)
                continue;
            cols = GHTool.ParseRow(line);
            string animationName = cols[0].Trim();
            int animationType = -1;
            // The text after the first underscore must be an integer type number, otherwise
            // Convert.ToInt32 throws. For example, "Run_13" becomes the name "Run" with type 13,
            // while a plain "Run" keeps type -1.
            if (animationName.Contains("_"))
            {
                int i2 = animationName.IndexOf('_');
                string sType = animationName.Substring(i2 + 1);
                animationType = Convert.ToInt32(sType);
                animationName = animationName.Substring(0, i2);
            }

            // A name that is not an exact, case-sensitive CharacterAnimations member is logged as
            // a warning and its row is dropped instead of stopping the load.
            object result = GetEnum(typeof(CharacterAnimations), animationName);
            if (result == null)
            {
                Debug.LogWarning(animationName + " is not found in CharacterAnimations");
                continue;
            }

            CharacterAnimations anim = (CharacterAnimations)result;
            int startFrame = Convert.ToInt32(cols[1]);
            int frameCount = Convert.ToInt32(cols[2]);
            LWFAnimationInfo info = new LWFAnimationInfo(anim, startFrame, frameCount);
            LWFAnimationInfoKey key = new LWFAnimationInfoKey(anim, animationType);
            // With duplicate keys the first row wins, because later rows with the same animation
            // and type are ignored.
            if (!animations.ContainsKey(key))
                animations.Add(key, info);
        }

        // load tracks
        string path = "Documents/TrackFlags";
        // The track file has one row per body frame: a frame index, then x and y. The same 1/32
        // scale applies, so (32, 64) is stored as (1, 2).
        textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
        if (textAsset == null)
        {
            Debug.LogError("Can't load Animation Flag File");
        }
        text = textAsset.text;
        lines = text.Split('\n');
        itemPositions = new Dictionary<int, Vector2>();
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            if (line.Trim() == string.Empty)
                continue;
            cols = GHTool.ParseRow(line);
            int ind = Convert.ToInt32(cols[0]);
            float x = (float)Convert.ToDouble(cols[1]);
            float y = (float)Convert.ToDouble(cols[2]);
            Vector2 pos = new Vector2(x, y);
            pos *= scale;
            if (!itemPositions.ContainsKey(ind))
                itemPositions.Add(ind, pos);

            if (i == 0)
            {
                defaultItemPosition = new Vector3(pos.x, pos.y, 0);
            }
        }
    }

    /// <summary>
    /// Looks up the untyped (-1) row for the animation.
    /// </summary>
    protected LWFAnimationInfo GetLWFAnimationInfo(CharacterAnimations anim)
    {
        return GetLWFAnimationInfo(anim, -1);
    }

    protected LWFAnimationInfo GetLWFAnimationInfo(CharacterAnimations anim, int animType)
    {
        LWFAnimationInfoKey key = new LWFAnimationInfoKey(anim, animType);
        LWFAnimationInfo info;
        // TryGetValue leaves info at its default when the key is missing. The caller then gets
        // startFrame 0 and frameCount 0 with no error, so a mistyped row in the file shows up only
        // as a wrong clip.
        animations.TryGetValue(key, out info);
        return info;
    }

    /// <summary>
    /// Returns the boxed enum value for an exact member name, or null. Enum.IsDefined with a string
    /// compares names only, so a numeric string such as "3" is treated as not found.
    /// </summary>
    public static object GetEnum(Type enumType, string value1)
    {
        if (!Enum.IsDefined(enumType, value1)) {
            return null;
        }
        return Enum.Parse(enumType, value1);
    }

    /// <summary>
    /// Uses the body sprite's current frame number as the key into itemPositions, so a held item
    /// follows the animation frame by frame. Frames with no track row fall back to
    /// defaultItemPosition.
    /// </summary>
    public override Vector3 GetHeldItemLocalPosition()
    {
        if (itemPositions.ContainsKey(lwfSprite.frameNo))
        {
            Vector2 pos;
            itemPositions.TryGetValue(lwfSprite.frameNo, out pos);
            return new Vector3(pos.x, pos.y, 0);
        }

        return defaultItemPosition;
    }

    /// <summary>
    /// Copies the shared offset at wake time. A later change to staticLWFSpriteOffset does not
    /// reach instances that are already awake.
    /// </summary>
    private void Awake()
    {
        lwfSpriteOffset = staticLWFSpriteOffset;
    }

    /// <summary>
    /// Begins in a looped Ready state with a randomised start frame, sets the tick rate for body
    /// and head, then forwards the body's clip-complete event to the inherited delegate.
    /// </summary>
    private void Start()
    {
        SetAnimationToReady();
        UpdateAnimPlaySpeed();
        if (lwfSprite != null)
        {
            lwfSprite.animationCompleteDelegate += CallBaseDelegate;
        }
    }

    public void SetAnimationToReady()
    {
        currentAnimation = CharacterAnimations.Ready;
        PlayClipLooped(CharacterAnimations.Ready);
    }

    /// <summary>
    /// Adapter between the sprite's two-argument completion event and the parameterless
    /// animationCompleteDelegate inherited from the base helper. It fires on every body clip end
    /// that reaches this subscription.
    /// </summary>
    public void CallBaseDelegate(int startFrame, int endFrame)
    {
        if (animationCompleteDelegate != null)
        {
            animationCompleteDelegate();
        }
    }

    /// <summary>
    /// Destroys the GameObject of each layer that is present. The fields themselves are not cleared
    /// here.
    /// </summary>
    public virtual void DestroySpriteGameObject()
    {
        if (lwfSprite != null)
        {
            Destroy(lwfSprite.gameObject);
        }
        if (lwfSpriteHead != null)
        {
            Destroy(lwfSpriteHead.gameObject);
        }
        if (lwfSpriteHeadAccessory != null)
        {
            Destroy(lwfSpriteHeadAccessory.gameObject);
        }
        if (lwfSpriteFaceAccessory != null)
        {
            Destroy(lwfSpriteFaceAccessory.gameObject);
        }
    }

    /// <summary>
    /// Loads the body prefab for the base character, then instantiates it through the overload
    /// below.
    /// </summary>
    public override GameObject LoadCharacterBodySprite(BaseCharacterID baseCharacterID, ClothID clothID, Vector3 instantiationPosition, Quaternion instantiationRotation)
    {
        GameObject animationSpritePrefab = LoadCharacterBodySpritePrefab(baseCharacterID);
        return LoadCharacterBodySprite(animationSpritePrefab, baseCharacterID, clothID, instantiationPosition, instantiationRotation);
    }

    public override GameObject LoadCharacterBodySprite(GameObject animationSpritePrefab, BaseCharacterID baseCharacterID, ClothID clothID, Vector3 instantiationPosition, Quaternion instantiationRotation)
    {
        myBaseCharacterID = baseCharacterID;

        // Shifting by lwfSpriteOffset lines up the LWF art with the position the caller asked for.
        // The head and accessory loaders add the same offset.
        instantiationPosition += lwfSpriteOffset;
        GameObject characterSprite =
                Instantiate(animationSpritePrefab, instantiationPosition, instantiationRotation) as GameObject;
        // Stored so that InitializeCharacterBodySprite can apply the clothes after one frame
        // without the caller passing them again.
        myClothID = clothID;
        return characterSprite;
    }

    public override GameObject LoadCharacterBodySpritePrefab(BaseCharacterID baseCharacterID)
    {
        // Prefab path built from the enum name, for example
        // "PrefabsCharacterAnimationLWFSprites/Dust/BodyAnimatedLWFSprite".
        return Resources.Load("PrefabsCharacterAnimationLWFSprites/" + baseCharacterID.ToString() + "/BodyAnimatedLWFSprite") as GameObject;
    }

    /// <summary>
    /// Binds the body sprite, then starts a coroutine that applies base and clothes textures one
    /// frame later. It uses the IDs saved by LoadCharacterBodySprite, so that load must come first.
    /// </summary>
    public override void InitializeCharacterBodySprite(GameObject newCharacterSprite)
    {
        lwfSprite = newCharacterSprite.GetComponent<LWFPlayerAnimatedSprite>();
        StartCoroutine(SetClothesSoon(myBaseCharacterID, myClothID));
    }

    /// <summary>
    /// The single-frame wait leaves time for the head sprite to be bound as well, since
    /// ReplaceCharacterBaseOrClothes writes to lwfSpriteHead.
    /// </summary>
    protected IEnumerator SetClothesSoon(BaseCharacterID baseCharacterID, ClothID clothID)
    {
        yield return null;
        ReplaceCharacterBaseOrClothes(baseCharacterID, clothID);
    }

    public override GameObject LoadCharacterHeadSprite(BaseCharacterID baseCharacterID, Vector3 instantiationPosition, Quaternion instantiationRotation)
    {
        GameObject animationSpritePrefab = LoadCharacterHeadSpritePrefab(baseCharacterID);
        return LoadCharacterHeadSprite(animationSpritePrefab, baseCharacterID, instantiationPosition, instantiationRotation);
    }

    /// <summary>
    /// Same pattern as the body loader but with no IDs remembered. The head texture is set later by
    /// ReplaceCharacterBase or ReplaceCharacterBaseOrClothes.
    /// </summary>
    public override GameObject LoadCharacterHeadSprite(GameObject animationSpritePrefab, BaseCharacterID baseCharacterID, Vector3 instantiationPosition, Quaternion instantiationRotation)
    {
        instantiationPosition += lwfSpriteOffset;
        GameObject characterSprite =
                Instantiate(animationSpritePrefab, instantiationPosition, instantiationRotation) as GameObject;
        return characterSprite;
    }

    public override GameObject LoadCharacterHeadSpritePrefab(BaseCharacterID baseCharacterID)
    {
        return Resources.Load("PrefabsCharacterAnimationLWFSprites/" + baseCharacterID.ToString() + "/HeadAnimatedLWFSprite") as GameObject;
    }

    /// <summary>
    /// Binds the head layer. Both lwfSprite and lwfSpriteHead must be set before Start and before
    /// any texture replacement.
    /// </summary>
    public override void InitializeCharacterHeadSprite(GameObject newCharacterSprite)
    {
        lwfSpriteHead = newCharacterSprite.GetComponent<LWFPlayerAnimatedSprite>();
    }

    /// <summary>
    /// Puts the plain base sheets, without clothes, on body and head, and updates myBaseCharacterID
    /// so that later clothes changes and exports use the new base.
    /// </summary>
    public void ReplaceCharacterBase(BaseCharacterID baseCharacterID)
    {
        myBaseCharacterID = baseCharacterID;
        lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + baseCharacterID.ToString() + "/bodyLWF_sheet", typeof(Texture)) as Texture);
        lwfSpriteHead.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + baseCharacterID.ToString() + "/headLWF_sheet", typeof(Texture)) as Texture);

        // While running, the Run loop is restarted from its table row, using RunType, right after
        // the texture change.
        if (currentAnimation == CharacterAnimations.Run)
        {
            PlayClipLooped(CharacterAnimations.Run);
        }
    }

    /// <summary>
    /// Same texture swap keyed by an NPCID name. myBaseCharacterID is left unchanged.
    /// </summary>
    public void ReplaceCharacterBase(NPCID NPC)
    {
        lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + NPC.ToString() + "/bodyLWF_sheet", typeof(Texture)) as Texture);
        lwfSpriteHead.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + NPC.ToString() + "/headLWF_sheet", typeof(Texture)) as Texture);

        if (currentAnimation == CharacterAnimations.Run)
        {
            PlayClipLooped(CharacterAnimations.Run);
        }
    }

    /// <summary>
    /// Same as the other overloads but takes the folder name as a string, so any folder under
    /// LWFSprites/Characters can be used. myBaseCharacterID is not updated.
    /// </summary>
    public void ReplaceCharacterBase(string baseCharacterID)
    {
        lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + baseCharacterID + "/bodyLWF_sheet", typeof(Texture)) as Texture);
        lwfSpriteHead.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + baseCharacterID + "/headLWF_sheet", typeof(Texture)) as Texture);

        if (currentAnimation == CharacterAnimations.Run)
        {
            PlayClipLooped(CharacterAnimations.Run);
        }
    }

    /// <summary>
    /// Composed body texture created once on first use and reused afterwards. Its size comes from
    /// the first base sheet composed, and every later blend overwrites its pixels.
    /// GetCharacterTexture2D returns this same instance, so materials given it all change together.
    /// </summary>
    private Texture2D texture2D4;
    /// <summary>
    /// Reused target for cached PNGs loaded by ReplaceCharacterClothes. Each load replaces its
    /// contents.
    /// </summary>
    private Texture2D texture2D;

    /// <summary>
    /// Builds the clothed body texture for a base and cloth pair and applies it. The head always
    /// gets the plain base head sheet, because clothes apply only to the body layer. The saved IDs
    /// are updated first so later exports match what is shown.
    /// </summary>
    public void ReplaceCharacterBaseOrClothes(BaseCharacterID baseCharacterID, ClothID clothID)
    {
        myBaseCharacterID = baseCharacterID;
        myClothID = clothID;

        if (useCaching)
        {
            // Cache file name is the base name and cloth name joined, plus "_bodyClothTex". With
            // base Dust that is persistentDataPath + "/Dust" + clothName + "_bodyClothTex".
            if (File.Exists(Application.persistentDataPath + "/" + baseCharacterID.ToString() + clothID.ToString() + "_bodyClothTex"))
            {
                byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + "/" + baseCharacterID.ToString() + clothID.ToString() + "_bodyClothTex");

                // LoadImage resizes the texture to the stored PNG's dimensions, so the 256×256
                // given to the constructor does not limit the result. Point filtering keeps the
                // pixel art sharp.
                Texture2D bodyTex = new Texture2D(256, 256, TextureFormat.ARGB32, false);
                bodyTex.LoadImage(fileData);
                bodyTex.filterMode = FilterMode.Point;
                bodyTex.anisoLevel = 1;
                bodyTex.Apply();

                lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", bodyTex);
                lwfSpriteHead.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + baseCharacterID.ToString() + "/headLWF_sheet", typeof(Texture)) as Texture);
            }
            else
            {
                // No cache file exists, so both sheets are loaded from Resources. The blend below
                // indexes the clothes pixels by the base index, so the clothes sheet needs at
                // least as many pixels as the base sheet.
                Texture2D characterBody = Resources.Load("LWFSprites/Characters/" + baseCharacterID.ToString() + "/bodyLWF_sheet", typeof(Texture2D)) as Texture2D;
                Texture2D clothesBody = Resources.Load("LWFSprites/AccessoriesClothes/" + clothID.ToString() + "/bodyLWF_sheet", typeof(Texture2D)) as Texture2D;

                Color[] pixels = characterBody.GetPixels();
                Color[] pixels2 = clothesBody.GetPixels();

                // Per-pixel rules: a transparent clothes pixel keeps the base pixel, an opaque one
                // replaces it, and a translucent clothes pixel over a translucent base also
                // replaces it. Only a translucent clothes pixel over an opaque base is blended.
                for (int i = 0; i < pixels.Length; i++)
                {
                    float alphaNew = pixels2[i].a;
                    if (alphaNew == 0)
                        continue;
                    if (alphaNew >= 1.0f)
                    {
                        pixels[i] = pixels2[i];
                        continue;
                    }

                    float alphaOld = pixels[i].a;
                    if (alphaNew < 1.0f && alphaOld < 1.0f)
                    {
                        pixels[i] = pixels2[i];
                        continue;
                    }

                    // Straight alpha blend, with the alpha taken as the larger of the two. Base
                    // (1,0,0,1) under clothes (0,0,1,0.25) gives rgb 0.25×(0,0,1) + 0.75×(1,0,0) =
                    // (0.75, 0, 0.25) and alpha 1.
                    pixels[i] = new Color(pixels2[i].r * alphaNew + pixels[i].r * (1 - alphaNew),
                                            pixels2[i].g * alphaNew + pixels[i].g * (1 - alphaNew),
                                            pixels2[i].b * alphaNew + pixels[i].b * (1 - alphaNew),
                                            alphaOld > alphaNew ? alphaOld : alphaNew);
                }

                // Allocated only on the first compose, with the base sheet's size and format.
                // Later calls reuse it.
                if (texture2D4 == null)
                {
                    MyDebug.Log("texture2D4 new init");
                    texture2D4 = new Texture2D(characterBody.width, characterBody.height, characterBody.format, false);
                }
                texture2D4.SetPixels(pixels);

                texture2D4.filterMode = FilterMode.Point;
                texture2D4.anisoLevel = 1;

                // Apply uploads the edited pixels to the GPU. Without it the material would show
                // the old contents.
                texture2D4.Apply();

                lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", (Texture)texture2D4);
                lwfSpriteHead.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + baseCharacterID.ToString() + "/headLWF_sheet", typeof(Texture)) as Texture);
            }
        }
        else
        {
            // Same blend as the cached branch, but it runs on every call because no cache lookup
            // is made when useCaching is false.
            Texture2D characterBody = Resources.Load("LWFSprites/Characters/" + baseCharacterID.ToString() + "/bodyLWF_sheet", typeof(Texture2D)) as Texture2D;
            Texture2D clothesBody = Resources.Load("LWFSprites/AccessoriesClothes/" + clothID.ToString() + "/bodyLWF_sheet", typeof(Texture2D)) as Texture2D;

            Color[] pixels = characterBody.GetPixels();
            Color[] pixels2 = clothesBody.GetPixels();

            for (int i = 0; i < pixels.Length; i++)
            {
                float alphaNew = pixels2[i].a;
                if (alphaNew == 0)
                    continue;
                if (alphaNew >= 1.0f)
                {
                    pixels[i] = pixels2[i];
                    continue;
                }

                float alphaOld = pixels[i].a;
                if (alphaNew < 1.0f && alphaOld < 1.0f)
                {
                    pixels[i] = pixels2[i];
                    continue;
                }

                pixels[i] = new Color(pixels2[i].r * alphaNew + pixels[i].r * (1 - alphaNew),
                                        pixels2[i].g * alphaNew + pixels[i].g * (1 - alphaNew),
                                        pixels2[i].b * alphaNew + pixels[i].b * (1 - alphaNew),
                                        alphaOld > alphaNew ? alphaOld : alphaNew);
            }

            if (texture2D4 == null)
            {
                MyDebug.Log("texture2D4 new init");
                texture2D4 = new Texture2D(characterBody.width, characterBody.height, characterBody.format, false);
            }
            texture2D4.SetPixels(pixels);

            texture2D4.filterMode = FilterMode.Point;
            texture2D4.anisoLevel = 1;

            texture2D4.Apply();

            lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", (Texture)texture2D4);
            lwfSpriteHead.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + baseCharacterID.ToString() + "/headLWF_sheet", typeof(Texture)) as Texture);
        }

        // Restarts the Run loop after the texture change when the character is running, as the
        // ReplaceCharacterBase overloads do.
        if (currentAnimation == CharacterAnimations.Run)
        {
            PlayClipLooped(CharacterAnimations.Run);
        }
    }

    /// <summary>
    /// Writes the texture currently on the body material to the cache for the saved base and cloth
    /// pair.
    /// </summary>
    public void ExportCharacterBodyClothes()
    {
        CacheCharacterBodyClothesTexture(myBaseCharacterID, myClothID);
    }

    protected void CacheCharacterBodyClothesTexture(BaseCharacterID baseCharacterID, ClothID clothID)
    {
        // Existing cache files are never overwritten. Call ClearTextureCache first to regenerate
        // them.
        if (File.Exists(Application.persistentDataPath + "/" + baseCharacterID.ToString() + clothID.ToString() + "_bodyClothTex"))
            return;

        // Reads back whatever is on the body material, so it exports the composed texture only
        // after ReplaceCharacterBaseOrClothes or ReplaceCharacterClothes has set one.
        Texture2D tex = lwfSprite.GetComponent<MeshRenderer>().material.GetTexture("_MainTex") as Texture2D;
        byte[] fileData = tex.EncodeToPNG();
        // FileMode.Create creates the file, or truncates one that exists. Closing the stream
        // writes out the PNG bytes.
        FileStream outputSteam = File.Open(Application.persistentDataPath + "/" + baseCharacterID.ToString() + clothID.ToString() + "_bodyClothTex", FileMode.Create);
        BinaryWriter writer = new BinaryWriter(outputSteam);
        writer.Write(fileData);
        outputSteam.Close();
    }

    /// <summary>
    /// Tries every cloth and base enum pair and deletes each matching cache file, so every composed
    /// texture is rebuilt on its next use.
    /// </summary>
    public static void ClearTextureCache()
    {
        foreach (ClothID clothID in Enum.GetValues(typeof(ClothID)))
        {
            foreach (BaseCharacterID baseCharacterID in Enum.GetValues(typeof(BaseCharacterID)))
            {
                if (File.Exists(Application.persistentDataPath + "/" + baseCharacterID.ToString() + clothID.ToString() + "_bodyClothTex"))
                {
                    File.Delete(Application.persistentDataPath + "/" + baseCharacterID.ToString() + clothID.ToString() + "_bodyClothTex");
                }
            }
        }
    }

    /// <summary>
    /// Changes only the body texture. The head is untouched, and myBaseCharacterID and myClothID
    /// are not updated. When no sprite is bound the call does nothing.
    /// </summary>
    public void ReplaceCharacterClothes(ClothID clothID, BaseCharacterID characterID = BaseCharacterID.Dust)
    {
        if (lwfSprite != null)
        {
            // The Default cloth shows the plain base sheet with no blending and no cache file.
            if (clothID == ClothID.Default)
            {
                lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + characterID.ToString() + "/bodyLWF_sheet", typeof(Texture2D)) as Texture2D);
            }
            else
            {
                // A cached PNG is loaded into the reused texture2D, so every character using this
                // helper shares that instance's current contents.
                if (File.Exists(Application.persistentDataPath + "/" + characterID.ToString() + clothID.ToString() + "_bodyClothTex"))
                {
                    byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + "/" + characterID.ToString() + clothID.ToString() + "_bodyClothTex");
                    if (texture2D == null)
                    {
                        // Initial size only. LoadImage below resizes to the PNG.
                        texture2D = new Texture2D(384, 384, TextureFormat.ARGB32, false);
                    }
                    texture2D.LoadImage(fileData);
                    texture2D.filterMode = FilterMode.Point;
                    texture2D.anisoLevel = 1;
                    texture2D.Apply();
                    lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", texture2D);
                }
                else
                {
                    // Blends with the same rules as ReplaceCharacterBaseOrClothes through
                    // GetCharacterTexture2D, which returns the shared texture2D4.
                    Texture2D newTexture = GetCharacterTexture2D(
                       Resources.Load("LWFSprites/Characters/" + characterID.ToString() + "/bodyLWF_sheet", typeof(Texture2D)) as Texture2D,
                       Resources.Load("LWFSprites/AccessoriesClothes/" + clothID.ToString() + "/bodyLWF_sheet", typeof(Texture2D)) as Texture2D);

                    lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", newTexture);

                    if (File.Exists(Application.persistentDataPath + "/" + characterID.ToString() + clothID.ToString() + "_bodyClothTex"))
                        return;

                    // After applying the texture, the composed result is written as a PNG so the
                    // next call for this pair takes the cache branch.
                    byte[] fileData = newTexture.EncodeToPNG();
                    FileStream outputSteam = File.Open(Application.persistentDataPath + "/" + characterID.ToString() + clothID.ToString() + "_bodyClothTex", FileMode.Create);
                    BinaryWriter writer = new BinaryWriter(outputSteam);
                    writer.Write(fileData);
                    outputSteam.Close();
                }
            }
        }
    }

    /// <summary>
    /// Pixel arrays from the latest GetCharacterTexture2D call. They are kept as fields and stay
    /// referenced after the call returns.
    /// </summary>
    Color[] pixels;
    Color[] pixels2;

    /// <summary>
    /// Blends clothes (second argument) over base (first argument) with the same rules as
    /// ReplaceCharacterBaseOrClothes. It returns the shared texture2D4 rather than a new texture,
    /// so its result changes on the next call.
    /// </summary>
    public Texture2D GetCharacterTexture2D(Texture2D texture2D2, Texture2D texture2D3)
    {
        pixels = texture2D2.GetPixels(); // characterBody BASE TEX
        pixels2 = texture2D3.GetPixels(); // Clothes TEX
        for (int i = 0; i < pixels.Length; i++)
        {
            float alphaNew = pixels2[i].a;
            if (alphaNew == 0)
                continue;
            if (alphaNew >= 1.0f)
            {
                pixels[i] = pixels2[i];
                continue;
            }

            float alphaOld = pixels[i].a;
            if (alphaNew < 1.0f && alphaOld < 1.0f)
            {
                pixels[i] = pixels2[i];
                continue;
            }

            pixels[i] = new Color(pixels2[i].r * alphaNew + pixels[i].r * (1 - alphaNew),
                                    pixels2[i].g * alphaNew + pixels[i].g * (1 - alphaNew),
                                    pixels2[i].b * alphaNew + pixels[i].b * (1 - alphaNew),
                                    alphaOld > alphaNew ? alphaOld : alphaNew);
        }

        // The shared target is created only on the first call, with the first base sheet's size
        // and format.
        if (texture2D4 == null)
        {
            texture2D4 = new Texture2D(texture2D2.width, texture2D2.height, texture2D2.format, false);
        }
        texture2D4.SetPixels(pixels);

        texture2D4.filterMode = FilterMode.Point;
        texture2D4.anisoLevel = 1;

        texture2D4.Apply();

        return texture2D4;
    }

    /// <summary>
    /// Puts the clothes sheet into the material's _ClothTex property and leaves _MainTex unchanged.
    /// Whether it shows depends on the body material's shader.
    /// </summary>
    public void ReplaceCharacterClothes(string clothID)
    {
        if (lwfSprite != null)
        {
            lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_ClothTex", Resources.Load("LWFSprites/AccessoriesClothes/" + clothID + "/bodyLWF_sheet", typeof(Texture)) as Texture);
        }
    }

    /// <summary>
    /// Same load-then-instantiate pattern as the body and head. The prefab path is
    /// "PrefabsHeadAccessory/" followed by the enum name and "AnimatedLWFSprite".
    /// </summary>
    public override GameObject LoadCharacterHeadAccessorySprite(HeadAccessoryID headAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation)
    {
        GameObject animationSpritePrefab = LoadCharacterHeadAccessorySpritePrefab(headAccessoryID);
        return LoadCharacterHeadAccessorySprite(animationSpritePrefab, headAccessoryID, instantiationPosition, instantiationRotation);
    }

    public override GameObject LoadCharacterHeadAccessorySprite(GameObject animationSpritePrefab, HeadAccessoryID headAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation)
    {
        // The same offset as the other layers keeps the accessory on top of the head.
        instantiationPosition += lwfSpriteOffset;
        GameObject characterSprite =
                Instantiate(animationSpritePrefab, instantiationPosition, instantiationRotation) as GameObject;
        return characterSprite;
    }

    public override GameObject LoadCharacterHeadAccessorySpritePrefab(HeadAccessoryID headAccessoryID)
    {
        return Resources.Load("PrefabsHeadAccessory/" + headAccessoryID.ToString() + "AnimatedLWFSprite") as GameObject;
    }

    /// <summary>
    /// Binds the head accessory layer. Play calls and tick-rate updates skip it while it is null.
    /// </summary>
    public override void InitializeCharacterHeadAccessorySprite(GameObject newCharacterSprite)
    {
        lwfSpriteHeadAccessory = newCharacterSprite.GetComponent<LWFPlayerAnimatedSprite>();
    }

    /// <summary>
    /// Swaps only the accessory sheet and returns its GameObject. It returns null when no head
    /// accessory sprite has been bound.
    /// </summary>
    public GameObject ReplaceCharacterHeadAccessory(HeadAccessoryID headAccessoryID)
    {
        if (lwfSpriteHeadAccessory == null)
        {
            return null;
        }
        lwfSpriteHeadAccessory.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/AccessoriesHead/" + headAccessoryID.ToString() + "/accessoryHeadLWF_sheet", typeof(Texture)) as Texture);
        return lwfSpriteHeadAccessory.gameObject;
    }

    /// <summary>
    /// Face accessory counterpart of the head accessory loader.
    /// </summary>
    public override GameObject LoadCharacterFaceAccessorySprite(FaceAccessoryID faceAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation)
    {
        GameObject animationSpritePrefab = LoadCharacterFaceAccessorySpritePrefab(faceAccessoryID);
        return LoadCharacterFaceAccessorySprite(animationSpritePrefab, faceAccessoryID, instantiationPosition, instantiationRotation);
    }

    public override GameObject LoadCharacterFaceAccessorySprite(GameObject animationSpritePrefab, FaceAccessoryID faceAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation)
    {
        // Offset applied as for every other layer.
        instantiationPosition += lwfSpriteOffset;
        GameObject characterSprite =
                Instantiate(animationSpritePrefab, instantiationPosition, instantiationRotation) as GameObject;
        return characterSprite;
    }

    public override GameObject LoadCharacterFaceAccessorySpritePrefab(FaceAccessoryID faceAccessoryID)
    {
        return Resources.Load("PrefabsFaceAccessory/" + faceAccessoryID.ToString() + "AnimatedLWFSprite") as GameObject;
    }

    /// <summary>
    /// Binds the face accessory layer. A null layer is skipped by play calls.
    /// </summary>
    public override void InitializeCharacterFaceAccessorySprite(GameObject newCharacterSprite)
    {
        lwfSpriteFaceAccessory = newCharacterSprite.GetComponent<LWFPlayerAnimatedSprite>();
    }

    /// <summary>
    /// Returns null when no face accessory sprite is bound. Otherwise it swaps that sprite's sheet
    /// and returns its GameObject.
    /// </summary>
    public GameObject ReplaceCharacterFaceAccessory(FaceAccessoryID faceAccessoryID)
    {
        if (lwfSpriteFaceAccessory == null)
        {
            return null;
        }
        lwfSpriteFaceAccessory.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/AccessoriesFace/" + faceAccessoryID.ToString() + "/accessoryFaceLWF_sheet", typeof(Texture)) as Texture);
        return lwfSpriteFaceAccessory.gameObject;
    }

    /// <summary>
    /// True only when all four layers exist and report initialized, so a character without one of
    /// the accessory layers never counts as loaded here.
    /// </summary>
    public override bool IsLoaded()
    {
        return lwfSprite != null
                && lwfSprite.IsInitialized()
                && lwfSpriteFaceAccessory != null
                && lwfSpriteFaceAccessory.IsInitialized()
                && lwfSpriteHead != null
                && lwfSpriteHead.IsInitialized()
                && lwfSpriteHeadAccessory != null
                && lwfSpriteHeadAccessory.IsInitialized();
    }

    /// <summary>
    /// While running, the tick rate is scaled by topSpeed / currentSpeed and capped at tick /
    /// minimumRunPercentage. In every other state a fixed 0.018 is used. The value set on the
    /// sprites is returned.
    /// </summary>
    public override float UpdateRunSpeed(float currentSpeed, float topSpeed, float minimumRunPercentage)
    {
        if (currentAnimation == CharacterAnimations.Run)
        {
            animationTick = lwfSprite.GetDefaultTick();
            // With a default tick of 0.02 and topSpeed 10: currentSpeed 5 gives 0.04. With
            // minimumRunPercentage 0.25 the cap is 0.08, so currentSpeed 2 (giving 0.1) is clamped
            // to 0.08. A currentSpeed of 0 gives infinity in float arithmetic, and that is clamped
            // to the cap as well.
            float newTickRate = (topSpeed / currentSpeed) * animationTick;
            if (newTickRate > animationTick * (1 / minimumRunPercentage))
            {
                newTickRate = animationTick * (1 / minimumRunPercentage);
            }
            lwfSprite.SetTickRate(newTickRate);
            lwfSpriteHead.SetTickRate(newTickRate);
            if (lwfSpriteHeadAccessory != null)
            {
                lwfSpriteHeadAccessory.SetTickRate(newTickRate);
            }
            if (lwfSpriteFaceAccessory != null)
            {
                lwfSpriteFaceAccessory.SetTickRate(newTickRate);
            }
            return newTickRate;
        }
        else
        {
            // Body and head are always updated, while accessory layers are updated only when
            // present.
            lwfSprite.SetTickRate(0.018f);
            lwfSpriteHead.SetTickRate(0.018f);
            if (lwfSpriteHeadAccessory != null)
            {
                lwfSpriteHeadAccessory.SetTickRate(0.018f);
            }
            if (lwfSpriteFaceAccessory != null)
            {
                lwfSpriteFaceAccessory.SetTickRate(0.018f);
            }
            return 0.018f;
        }

    }

    /// <summary>
    /// Called from Start. It sets 1/200 = 0.005 on body and head only, and UpdateRunSpeed changes
    /// the rate later.
    /// </summary>
    private void UpdateAnimPlaySpeed()
    {
        lwfSprite.SetTickRate(1f / 200f);
        lwfSpriteHead.SetTickRate(1f / 200f);
    }

    /// <summary>
    /// Each completion handler first removes itself so it fires once. It then acts only if the
    /// state that subscribed it is still current, because another animation may have started before
    /// the clip ended.
    /// </summary>
    public void SetToFallingAfterCrest(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToFallingAfterCrest;

        if (currentAnimation != CharacterAnimations.CrestJump)
        {
            return;
        }

        // The fall loop continues until a landing call such as SetAnimationToEndJump changes the
        // state.
        currentAnimation = CharacterAnimations.FallJump;
        PlayClipLooped(CharacterAnimations.FallJump);
    }

    /// <summary>
    /// Subscribed by SetAnimationToStartDoubleJump. It moves to a looped fall only if the double
    /// jump is still the current state.
    /// </summary>
    public void SetToFallingAfterDoubleJump(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToFallingAfterDoubleJump;

        if (currentAnimation != CharacterAnimations.StartDoubleJump)
        {
            return;
        }

        currentAnimation = CharacterAnimations.FallJump;
        PlayClipLooped(CharacterAnimations.FallJump);
    }

    /// <summary>
    /// Shared by hard and soft landings. Either one returns to the Run loop when its clip ends.
    /// </summary>
    public void SetToRunningAfterLanding(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToRunningAfterLanding;

        if (currentAnimation != CharacterAnimations.EndJump
            && currentAnimation != CharacterAnimations.SoftEndJump)
        {
            return;
        }

        currentAnimation = CharacterAnimations.Run;
        PlayClipLooped(CharacterAnimations.Run);
    }

    /// <summary>
    /// Second half of the Ready to Run change. RunStart plays once and this handler starts the Run
    /// loop.
    /// </summary>
    public void SetToRunningAfterRunStart(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToRunningAfterRunStart;

        if (currentAnimation != CharacterAnimations.RunStart)
        {
            return;
        }

        currentAnimation = CharacterAnimations.Run;
        PlayClipLooped(CharacterAnimations.Run);
    }

    /// <summary>
    /// Subscribed when a cast starts from the ground. The character runs again after the cast clip
    /// ends.
    /// </summary>
    public void SetToRunningAfterCast(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToRunningAfterCast;

        if (currentAnimation != CharacterAnimations.Cast)
        {
            return;
        }

        currentAnimation = CharacterAnimations.Run;
        PlayClipLooped(CharacterAnimations.Run);
    }

    /// <summary>
    /// Used for casts started in the air. If the CharacterController is grounded by the time the
    /// clip ends, Run is chosen whatever the current state is. Otherwise FallJump plays once, not
    /// looped, but only if Cast is still current.
    /// </summary>
    public void SetToFallAfterCast(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToFallAfterCast;

        if (GetComponent<CharacterController>().isGrounded)
        {
            currentAnimation = CharacterAnimations.Run;
            PlayClipLooped(CharacterAnimations.Run);
            return;
        }

        if (currentAnimation != CharacterAnimations.Cast)
        {
            return;
        }

        currentAnimation = CharacterAnimations.FallJump;
        PlayClipOnce(CharacterAnimations.FallJump);
    }

    /// <summary>
    /// The placing flow sets currentAnimation to the loop state at once and plays the lead-in clip
    /// first. This handler starts the loop without a state check.
    /// </summary>
    public void SetToFirstPlaceLoop(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToFirstPlaceLoop;
        PlayClipLooped(CharacterAnimations.FirstPlaceLoop);
    }

    public void SetToSecondPlaceLoop(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToSecondPlaceLoop;
        PlayClipLooped(CharacterAnimations.SecondPlaceLoop);
    }

    public void SetToThirdPlaceLoop(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToThirdPlaceLoop;
        PlayClipLooped(CharacterAnimations.ThirdPlaceLoop);
    }

    public void SetToFourthPlaceLoop(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToFourthPlaceLoop;
        PlayClipLooped(CharacterAnimations.FourthPlaceLoop);
    }

    /// <summary>
    /// Delays the Run change until the body sprite is ready. Calling SetAnimationToRun earlier
    /// could reach a sprite that has not finished initializing.
    /// </summary>
    public void SetToRunOnStart()
    {
        StartCoroutine(SetRunningAfterInitialized());
    }

    /// <summary>
    /// Polls every 0.2 s until the body sprite is initialized, then waits another 0.2 s before
    /// switching to Run, which starts with RunStart when the state is still Ready.
    /// </summary>
    protected IEnumerator SetRunningAfterInitialized()
    {
        while (!lwfSprite.IsInitialized())
        {
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.2f);

        SetAnimationToRun();
    }

    /// <summary>
    /// Hides the character off screen until standing has started, then puts it back at the given
    /// local position.
    /// </summary>
    public void HideThenSetToStandOnStart(Vector3 originalLocalPos)
    {
        StartCoroutine(SetStandingAfterInitialized(originalLocalPos, true));
    }

    public void SetToStandOnStart()
    {
        StartCoroutine(SetStandingAfterInitialized(Vector3.zero, false));
    }

    /// <summary>
    /// The current local position is read as the argument before the coroutine moves the transform
    /// off screen, so it is the position that gets restored.
    /// </summary>
    public void HideThenSetToStandOnStart()
    {
        StartCoroutine(SetStandingAfterInitialized(gameObject.transform.localPosition, true));
    }

    /// <summary>
    /// When hide is true the transform sits at GHConst.POS_OFF_SCREEN for the whole wait. It is
    /// restored 0.1 s after Standing starts.
    /// </summary>
    protected IEnumerator SetStandingAfterInitialized(Vector3 originalLocalPos, bool hide)
    {
        if (hide)
        {
            transform.localPosition = GHConst.POS_OFF_SCREEN;
        }
        while (!lwfSprite.IsInitialized())
        {
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.2f);

        SetAnimationToStanding();

        yield return new WaitForSeconds(0.1f);

        if (hide)
        {
            transform.localPosition = originalLocalPos;
        }
    }

    /// <summary>
    /// Forces the Run loop regardless of the current state, with no transition guards.
    /// </summary>
    public void ResetRun()
    {
        currentAnimation = CharacterAnimations.Run;
        PlayClipLooped(CharacterAnimations.Run);
    }

    /// <summary>
    /// From Ready this starts RunStart, and its handler then starts the loop. States that already
    /// run, land, start running or cast are left alone so their own handlers finish. Any other
    /// state switches straight to the Run loop.
    /// </summary>
    public override void SetAnimationToRun()
    {
        if (currentAnimation == CharacterAnimations.Ready)
        {
            currentAnimation = CharacterAnimations.RunStart;
            PlayClipOnce(CharacterAnimations.RunStart);
            lwfSprite.animationCompleteDelegate += SetToRunningAfterRunStart;
        }

        if (currentAnimation != CharacterAnimations.Run
            && currentAnimation != CharacterAnimations.EndJump
            && currentAnimation != CharacterAnimations.SoftEndJump
            && currentAnimation != CharacterAnimations.Ready
            && currentAnimation != CharacterAnimations.RunStart
            && currentAnimation != CharacterAnimations.Cast)
        {
            currentAnimation = CharacterAnimations.Run;
            PlayClipLooped(CharacterAnimations.Run);
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Plays a specific Run type on every layer without changing currentAnimation. If the table has
    /// no row for that type, the sprites get frame 0 with a count of 0.
    /// </summary>
    public override void SetAnimationToRun(int iRunType)
    {
        LWFAnimationInfo info = GetLWFAnimationInfo(CharacterAnimations.Run, iRunType);
        if (lwfSprite != null)
            lwfSprite.PlayLoopedClip(info.startFrame, info.frameCount);
        if (lwfSpriteHead != null)
            lwfSpriteHead.PlayLoopedClip(info.startFrame, info.frameCount);
        if (lwfSpriteHeadAccessory != null)
            lwfSpriteHeadAccessory.PlayLoopedClip(info.startFrame, info.frameCount);
        if (lwfSpriteFaceAccessory != null)
            lwfSpriteFaceAccessory.PlayLoopedClip(info.startFrame, info.frameCount);
    }

    public override void SetAnimationToSuperDash()
    {
        // Picks Run type 13 or 9 with equal chance (Random.value ≥ 0.5), while the state becomes
        // SuperDash instead of Run.
        LWFAnimationInfo info = GetLWFAnimationInfo(CharacterAnimations.Run, UnityEngine.Random.value >= 0.5f ? 13 : 9);
        currentAnimation = CharacterAnimations.SuperDash;
        if (lwfSprite != null)
            lwfSprite.PlayLoopedClip(info.startFrame, info.frameCount);
        if (lwfSpriteHead != null)
            lwfSpriteHead.PlayLoopedClip(info.startFrame, info.frameCount);
        if (lwfSpriteHeadAccessory != null)
            lwfSpriteHeadAccessory.PlayLoopedClip(info.startFrame, info.frameCount);
        if (lwfSpriteFaceAccessory != null)
            lwfSpriteFaceAccessory.PlayLoopedClip(info.startFrame, info.frameCount);
    }

    /// <summary>
    /// A jump is ignored during a cast, a tied run or a slither, so those clips are not cut off.
    /// </summary>
    public override void SetAnimationToStartJump()
    {
        if (currentAnimation == CharacterAnimations.Cast)
        {
            return;
        }
        if (currentAnimation == CharacterAnimations.TiedRun)
        {
            return;
        }
        if (currentAnimation == CharacterAnimations.Slither)
        {
            return;
        }

        currentAnimation = CharacterAnimations.StartJump;
        PlayClipOnce(CharacterAnimations.StartJump);
    }

    /// <summary>
    /// Guards against restarting itself and ignores tied, dog and slither states. Otherwise it
    /// plays once and chains to FallJump through SetToFallingAfterCrest.
    /// </summary>
    public override void SetAnimationToCrestJump()
    {
        if (currentAnimation == CharacterAnimations.CrestJump)
        {
            return;
        }

        if (currentAnimation == CharacterAnimations.TiedRun || currentAnimation == CharacterAnimations.DogRun)
        {
            return;
        }

        if (currentAnimation == CharacterAnimations.Slither)
        {
            return;
        }
        currentAnimation = CharacterAnimations.CrestJump;
        PlayClipOnce(CharacterAnimations.CrestJump);
        lwfSprite.animationCompleteDelegate += SetToFallingAfterCrest;
    }

    /// <summary>
    /// Ignored when already falling, during a cast, and during Ready or RunStart, so a character
    /// that has not started running does not go into a fall pose.
    /// </summary>
    public override void SetAnimationToFallJump()
    {
        if (currentAnimation == CharacterAnimations.FallJump)
        {
            return;
        }

        if (currentAnimation == CharacterAnimations.Cast)
        {
            return;
        }

        if (currentAnimation == CharacterAnimations.Ready || currentAnimation == CharacterAnimations.RunStart)
        {
            return;
        }

        currentAnimation = CharacterAnimations.FallJump;
        PlayClipLooped(CharacterAnimations.FallJump);
    }

    public override void SetAnimationToFartAttack()
    {
        currentAnimation = CharacterAnimations.FartAttack;
        PlayClipLooped(CharacterAnimations.FartAttack);
    }

    /// <summary>
    /// A hard landing is ignored while already landing, before running has started, during
    /// StartJump, and during a cast. Otherwise it plays once and then returns to Run.
    /// </summary>
    public override void SetAnimationToEndJump()
    {
        if (currentAnimation == CharacterAnimations.EndJump)
        {
            return;
        }

        if (currentAnimation == CharacterAnimations.Ready || currentAnimation == CharacterAnimations.RunStart || currentAnimation == CharacterAnimations.StartJump)
        {
            return;
        }

        if (currentAnimation == CharacterAnimations.Cast)
        {
            return;
        }

        currentAnimation = CharacterAnimations.EndJump;
        PlayClipOnce(CharacterAnimations.EndJump);
        lwfSprite.animationCompleteDelegate += SetToRunningAfterLanding;
    }

    /// <summary>
    /// Unlike the hard landing, a soft landing is allowed during StartJump. It chains back to Run
    /// the same way.
    /// </summary>
    public override void SetAnimationToSoftEndJump()
    {
        if (currentAnimation == CharacterAnimations.SoftEndJump)
        {
            return;
        }

        if (currentAnimation == CharacterAnimations.Cast)
        {
            return;
        }

        if (currentAnimation == CharacterAnimations.Ready || currentAnimation == CharacterAnimations.RunStart)
        {
            return;
        }

        currentAnimation = CharacterAnimations.SoftEndJump;
        PlayClipOnce(CharacterAnimations.SoftEndJump);
        lwfSprite.animationCompleteDelegate += SetToRunningAfterLanding;
    }

    /// <summary>
    /// Sends the Mounted row's start frame with a frame count of 0 to every layer. Casting blocks
    /// it.
    /// </summary>
    public override void SetAnimationToMounted()
    {
        if (currentAnimation == CharacterAnimations.Cast)
        {
            return;
        }

        currentAnimation = CharacterAnimations.Mounted;
        LWFAnimationInfo info = GetLWFAnimationInfo(CharacterAnimations.Mounted);
        lwfSprite.PlayClipOnce(info.startFrame, 0);
        if (lwfSpriteHead != null)
        {
            lwfSpriteHead.PlayClipOnce(info.startFrame, 0);
        }
        if (lwfSpriteHeadAccessory != null)
        {
            lwfSpriteHeadAccessory.PlayClipOnce(info.startFrame, 0);
        }
        if (lwfSpriteFaceAccessory != null)
        {
            lwfSpriteFaceAccessory.PlayClipOnce(info.startFrame, 0);
        }
    }

    /// <summary>
    /// Plays once, then SetToFallingAfterDoubleJump moves to the fall loop. A cast blocks it.
    /// </summary>
    public override void SetAnimationToStartDoubleJump()
    {
        if (currentAnimation == CharacterAnimations.Cast)
        {
            return;
        }

        currentAnimation = CharacterAnimations.StartDoubleJump;
        PlayClipOnce(CharacterAnimations.StartDoubleJump);
        lwfSprite.animationCompleteDelegate += SetToFallingAfterDoubleJump;
    }

    public override void SetAnimationToIdle()
    {
    }

    /// <summary>
    /// The state is set to the loop at once while the lead-in clip plays. A repeat call while
    /// already in the loop state is ignored, so the lead-in is not replayed.
    /// </summary>
    public override void SetAnimationToFirstPlaceLoop()
    {
        if (currentAnimation == CharacterAnimations.FirstPlaceLoop)
        {
            return;
        }

        currentAnimation = CharacterAnimations.FirstPlaceLoop;
        PlayClipOnce(CharacterAnimations.FirstPlaceLoopStart);
        lwfSprite.animationCompleteDelegate += SetToFirstPlaceLoop;
    }

    /// <summary>
    /// Same lead-in then loop pattern as first place.
    /// </summary>
    public override void SetAnimationToSecondPlaceLoop()
    {
        if (currentAnimation == CharacterAnimations.SecondPlaceLoop)
        {
            return;
        }

        currentAnimation = CharacterAnimations.SecondPlaceLoop;
        PlayClipOnce(CharacterAnimations.SecondPlaceLoopStart);
        lwfSprite.animationCompleteDelegate += SetToSecondPlaceLoop;
    }

    /// <summary>
    /// Same lead-in then loop pattern for third place.
    /// </summary>
    public override void SetAnimationToThirdPlaceLoop()
    {
        if (currentAnimation == CharacterAnimations.ThirdPlaceLoop)
        {
            return;
        }

        currentAnimation = CharacterAnimations.ThirdPlaceLoop;
        PlayClipOnce(CharacterAnimations.ThirdPlaceLoopStart);
        lwfSprite.animationCompleteDelegate += SetToThirdPlaceLoop;
    }

    /// <summary>
    /// Same lead-in then loop pattern for fourth place.
    /// </summary>
    public override void SetAnimationToFourthPlaceLoop()
    {
        if (currentAnimation == CharacterAnimations.FourthPlaceLoop)
        {
            return;
        }

        currentAnimation = CharacterAnimations.FourthPlaceLoop;
        PlayClipOnce(CharacterAnimations.FourthPlaceLoopStart);
        lwfSprite.animationCompleteDelegate += SetToFourthPlaceLoop;
    }

    /// <summary>
    /// Looped, and ignored when already playing, so the loop is not restarted from its first frame.
    /// </summary>
    public override void SetAnimationToItemRun()
    {
        if (currentAnimation == CharacterAnimations.ItemRun)
        {
            return;
        }

        currentAnimation = CharacterAnimations.ItemRun;
        PlayClipLooped(CharacterAnimations.ItemRun);
    }

    /// <summary>
    /// Plays once with no follow-up handler. The next state has to be set by the caller.
    /// </summary>
    public override void SetAnimationToItemCrestJump()
    {
        currentAnimation = CharacterAnimations.ItemCrestJump;
        PlayClipOnce(CharacterAnimations.ItemCrestJump);
    }

    /// <summary>
    /// A cast starts only from Run, a landing or FallJump. The handler it subscribes decides what
    /// comes next: Run after a ground cast, and a grounded check after an air cast. Calls in any
    /// other state are ignored.
    /// </summary>
    public override void SetAnimationToCast()
    {
        if (currentAnimation == CharacterAnimations.Run || currentAnimation == CharacterAnimations.SoftEndJump || currentAnimation == CharacterAnimations.EndJump)
        {
            currentAnimation = CharacterAnimations.Cast;
            PlayClipOnce(CharacterAnimations.Cast);
            lwfSprite.animationCompleteDelegate += SetToRunningAfterCast;
        }
        else if (currentAnimation == CharacterAnimations.FallJump)
        {
            currentAnimation = CharacterAnimations.Cast;
            PlayClipOnce(CharacterAnimations.Cast);
            lwfSprite.animationCompleteDelegate += SetToFallAfterCast;
        }
    }

    /// <summary>
    /// Returns true for exactly the states from which SetAnimationToCast would start a cast, so
    /// callers can check before casting.
    /// </summary>
    public bool GetSkillEnable()
    {
        Debug.Log("Lwf Character Sprite Anim : " + currentAnimation.ToString());
        if (currentAnimation == CharacterAnimations.Run
            || currentAnimation == CharacterAnimations.SoftEndJump
            || currentAnimation == CharacterAnimations.EndJump)
        {
            return true;
        }
        else if (currentAnimation == CharacterAnimations.FallJump)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Forces the standing loop with no guards. SetStandingAfterInitialized uses it once the sprite
    /// is ready.
    /// </summary>
    public override void SetAnimationToStanding()
    {
        currentAnimation = CharacterAnimations.Standing;
        PlayClipLooped(CharacterAnimations.Standing);
    }

    /// <summary>
    /// Expression clips are looped and override any state, with no guards and no follow-up handler.
    /// </summary>
    public override void SetAnimationToExpressionDeath()
    {
        currentAnimation = CharacterAnimations.ExpressionDeath;
        PlayClipLooped(CharacterAnimations.ExpressionDeath);
    }

    public override void SetAnimationToExpressionItem()
    {
        currentAnimation = CharacterAnimations.ExpressionItem;
        PlayClipLooped(CharacterAnimations.ExpressionItem);
    }

    public override void SetAnimationToExpressionMount()
    {
        currentAnimation = CharacterAnimations.ExpressionMount;
        PlayClipLooped(CharacterAnimations.ExpressionMount);
    }

    public override void SetAnimationToExpressionNormal()
    {
        currentAnimation = CharacterAnimations.ExpressionNormal;
        PlayClipLooped(CharacterAnimations.ExpressionNormal);
    }

    /// <summary>
    /// Looped, and ignored when already active so the loop is not restarted.
    /// </summary>
    public override void SetAnimationToHoverBoard()
    {
        if (currentAnimation == CharacterAnimations.HoverBoard)
        {
            return;
        }
        currentAnimation = CharacterAnimations.HoverBoard;
        PlayClipLooped(CharacterAnimations.HoverBoard);
    }

    /// <summary>
    /// Looped tied run. While it is active, SetAnimationToStartJump and SetAnimationToCrestJump are
    /// ignored.
    /// </summary>
    public override void SetAniamtionToTiedRun()
    {
        if (currentAnimation == CharacterAnimations.TiedRun)
        {
            return;
        }
        currentAnimation = CharacterAnimations.TiedRun;
        PlayClipLooped(CharacterAnimations.TiedRun);
    }

    /// <summary>
    /// Always restarts the one-shot tied jump, with no follow-up handler.
    /// </summary>
    public override void SetAnimationToTiedJump()
    {
        currentAnimation = CharacterAnimations.TiedJump;
        PlayClipOnce(CharacterAnimations.TiedJump);
    }

    /// <summary>
    /// While Slither is active, the jump and crest calls are ignored.
    /// </summary>
    public override void SetAnimationToSlitherRun()
    {
        if (currentAnimation == CharacterAnimations.Slither)
        {
            return;
        }
        currentAnimation = CharacterAnimations.Slither;
        PlayClipLooped(CharacterAnimations.Slither);
    }

    /// <summary>
    /// A jump during a slither keeps the slither loop instead of playing a separate jump clip.
    /// </summary>
    public override void SetAnimationToSlitherJump()
    {
        if (currentAnimation == CharacterAnimations.Slither)
        {
            return;
        }

        currentAnimation = CharacterAnimations.Slither;
        PlayClipLooped(CharacterAnimations.Slither);
    }

    /// <summary>
    /// The state is recorded as DogRun, but the frames come from Run type 10, played through
    /// SetAnimationToRun(int) on every layer.
    /// </summary>
    public override void SetAniamtionToDogRun()
    {
        if (currentAnimation == CharacterAnimations.DogRun)
        {
            return;
        }
        currentAnimation = CharacterAnimations.DogRun;
        SetAnimationToRun(10);
    }

    /// <summary>
    /// A dog jump keeps the dog run frames and always restarts them.
    /// </summary>
    public override void SetAnimationToDogJump()
    {
        currentAnimation = CharacterAnimations.DogRun;
        SetAnimationToRun(10);
    }

    /// <summary>
    /// Looped and ignored when already active.
    /// </summary>
    public override void SetAnimationToGooWalk()
    {
        if (currentAnimation == CharacterAnimations.GooWalk)
        {
            return;
        }
        currentAnimation = CharacterAnimations.GooWalk;
        PlayClipLooped(CharacterAnimations.GooWalk);
    }

    /// <summary>
    /// Looped and ignored when already active.
    /// </summary>
    public override void SetAnimationToGooWalkDiagonal()
    {
        if (currentAnimation == CharacterAnimations.GooWalkDiagonal)
        {
            return;
        }
        currentAnimation = CharacterAnimations.GooWalkDiagonal;
        PlayClipLooped(CharacterAnimations.GooWalkDiagonal);
    }

    /// <summary>
    /// Plays once and stays on its last state until a caller sets another animation.
    /// </summary>
    public override void SetAnimationToCrushed()
    {
        currentAnimation = CharacterAnimations.Crushed;
        PlayClipOnce(CharacterAnimations.Crushed);
    }

    /// <summary>
    /// The type number is passed straight through, so the row "HeadTap_&lt;iType&gt;" is looked up.
    /// A missing row plays frame 0 with a count of 0.
    /// </summary>
    public override void SetAnimationToHeadTap(int iType)
    {
        currentAnimation = CharacterAnimations.HeadTap;
        PlayClipOnce(CharacterAnimations.HeadTap, iType);
    }

    /// <summary>
    /// Looks up the typed row "HeadTapAnim_&lt;iType&gt;" and plays it once.
    /// </summary>
    public override void SetAnimationToHeadTapAnim(int iType)
    {
        currentAnimation = CharacterAnimations.HeadTapAnim;
        PlayClipOnce(CharacterAnimations.HeadTapAnim, iType);
        if (iType == 1) // double jump
        {
        }
        else if (iType == 2) // star high jump
        {
        }
    }

    /// <summary>
    /// Typed one-shot, looked up as "BodyTap_&lt;iType&gt;".
    /// </summary>
    public override void SetAnimationToBodyTap(int iType)
    {
        currentAnimation = CharacterAnimations.BodyTap;
        PlayClipOnce(CharacterAnimations.BodyTap, iType);
    }

    /// <summary>
    /// Typed one-shot, looked up as "BodyTapAnim_&lt;iType&gt;".
    /// </summary>
    public override void SetAnimationToBodyTapAnim(int iType)
    {
        currentAnimation = CharacterAnimations.BodyTapAnim;
        PlayClipOnce(CharacterAnimations.BodyTapAnim, iType);
        if (iType == 1) // dash
        {
        }
        else if (iType == 3) // fart
        {
        }
    }

    /// <summary>
    /// Looped and ignored when already active, so repeated hits do not restart the clip.
    /// </summary>
    public override void SetAnimationToElectrocuted()
    {
        if (currentAnimation == CharacterAnimations.Electrocuted)
        {
            return;
        }
        currentAnimation = CharacterAnimations.Electrocuted;
        PlayClipLooped(CharacterAnimations.Electrocuted);
    }

    /// <summary>
    /// Subscribes before playing, so the handler catches this clip's end and then returns to Run.
    /// </summary>
    public override void SetAnimationToOuchFoot()
    {
        lwfSprite.animationCompleteDelegate += SetAnimationToRunningAfterCurrentAnimation;
        currentAnimation = CharacterAnimations.OuchFoot;
        PlayClipOnce(CharacterAnimations.OuchFoot);
    }

    /// <summary>
    /// Same one-shot then Run pattern as OuchFoot.
    /// </summary>
    public override void SetAnimationToTripForward()
    {
        lwfSprite.animationCompleteDelegate += SetAnimationToRunningAfterCurrentAnimation;
        currentAnimation = CharacterAnimations.TripForward;
        PlayClipOnce(CharacterAnimations.TripForward);
    }

    /// <summary>
    /// Same one-shot then Run pattern.
    /// </summary>
    public override void SetAnimationToTripBackward()
    {
        lwfSprite.animationCompleteDelegate += SetAnimationToRunningAfterCurrentAnimation;
        currentAnimation = CharacterAnimations.TripBackward;
        PlayClipOnce(CharacterAnimations.TripBackward);
    }

    /// <summary>
    /// Also records ScreenCrash, so that when the clip ends the handler calls CrashIntoScreenReset
    /// before running again.
    /// </summary>
    public override void SetAnimationToScreenCrash()
    {
        lwfSprite.animationCompleteDelegate += SetAnimationToRunningAfterCurrentAnimation;
        currentAnimation = CharacterAnimations.ScreenCrash;
        lastSpecialAnimation = CharacterAnimations.ScreenCrash;
        PlayClipOnce(CharacterAnimations.ScreenCrash);
    }

    /// <summary>
    /// Records LaunchBack, so that when the clip ends LaunchOffScreenReset is called before running
    /// again.
    /// </summary>
    public override void SetAnimationToLaunchBack()
    {
        lwfSprite.animationCompleteDelegate += SetAnimationToRunningAfterCurrentAnimation;
        currentAnimation = CharacterAnimations.LaunchBack;
        lastSpecialAnimation = CharacterAnimations.LaunchBack;
        PlayClipOnce(CharacterAnimations.LaunchBack);
    }

    //For Ouch Foot, Trip Forward, Trip Backward, ScreenCrash and LaunchBack
    public void SetAnimationToRunningAfterCurrentAnimation(int startFrame, int endFrame)
    {
        // Removes itself first so it runs once for each subscription. Unlike the other handlers it
        // does not check currentAnimation, so Run is started whatever state is active when the
        // body clip ends.
        lwfSprite.animationCompleteDelegate -= SetAnimationToRunningAfterCurrentAnimation;

        if (lastSpecialAnimation == CharacterAnimations.ScreenCrash)
        {
            lastSpecialAnimation = CharacterAnimations.none;

            // CharacterAnimationOP is looked for on this GameObject first, then on the direct
            // parent. If neither has one, the reset is skipped and only the run restarts.
            var output = GetComponent<CharacterAnimationOP>();
            if (output == null && transform.parent != null)
            {
                output = transform.parent.GetComponent<CharacterAnimationOP>();
            }

            if (output != null)
            {
                output.CrashIntoScreenReset();
            }
        }
        else if (lastSpecialAnimation == CharacterAnimations.LaunchBack)
        {
            lastSpecialAnimation = CharacterAnimations.none;

            // Same lookup on self, then on the parent, for the launch reset.
            var output = GetComponent<CharacterAnimationOP>();
            if (output == null && transform.parent != null)
            {
                output = transform.parent.GetComponent<CharacterAnimationOP>();
            }

            if (output != null)
            {
                output.LaunchOffScreenReset();
            }
        }

        currentAnimation = CharacterAnimations.Run;
        PlayClipLooped(CharacterAnimations.Run);
    }

    /// <summary>
    /// Sets any state directly and plays it once or looped, without guards or completion handlers.
    /// Chained states like Cast therefore do not continue on their own when set this way.
    /// </summary>
    public void SetAnimation(CharacterAnimations anim, bool isLoop = true)
    {
        currentAnimation = anim;
        if (!isLoop)
        {
            PlayClipOnce(currentAnimation);
        }
        else
        {
            PlayClipLooped(currentAnimation);
        }

    }

    /// <summary>
    /// Uses GetAnimationType to pick the row. Only Run uses RunType; every other animation uses the
    /// untyped row.
    /// </summary>
    protected void PlayClipOnce(CharacterAnimations anim)
    {
        int animationType = GetAnimationType(myBaseCharacterID, anim);
        PlayClipOnce(anim, animationType);
    }

    /// <summary>
    /// Sends the same range to each present layer so body, head and accessories stay frame-aligned.
    /// </summary>
    protected void PlayClipOnce(CharacterAnimations anim, int animType)
    {
        LWFAnimationInfo info = GetLWFAnimationInfo(anim, animType);
        if (lwfSprite != null)
        {
            lwfSprite.PlayClipOnce(info.startFrame, info.frameCount);
        }
        if (lwfSpriteHead != null)
        {
            lwfSpriteHead.PlayClipOnce(info.startFrame, info.frameCount);
        }
        if (lwfSpriteHeadAccessory != null)
        {
            lwfSpriteHeadAccessory.PlayClipOnce(info.startFrame, info.frameCount);
        }
        if (lwfSpriteFaceAccessory != null)
        {
            lwfSpriteFaceAccessory.PlayClipOnce(info.startFrame, info.frameCount);
        }
    }

    /// <summary>
    /// Looped counterpart of PlayClipOnce, with the same type selection.
    /// </summary>
    protected void PlayClipLooped(CharacterAnimations anim)
    {
        int animationType = GetAnimationType(myBaseCharacterID, anim);
        PlayClipLooped(anim, animationType);
    }

    /// <summary>
    /// Every present layer gets the same range. Ready then also gets a random starting frame,
    /// applied the same way to every layer.
    /// </summary>
    protected void PlayClipLooped(CharacterAnimations anim, int animType)
    {
        LWFAnimationInfo info = GetLWFAnimationInfo(anim, animType);
        if (lwfSprite != null)
        {
            lwfSprite.PlayLoopedClip(info.startFrame, info.frameCount);
        }
        if (lwfSpriteHead != null)
        {
            lwfSpriteHead.PlayLoopedClip(info.startFrame, info.frameCount);
        }
        if (lwfSpriteHeadAccessory != null)
        {
            lwfSpriteHeadAccessory.PlayLoopedClip(info.startFrame, info.frameCount);
        }
        if (lwfSpriteFaceAccessory != null)
        {
            lwfSpriteFaceAccessory.PlayLoopedClip(info.startFrame, info.frameCount);
        }

        // frame randomization only for the ready anim
        if (anim == CharacterAnimations.Ready)
        {
            // Random.Range with ints excludes the upper bound, so start 40 with count 8 picks a
            // frame from 40 to 47. A count of 0 gives the start frame. All layers get the same
            // frame so they stay aligned.
            int frame = UnityEngine.Random.Range(info.startFrame, info.startFrame + info.frameCount);
            if (lwfSprite != null)
            {
                lwfSprite.SetFrameNo(frame);
            }
            if (lwfSpriteHead != null)
            {
                lwfSpriteHead.SetFrameNo(frame);
            }
            if (lwfSpriteHeadAccessory != null)
            {
                lwfSpriteHeadAccessory.SetFrameNo(frame);
            }
            if (lwfSpriteFaceAccessory != null)
            {
                lwfSpriteFaceAccessory.SetFrameNo(frame);
            }
        }
    }

    /// <summary>
    /// Only Run has a per-instance type. The base character ID is passed in but does not affect the
    /// result.
    /// </summary>
    protected int GetAnimationType(BaseCharacterID baseCharacterID, CharacterAnimations anim)
    {
        if (anim == CharacterAnimations.Run)
            return RunType;
        return -1;

    }
}
