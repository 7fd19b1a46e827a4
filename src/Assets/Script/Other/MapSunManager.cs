/*
 * When GlobalData.isOpenTX is on and isMapNeedSunShow is true, spawns one sun ahead of the camera
 * and lets it drift with a parallax offset. The sun is destroyed once the camera is more than 10
 * units past it. The next sun waits until the camera passes the last sun's x plus a random gap,
 * and no sun spawns once the camera reaches the map length.
 */
using UnityEngine;

public class MapSunManager : MonoBehaviour
{

    Vector3 sunInitPos;

    public GameObject SunPrefab;
    GameObject SunObj;

    Vector3 sunPosOffset;
    Vector3 DestroyPos;
    Vector3 CreateOffset;
    float PosScaleX = 0.6f;
    float PosScaleY = 0.95f;
    Vector3 SunPosOffset = new Vector3(8, 2.5f, 30f);
    int MapLenth;

    Transform MainCameraPos;
    bool isShowSun = false;


    tk2dCamera MainTk2dCamera;
    bool isMapNeedSunShow;

    void Awake()
    {
    }

    void Start()
    {
        if (GlobalData.isOpenTX)
        {
            MapLenth = (int)CheckPointManager.intance.mapLength;
        }

    }
    void Update()
    {
        if (GlobalData.isOpenTX)
        {
            if (!isMapNeedSunShow)
            {
                return;
            }
            if (!isShowSun)
            {
                if (MainCameraPos.position.x >= DestroyPos.x + CreateOffset.x)
                {
                    if (MainCameraPos.position.x < MapLenth)
                    {
                        SunObj = Instantiate(SunPrefab, MainCameraPos.position + SunPosOffset, Quaternion.identity) as GameObject;
                        sunInitPos = SunObj.transform.position;
                        SunObj.transform.SetParent(MainCameraPos);
                        isShowSun = true;
                    }
                }
            }
            else
            {
                if (MainCameraPos.position.x - SunObj.transform.position.x > 10)
                {
                    Destroy(SunObj);
                    DestroyPos = SunObj.transform.position;
                    // Random.Range with int arguments returns 50 to 79, so the next sun appears
                    // that many units beyond where this one was removed.
                    CreateOffset.x = Random.Range(50, 80);
                    isShowSun = false;
                }
                else
                {
                    // Only a fraction of the camera's travel is applied, 0.6 in x and 0.95 in y.
                    // The sun therefore falls behind the view until the 10-unit check removes it.
                    sunPosOffset.x = PosScaleX * (MainCameraPos.position.x - sunInitPos.x + SunPosOffset.x);
                    sunPosOffset.y = PosScaleY * (MainCameraPos.position.y - sunInitPos.y + (2.7f / MainTk2dCamera.ZoomFactor));
                    SunObj.transform.position = sunPosOffset + sunInitPos;
                }
            }
        }
    }

}
