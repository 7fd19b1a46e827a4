/*
 * Falling drop that spins and moves down and to the right at a random speed, and destroys itself
 * after five seconds; SetConjure records the caster, which the character trigger compares against.
 */
using UnityEngine;
using System.Collections;

public class RiceRaindrops : MonoBehaviour
{

    #region Variable

    private float downSpeed;
    private Vector3 EulerAngles = new Vector3(0f, 0f, 10f);
    private Transform conjure;

    #endregion

    #region MonoBehavoiur
    // Use this for initialization
    void Start()
    {
        // Random.Range with integers returns 5, 6 or 7; at 5 the velocity is (4, -3, 0), a speed
        // of 5.
        downSpeed = Random.Range(5, 8);
        rigidbody.velocity = new Vector3(0.8f * downSpeed, -0.6f * downSpeed, 0);
        StartCoroutine("DelayTime");
    }

    // Update is called once per frame
    void Update()
    {
        transform.eulerAngles -= EulerAngles;
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("character"))
        {
            if (collision.transform != conjure)
            {

            }
        }
    }
    #endregion

    #region Method
    public void SetConjure(Transform value)
    {
        conjure = value;
    }
    #endregion

    #region Corountine
    IEnumerator DelayTime()
    {
        yield return new WaitForSeconds(5f);
        Destroy(gameObject);
    }
    #endregion
}
