/*
 * After base Awake, loads the head-accessory animation and textures by headAccessoryID; Start then
 * sets a 1/50 tick rate.
 */
using UnityEngine;

public class CharacterHatSprite : AccessoryLWF
{
	public HeadAccessoryID headAccessoryID;
	
	override protected void Awake()
	{
		base.Awake();
		sprite.animationBytesPath = "LWFSprites/AccessoriesHead/AccessoryHeadLWF";
		sprite.animationTextureFolder = "LWFSprites/AccessoriesHead/"+headAccessoryID+"/";
	}
	
	private void Start()
	{
		sprite.SetTickRate(1/50.0f);
	}
	
}
