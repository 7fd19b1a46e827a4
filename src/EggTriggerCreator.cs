/*
 * Keeps this trigger on its parent's position each frame and breaks the parent's BadEgg when a
 * collider tagged nail or mine enters it.
 */
using UnityEngine;

public class EggTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider collision)
    {
        if(collision.gameObject.CompareTag("nail") || collision.gameObject.CompareTag("mine"))
        {
            transform.parent.gameObject.GetComponent<BadEgg>().BreakEgg();
        }        
    }

    void Update()
    {
        transform.position = transform.parent.position;
    }
}
