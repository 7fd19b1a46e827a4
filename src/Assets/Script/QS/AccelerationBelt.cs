/*
 * Animates a row of arrow sprites as a moving highlight. OnEnable resets the index and starts
 * SignDynamic. SignDynamic lights one step, advances n and restarts itself by name every 0.06
 * seconds.
 */
using System.Collections;
using UnityEngine;

public class AccelerationBelt : MonoBehaviour
{
    public tk2dSprite[] accelerationSgin = null;
    private int length = 0;
    private int n = 0;
    
	void Start ()
    {
	
	}
	void Update ()
    {
	    
	}

    void OnEnable()
    {
        length = accelerationSgin.Length;
        n = 0;
        StartCoroutine("SignDynamic");
    }
    IEnumerator SignDynamic()
    {
        SignTransparency(n);
        if (n < length - 1)
        {
            n++;
        }
        else
        {
            n = 0;
        }
        yield return new WaitForSeconds(0.06f);
        StartCoroutine("SignDynamic");
    }
    /// <summary>
    /// Sets the current sign fully opaque and the two before it to 0.8 and 0.5, wrapping below
    /// index 0; with five signs, num 0 lights 0, 4 and 3. Signs left behind keep 0.5, and at least
    /// two signs are needed.
    /// </summary>
    void SignTransparency(int num)
    {
        if (num == 0)
        {
            accelerationSgin[num].color = new Color(1, 1, 1, 1f);
            accelerationSgin[length - 1].color = new Color(1, 1, 1, 0.8f);
            accelerationSgin[length - 2].color = new Color(1, 1, 1, 0.5f);
        }
        else if (num == 1)
        {
            accelerationSgin[num].color = new Color(1, 1, 1, 1f);
            accelerationSgin[0].color = new Color(1, 1, 1, 0.8f);
            accelerationSgin[length - 1].color = new Color(1, 1, 1, 0.5f);
        }
        else 
        {
            accelerationSgin[num].color = new Color(1, 1, 1, 1f);
            accelerationSgin[num - 1].color = new Color(1, 1, 1, 0.8f);
            accelerationSgin[num - 2].color = new Color(1, 1, 1, 0.5f);
        }
    }
}
