/*
 * After base Awake, points the sprite at the shared head animation and the character's texture
 * folder.
 */
using UnityEngine;

public class CharacterHeadSprite : AccessoryLWF
{	
	public BaseCharacterID baseCharacterID;
	
	override protected void Awake()
	{
		base.Awake();
		sprite.animationBytesPath = "LWFSprites/Characters/headLWF";
		sprite.animationTextureFolder = "LWFSprites/Characters/"+baseCharacterID+"/";
	}
	
}
