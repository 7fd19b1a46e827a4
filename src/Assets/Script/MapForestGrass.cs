/*
 * Grass patch that fades to half opacity while a character is inside its trigger and back to full
 * opacity when the character leaves, playing a sound on entry. Awake clears the tag and shifts the
 * object 0.5 along local z.
 */
using System.Collections;
using UnityEngine;

public class MapForestGrass : MonoBehaviour
{
    tk2dSprite grassSprite;
    Vector4 grassColor;

	void Awake ()
    {
        grassSprite = GetComponent<tk2dSprite>();
        grassColor = Vector4.one;
        gameObject.tag = "Untagged";
        transform.localPosition += new Vector3(0, 0, -0.5f);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            // Stopping the other fade first keeps an entry fade and an exit fade from running
            // together and fighting over the alpha.
            StopCoroutine("colorChange");
            StartCoroutine("colorChange", 0.5f);
            SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["树丛减速声"], transform.position, 1, false, 0);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            StopCoroutine("colorChange");
            StartCoroutine("colorChange", 1);
        }
    }

    IEnumerator colorChange(float colorA)
    {
        if (colorA == 0.5f)
        {
            // Alpha drops by 0.1 each frame, so from full opacity it takes about five frames to
            // reach 0.5.
            while (grassColor.w > 0.5f)
            {
                grassColor.w -= 0.1f;
                grassSprite.color = grassColor;
                yield return 1;
            }
        }
        else if (colorA == 1)
        {
            while (grassColor.w < 1)
            {
                grassColor.w += 0.1f;
                grassSprite.color = grassColor;
                yield return 1;
            }
        }
    }
}
