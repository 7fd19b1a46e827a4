/*
 * Same moving highlight as the acceleration belt, but running the other way. SignDynamic starts n
 * at 0, then counts down, wrapping from 0 to the last index, and restarts itself by name every
 * 0.06 seconds.
 */
using System.Collections;
using UnityEngine;

public class DecelerationBelt : MonoBehaviour
{
    public tk2dSprite[] decelerationSign = null;
    private int length = 0;
    private int n = 0;

    void Start()
    {
	
	}
	void Update()
    {
	    
	}
    
    void OnEnable()
    {
        length = decelerationSign.Length;
        n = 0;
        StartCoroutine("SignDynamic");
    }
    IEnumerator SignDynamic()
    {
        SignTransparency(n);
        if (n > 0)
        {
            n--;
        }
        else 
        {
            n = length - 1;
        }
        yield return new WaitForSeconds(0.06f);
        StartCoroutine("SignDynamic");
    }
    /// <summary>
    /// The bright sign is followed by the next two higher indices at 0.8 and 0.5, wrapping past the
    /// end; with five signs, num 4 lights 4, 0 and 1, and num 3 lights 3, 4 and 0.
    /// </summary>
    void SignTransparency(int num)
    {
        if (num == length - 1)
        {
            decelerationSign[length - 1].color = new Color(1, 1, 1, 1f);
            decelerationSign[0].color = new Color(1, 1, 1, 0.8f);
            decelerationSign[1].color = new Color(1, 1, 1, 0.5f);
        }
        else if (num == length - 2)
        {
            decelerationSign[num].color = new Color(1, 1, 1, 1f);
            decelerationSign[length - 1].color = new Color(1, 1, 1, 0.8f);
            decelerationSign[0].color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            decelerationSign[num].color = new Color(1, 1, 1, 1f);
            decelerationSign[num + 1].color = new Color(1, 1, 1, 0.8f);
            decelerationSign[num + 2].color = new Color(1, 1, 1, 0.5f);
        }
    }
}
