/*
 * Shared fields of one task row: index, claim button, award displays, attribute and state sprite.
 */
using UnityEngine;

public class PrmTaskBarMod : MonoBehaviour {

    public int barIndex;
    public tk2dUIItem getAwardBtn;
    public tk2dSprite[] awardSprites;
    public TextMesh[] awardNumTexts;
    public PrmTaskAttribute attribute;
    public tk2dSprite completeStateSprite;


}
