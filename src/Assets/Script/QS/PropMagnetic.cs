/*
 * Magnet power-up, parented to a character, that pulls stars toward it. While its collider is on,
 * each star that enters is added with a starting speed. Update moves every active star a growing
 * share of its distance to the character and pulses two sprites. PropTimeCount closes the collider
 * after seven seconds and recycles the object 1.5 seconds later; the character's death event also
 * recycles it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropMagnetic : MonoBehaviour
{
    private Character character = null;
    private float propTime = 7f;
    private Vector3 offScale = Vector3.one * 0.027f;
    private List<Transform> starList = null;
    private List<float> speeds = null;
    private Transform characterTrans = null;
    public Transform magneticSprite = null;
    public Transform magneticSprite2 = null;

    void Awake()
    {
        starList = new List<Transform>();
        speeds = new List<float>();
    }
	void OnEnable()
    {
        StartCoroutine("PropTimeCount");
    }
	void Start ()
    {
        character = transform.parent.GetComponent<Character>();
        characterTrans = character.transform;
        character.CharacterDeath += RecycleSelf;
	}
    void OnDestroy()
    {
        character.CharacterDeath -= RecycleSelf;
    }
	void Update ()
	{
        for (int i = 0; i < starList.Count; i++)
        {
            if (starList[i].gameObject.activeSelf)
            {
                // The step is a share of the remaining gap that grows by 0.008 per frame from
                // 0.08, so the first frame covers 8% and the second 8.8%, speeding the star in.
                // Inactive stars are dropped from both parallel lists.
                starList[i].Translate(((characterTrans.position - starList[i].position)) * speeds[i]);
                speeds[i] += 0.008f;
            }
            else 
            {
                starList.RemoveAt(i);
                speeds.RemoveAt(i);
            }
        }
        ChangeScale(magneticSprite);
        ChangeScale(magneticSprite2);
	}

    void ChangeScale(Transform trans) 
    {
        // Shrinking by 0.027 per frame takes 30 frames to go from 1 to 0.19, then the scale jumps
        // back to 1.
        if (trans.localScale.x <= 0.2f)
        {
            trans.localScale = Vector3.one;
        }
        else 
        {
            trans.localScale -= offScale;
        }
    }
    IEnumerator PropTimeCount()
    {
        collider.enabled = true;
        yield return new WaitForSeconds(propTime);
        collider.enabled = false;
        yield return new WaitForSeconds(1.5f);
        RecycleSelf();
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("star"))
        {
            starList.Add(collider.transform);
            speeds.Add(0.08f);
        }
    }

    void RecycleSelf()
    {
        starList.Clear();
        speeds.Clear();
        StopAllCoroutines();
        iTween.Stop(gameObject, true);
        this.Recycle();
    }
}
