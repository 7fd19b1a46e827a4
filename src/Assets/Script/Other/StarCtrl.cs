/*
 * Drives a pooled star that homes in on UIAddStarEffect's TargetPos along a curving path. OnEnable
 * randomises speed, turn rate and trail. Each Update then steers the heading angle toward the
 * target and moves along it until within LimitDistance, where the star stops and reparents to the
 * target. The star is recycled 5 s after being enabled, whether or not it has arrived.
 */
using UnityEngine;
using System.Collections;

public class StarCtrl : MonoBehaviour
{
    public float LimitDistance;//到达目标的距离阈值

    private Vector3 direction;//指挥星星的方向
    private float distance;//星星离目的地的距离

    private bool bo_stop = false;//控制星星是否停下
    private Transform TargetPos;

    private Vector2 speed;//2值的座标控制速度 
    private float lifetime;//星星的存活时间 

    private Vector2 RandomP;//2位的随机值 
    private float angle;//速度向量和目的向量的角度 
    private float radian;

    float TargetAngle;//方向向量和目的向量的角度 
    float ChangeAngleSpeed;//星星角度变化速度 
    float ChangeRate;//角度变化速度变化率 

    float MoveSpeed;//星星的移动速度 
    Vector3 SpeedDirection;
    int AddAngle = 0;

    void OnEnable()
    {
        ChangeRate = Random.Range(20f, 50f);
        MoveSpeed = Random.Range(5f, 8f);
        GetComponent<TrailRenderer>().time = Random.Range(0.15f, 0.3f);
        GetComponent<TrailRenderer>().startWidth = Random.Range(0.2f, 0.3f);

        angle = Random.Range(0f, 360f);
        lifetime = 0;
        AddAngle = 0;
        ChangeAngleSpeed = 0;
        SpeedDirection.z = 0;
        TargetPos = UIAddStarEffect.instance.TargetPos;
        bo_stop = false;
        StartCoroutine("waitForDestroy");
    }

    void Update()
    {
        if (!bo_stop)
        {
            MoveStyle2();
            if (distance < LimitDistance)
            {
                bo_stop = true;
                MoveSpeed = 0;
                transform.parent = UIAddStarEffect.instance.TargetPos;

            }
        }
    }

    IEnumerator waitForDestroy()
    {
        yield return new WaitForSeconds(5f);
        this.Recycle();
    }



    /// <summary>
    /// During the first second, and while farther than 1.5, speeds up by 10 per second. It then
    /// measures direction and distance to the target and converts both angles to degrees in [0,
    /// 360). Finally it turns and steps along the current heading.
    /// </summary>
    private void MoveStyle2()
    {

        if (lifetime < 1 && distance > 1.5f)
        {
            MoveSpeed += Time.deltaTime * 10;
        }

        lifetime += Time.deltaTime;

        direction = TargetPos.position - transform.position;
        distance = direction.magnitude;

        TargetAngle = Mathf.Atan2(direction.y, direction.x) * 57.29578f;
        TargetAngle = AngleLimit(TargetAngle);
        angle = AngleLimit(angle);
        radian = angle * 0.017453292f;

        SpeedDirection.x = Mathf.Cos(radian);
        SpeedDirection.y = Mathf.Sin(radian);
        ChangeAngle();
        transform.Translate(SpeedDirection * MoveSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Wraps an angle that is at most one turn out of range back into [0, 360); for example, -30
    /// becomes 330 and 370 becomes 10.
    /// </summary>
    float AngleLimit(float a)
    {
        if (a >= 360)
        {
            a -= 360;
        }
        if (a < 0)
        {
            a += 360;
        }

        return a;

    }
    /// <summary>
    /// Folds a difference in [0, 360] into the smaller turn, so 270 becomes 90 and a gap across the
    /// 0/360 seam counts as short.
    /// </summary>
    float AngleLimit2(float a)
    {
        if (a > 180)
        {
            a = 360 - a;
        }

        return a;

    }

    /// <summary>
    /// Sets the turn rate in degrees per second, then turns the heading the shorter way. In the
    /// first second and farther than 2, the rate scales with the heading error: 90 degrees off with
    /// ChangeRate 20 gives Lerp(20, 720, 0.5) = 370. Nearer in, an error above 30 forces at least
    /// 400. Otherwise speed is fixed at 6 while AddAngle keeps raising the rate, tightening the
    /// spiral.
    /// </summary>
    void ChangeAngle()
    {
        if (lifetime <= 1)
        {
            if (distance > 2)
            {
                ChangeAngleSpeed = Mathf.Lerp(ChangeRate, 720, AngleLimit2(Mathf.Abs(TargetAngle - angle)) / 180);
            }
            else if (distance > .5f)
            {
                if (AngleLimit2(Mathf.Abs(TargetAngle - angle)) > 30)
                {
                    if (lifetime < 0.5f)
                    {
                        ChangeAngleSpeed = 400;
                    }
                    else
                    {
                        if (ChangeAngleSpeed < 400)
                        {
                            ChangeAngleSpeed = 400;
                        }
                        else
                        {
                            AddAngle++;
                            ChangeAngleSpeed += AddAngle;
                        }
                    }
                }
                else
                {
                    ChangeAngleSpeed = ChangeRate;
                }
            }
            else
            {
                MoveSpeed = 6;
                AddAngle++;
                ChangeAngleSpeed += AddAngle;
            }
        }
        else
        {
            MoveSpeed = 6;

            AddAngle++;
            ChangeAngleSpeed += AddAngle;
        }

        // Example: a target of 350 and a heading of 10 differ by 340, so the heading decreases
        // through 0 and covers only 20 degrees.
        if (TargetAngle > angle)
        {
            if (TargetAngle - angle >= 180)
            {
                angle -= Time.deltaTime * ChangeAngleSpeed;
            }
            else
            {
                angle += Time.deltaTime * ChangeAngleSpeed;
            }
        }
        else
        {
            if (angle - TargetAngle > 180)
            {
                angle += Time.deltaTime * ChangeAngleSpeed;

            }
            else
            {
                angle -= Time.deltaTime * ChangeAngleSpeed;
            }
        }
    }
}
