/*
 * Breakable ground piece: when a character-tagged collider enters, an up trigger gives that
 * character a short jump, and either type destroys the parent object.
 */
using UnityEngine;

public class BreakEarth : MonoBehaviour
{
    public enum TriggerType
    {
        up,
        donw
    }
    public TriggerType type;

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            if (type == TriggerType.up)
            {
                collider.GetComponent<Character>().ShortJump();
            }
            Destroy(transform.parent.gameObject);
        }
    }
}
