/*
 * On a left click while time runs at normal speed, converts the pointer to a UI-camera world point
 * and spawns two click rings there 0.1 s apart. A new click cancels any pending second ring.
 */
using UnityEngine;
using System.Collections;

public class ScreenClick : MonoBehaviour
{


    public ClickRing ClickRingPre;

    public Camera UICamera;
    void Awake()
    {
        ClickRingPre.CreatePool();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && Time.timeScale == 1)
        {
            Vector3 screenPos = UICamera.ScreenToWorldPoint(Input.mousePosition);
            StopCoroutine("CreateRing");
            StartCoroutine("CreateRing", screenPos);
        }
    }

    IEnumerator CreateRing(Vector3 Pos)
    {
        ClickRingPre.Spawn(new Vector3(Pos.x, Pos.y, 0));
        yield return new WaitForSeconds(.1f);
        ClickRingPre.Spawn(new Vector3(Pos.x, Pos.y, 0));
    }

}
