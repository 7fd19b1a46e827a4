/*
 * After base Awake, loads the face-accessory animation and textures by faceAccessoryID; Start then
 * sets a 1/50 tick rate.
 */
using UnityEngine;

public class CharacterFaceSprite : AccessoryLWF
{
	public FaceAccessoryID faceAccessoryID;

	override protected void Awake()
	{
		base.Awake();
		sprite.animationBytesPath = "LWFSprites/AccessoriesFace/AccessoryFaceLWF";
		sprite.animationTextureFolder = "LWFSprites/AccessoriesFace/"+faceAccessoryID+"/";
	}
	
	private void Start()
	{
		sprite.SetTickRate(1/50.0f);
	}
	
}
