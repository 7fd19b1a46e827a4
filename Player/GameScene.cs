// The start: GameScene (the race, PVE, PVP and the tutorial) and PVPLoadingScene, with the references their scripts dereference.
using UnityEngine;
using B = SceneBuilder;

public static partial class SceneSetups
{
    /// <summary>
    /// Registered as "GameScene" by Register. Each step can read fields of objects made by earlier
    /// steps, such as stat.countDownPre, pet.petBtn and racer, so the order of the blocks below
    /// matters.
    /// </summary>
    static void GameScene()
    {
        B.Begin();
        GameObject map = B.Add<StageLoader>(null, "Map").gameObject;
        B.Child(map.transform, "stage");
        B.Fill(map.AddComponent<CheckPointManager>(), 0);
        Camera cam = B.Add<Camera>(null, "Main Camera");
        // The MainCamera tag is what lets Camera.main return this camera.
        cam.gameObject.tag = "MainCamera";
        B.Fill(cam.gameObject.AddComponent<CameraMove_zh>(), 0);
        Camera min = B.Add<Camera>(null, "MinCamera");
        // The mini-map camera gets two MeshRenderer children, CameraBG and CameraFrame, before
        // MinCamera_zh is added and filled.
        B.Kids(min, "CameraBG:MeshRenderer", "CameraFrame:MeshRenderer");
        B.Fill(min.gameObject.AddComponent<MinCamera_zh>(), 0);
        B.Script<GameManager>(null, "GameManager");
        B.Script<TestTool_zh>(null, "TestTool");
        Transform ui = B.Child(null, "UI").transform;
        StatResultManager stat = B.Script<StatResultManager>(ui, "StatResult");
        // The loop below walks countDownPre.Nums, so this call on that field has to come first.
        B.Array(stat.countDownPre, "Nums", 3);
        foreach (tk2dTextMesh num in stat.countDownPre.Nums)
        {
            // Each of the three Nums entries gets a tk2dTextMesh added on its own game object.
            num.gameObject.AddComponent<tk2dTextMesh>();
        }
        // the racer prefab (a template beside the others): the lookups of CharacterAttribute, Character and the LWF helper
        CharacterAttribute racer = B.Add<CharacterAttribute>(stat.countDownPre.transform.parent, "gamePlayer");
        racer.gameObject.tag = "character"; // the hitting skills, pets and traps test it
        racer.addAccelerateVelocity = 4f; // the prefab's speed-up and slow-down (per second), which Character reads at the start
        racer.decAccelerateVelocity = 8f;
        CharacterSpriteAnimationHelperLWF lwf = racer.gameObject.AddComponent<CharacterSpriteAnimationHelperLWF>();
        racer.gameObject.AddComponent<CharacterAnimation>();
        // The Character on the template is added disabled.
        racer.gameObject.AddComponent<Character>().enabled = false;
        racer.gameObject.AddComponent<CharacterController>();
        B.Kids(racer, "People/DisplayName:TextMesh", "People/Body:LWFPlayerAnimatedSprite:MeshRenderer", "People/Head:LWFPlayerAnimatedSprite:MeshRenderer", "RunSmoke", "RunFast:ParticleSystem");
        // Both Find calls depend on the People/Body and People/Head paths made by the Kids call
        // above. With the order swapped, Find returns null and GetComponent throws.
        lwf.lwfSprite = racer.transform.Find("People/Body").GetComponent<LWFPlayerAnimatedSprite>();
        lwf.lwfSpriteHead = racer.transform.Find("People/Head").GetComponent<LWFPlayerAnimatedSprite>();
        // CharacterMessage awakes first: GameEnterInitialize.Awake puts the PVP robots into its table
        GameEnterInitialize init = B.Add<CharacterMessage>(null, "GameEnter").gameObject.AddComponent<GameEnterInitialize>();
        init.gameObject.AddComponent<CharacterAttributeOfMainPlayer>().starMountNeed = 45; // stars to a pet, as the tutorial's ring counts them
        // Four start positions, each the default Vector3 (0, 0, 0), until something else sets
        // them.
        init.positionInitial = new Vector3[4];
        // The racer template must already exist here, which is why it is built before GameEnter.
        init.gamePlayer = racer;
        B.Fill(init, 0);
        UIPetEnergyProgress pet = B.Script<UIPetEnergyProgress>(ui, "PetEnergy");
        pet.petLightAni.gameObject.AddComponent<tk2dSprite>();
        CharacterMainPlayrtInputAndOutput input = B.Add<CharacterMainPlayrtInputAndOutput>(ui, "Input");
        input.PetBtn = pet.petBtn.gameObject;
        pet.petBtn.sendMessageTarget = input.gameObject; // the inspector's "on click" message
        pet.petBtn.SendMessageOnClickMethodName = "PetReleaseBtn";
        // input.PetBtn is pet.petBtn's game object (set two lines up), so this collider goes on
        // the pet button itself.
        input.PetBtn.AddComponent<BoxCollider>();
        input.JumpBtn = B.Add<tk2dUIItem>(input.transform, "MiddleCenter/JumpBtn");
        B.Fill(input, 0);
        // skillBtn is only dereferenced after B.Fill(input, 0).
        input.skillBtn.gameObject.AddComponent<BoxCollider>();
        TaskShowManager task = B.Add<TaskShowManager>(ui, "Task");
        // The loop below indexes TaskProgressTexts[0..2], so these three arrays are sized before
        // it.
        B.Array(task, "TaskProgressTexts", 3);
        B.Array(task, "TaskDots", 3);
        B.Array(task, "mainTaskStarSprites", 3);
        for (int i = 0; i < 3; i++)
        {
            // For example, i = 1 makes TaskProgress_1 with inactive True and False children, then
            // moves TaskProgressTexts[1] under it.
            tk2dSprite bar = B.Add<tk2dSprite>(task.transform, "TaskProgress_" + i);
            B.Kids(bar, "True", "False");
            bar.transform.Find("True").gameObject.SetActive(false);
            bar.transform.Find("False").gameObject.SetActive(false);
            task.TaskProgressTexts[i].transform.parent = bar.transform;
        }
        B.Fill(task, 0);
        B.Kids(task.AnyClickToStart, "ClickText:TextMesh");
        task.AnyClickToStart.gameObject.SetActive(false); // shown by TaskShowManager.ClickStart, hidden by its tap
        LevelEndStat level = B.Add<LevelEndStat>(ui, "LevelEnd");
        B.Kids(level, "Panel/BG:tk2dSlicedSprite");
        B.Array(level, "resultBtn", 2);
        B.Array(level, "StarSprite", 3);
        B.Array(level, "StarSpriteTrans", 3);
        B.Fill(level, 0);
        // Button 0 goes to the success panel btnPanel and button 1 to FailedBtnPanel, both read
        // after B.Fill(level, 0).
        level.resultBtn[0].transform.parent = level.btnPanel;
        level.resultBtn[1].transform.parent = level.FailedBtnPanel;
        level.btnPanel.parent = level.FailedBtnPanel.parent = level.transform.Find("Panel"); // shown at the race's end
        level.transform.Find("Panel").gameObject.SetActive(false);
        PVPEndStat end = B.Script<PVPEndStat>(ui, "PVPEnd");
        B.Kids(end, "Panel/MainInfo", "Panel/Title/AddGrade:TextMesh");
        // PVPEnd gets its MainInfo and AddGrade children, and the midUpInfo field gets a Level
        // text.
        B.Kids(end.midUpInfo, "Level:TextMesh");
        B.Array(end.pvpPlayerResultBarPre, "awardSprite", 3);
        B.Array(end.pvpPlayerResultBarPre, "awardNumText", 3);
        UICameraShowInfo info = B.Script<UICameraShowInfo>(ui, "ShowInfo");
        // The kill-message template gets its killer, victim, arrow and two clipped light sprites
        // as children.
        B.Kids(info.CharacterKillInfoPre, "KillerSprite:tk2dSprite", "KillerSprite/BG:tk2dSprite", "DeatherSprite:tk2dSprite", "KillerNameText:TextMesh", "DeatherNameText:TextMesh",
            "KillSprite:tk2dSprite", "PlayerArrow:tk2dSprite", "LightClip_0:tk2dClippedSprite", "LightClip_1:tk2dClippedSprite");
        ShowRoleRankInGame rank = B.Add<ShowRoleRankInGame>(ui, "Rank");
        B.Array(rank, "roleNameTextPos", 4);
        B.Array(rank, "roleNameTexts", 4);
        // Each of the four rank positions gets a Star child.
        foreach (Transform pos in rank.roleNameTextPos)
        {
            B.Kids(pos, "Star");
        }
        // The AddStar effect's StarPre template gets a TrailRenderer.
        B.Script<UIAddStarEffect>(ui, "AddStar").StarPre.gameObject.AddComponent<TrailRenderer>();
        B.Script<GameStartEffect>(ui, "StartEffect");
    }

    /// <summary>
    /// Registered as "PVPLoadingScene". The four seats are moved under a shared Players object,
    /// each gets a BG sprite, and then the room player template's role object gets its parts.
    /// </summary>
    static void PVPLoadingScene()
    {
        B.Begin();
        PVPLoadCreateCharacter create = B.Add<PVPLoadCreateCharacter>(null, "PVPLoading");
        B.Array(create, "roomPlayerPos", 4);
        Transform seats = B.Child(create.transform, "Players").transform;
        foreach (Transform seat in create.roomPlayerPos)
        {
            // Each seat comes from the roomPlayerPos array sized on the line above.
            seat.parent = seats;
            B.Kids(seat, "BG:tk2dSprite");
        }
        B.Fill(create, 0);
        // Joined per part, this gives strings such as
        // "BodyAnimatedLWFSprite:LWFPlayerAnimatedSprite:MeshRenderer:CharacterBodySprite".
        const string lwf = ":LWFPlayerAnimatedSprite:MeshRenderer:";
        B.Kids(create.roomPlayerPrefab.roleObj, "Shadow:MeshRenderer", "BodyAnimatedLWFSprite" + lwf + "CharacterBodySprite", "HeadAnimatedLWFSprite" + lwf + "CharacterHeadSprite",
            "FaceAnimatedLWFSprite" + lwf + "CharacterFaceSprite", "HatAnimatedLwfSprite" + lwf + "CharacterHatSprite");
        // PVPLoading_zh is added last, after the seats and the template parts exist.
        create.gameObject.AddComponent<PVPLoading_zh>();
    }
}
