/*
 * Holds the sprite objects for one outfit's body, both arms, both legs and tail.
 */
using UnityEngine;

//服装布娃娃：衣服各部位的精灵预设，CharacterRagdoll 把它们贴到布娃娃的对应部位上
public class ClothesRagdoll : MonoBehaviour
{
    public GameObject bodySprite;
    public GameObject leftArmSprite;
    public GameObject leftLegSprite;
    public GameObject rightArmSprite;
    public GameObject rightLegSprite;
    public GameObject tailSprite;
}
