/*
 * When the head's trigger touches an object tagged earth, it calls HeadDeal on the Character two
 * levels up.
 */
using UnityEngine;

public class CharacterHead : MonoBehaviour
{
	
    private Character character;

    // Use this for initialization
	void Start ()
    {
        character = transform.parent.parent.GetComponent<Character>();
	}

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("earth") )
        {
            character.HeadDeal();
        }
    }
}
