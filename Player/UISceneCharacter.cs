// The start: UIScene's character screen (1) with its panels: character, attributes, clothes, pets, eggs and the references their scripts dereference.
using UnityEngine;
using B = SceneBuilder;

public static partial class SceneSetups
{
    static void CharacterScreen(UISceneManager ui)
    {
        CharacterSenceManager character = B.Add<CharacterSenceManager>(ui.Sences[1], "Character");
        B.Array(character, "CharacterPanels", 5);
        foreach (Transform panel in character.CharacterPanels)
        {
            panel.gameObject.AddComponent<SenceModuleMove>();
        }
        B.Fill(character, 0);
        B.Script<CharacterShow>(character.CharacterPanels[0], "CharacterShow");
        B.Script<ScrollViewSlide_zh>(character.CharacterPanels[0], "ScrollView");
        B.Script<CharacterAttribute_UI>(character.CharacterPanels[1], "Attribute");
        B.Script<ClothesSceneManager>(character.CharacterPanels[2], "Clothes");
        B.Script<ClothesManager>(character.CharacterPanels[2], "Clothes/Cloth");
        B.Script<HatsManager>(character.CharacterPanels[2], "Clothes/Hat");
        B.Script<FacesManager>(character.CharacterPanels[2], "Clothes/Face");
        B.Script<EffectsManager>(character.CharacterPanels[2], "Clothes/Effect");
        B.Script<PetManager>(character.CharacterPanels[3], "Pet");
        B.Script<PetAttribute>(character.CharacterPanels[3], "PetAttribute");
        B.Script<PetAnimationControl>(character.CharacterPanels[3], "PetAnimation");
        B.Script<EggManager>(character.CharacterPanels[4], "Egg");
        B.Script<EggInfoManager>(character.CharacterPanels[4], "EggInfo");

    }
}
