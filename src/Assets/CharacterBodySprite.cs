/*
 * Points the inherited sprite at the shared body animation, with texture folders chosen by
 * baseCharacterID and clothID, right after base Awake.
 */
using UnityEngine;

public class CharacterBodySprite : AccessoryLWF
{
	
	public BaseCharacterID baseCharacterID;
	public ClothID clothID;

	override protected void Awake()
	{
		base.Awake();
		sprite.isMulti = false;
		sprite.animationBytesPath = "LWFSprites/Characters/bodyLWF";
		sprite.animationTextureFolder = "LWFSprites/Characters/"+baseCharacterID+"/";
		sprite.otherLwfName = "LWFSprites/AccessoriesClothes/"+clothID+"/";
	}
	
	
}
