/*
 * Magnet pickup that only the main player's character can take: it plays a sound, spawns a
 * PropMagnetic parented at the player's origin, and recycles this pickup.
 */
using UnityEngine;

public class PropMagneticCube : MonoBehaviour
{
    public PropMagnetic propMagneticPre;
    private PropMagnetic propMagneticObj = null;

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character") && collider.transform == CharacterAttributeOfMainPlayer.instance.mainPlayer)
        {
            SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["get_item"], 0.8f, false);
            propMagneticObj = propMagneticPre.Spawn();
            propMagneticObj.transform.SetParent(collider.transform);
            propMagneticObj.transform.localPosition = Vector3.zero;
            this.Recycle();
        }
    }
}
