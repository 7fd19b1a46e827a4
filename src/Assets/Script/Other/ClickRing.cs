/*
 * Plays a pooled click-ring effect each time the object is enabled. The sprite resets to 0.15
 * scale and ColorA alpha, then grows to full size over 0.4 s while fading out, and finally returns
 * itself to the pool.
 */
using UnityEngine;
using System.Collections;

public class ClickRing : MonoBehaviour {

    tk2dSprite sprite;
    public float ColorA = 0.4f;
    void Awake()
    {
        sprite = GetComponent<tk2dSprite>();
    }

    void OnEnable()
    {
        Change();
    }

    void Change()
    {
        transform.localScale = Vector3.one * 0.15f;
        sprite.color = new Color(1, 1, 1, ColorA);

        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.linear);
        args.Add("time", 0.4f);
        args.Add("scale", new Vector3(1, 1, 1));

        iTween.ScaleTo(gameObject, args);
        StartCoroutine(Hide());
    }
    /// <summary>
    /// Fades alpha linearly from ColorA to 0 over 0.4 s of Time.time, checking once per frame; at
    /// 0.2 s the alpha is half of ColorA. It then stops the scale tween before recycling, so a
    /// reused ring starts clean.
    /// </summary>
    IEnumerator Hide()
    {
        float time = 0.4f;
        float beginTime = Time.time;
        Color startColor0 = new Color(1, 1, 1, ColorA);
        Color lastColor0 = new Color(1, 1, 1, 0);
        int i = 0;
        while (true)
        {
            yield return 1;
            float yTime = Time.time - beginTime;
            if (yTime > time)
            {
                break;
            }
            float smoothval = yTime / time;
            sprite.color = Color.Lerp(startColor0, lastColor0, smoothval);
            i++;
        }
        iTween.Stop(gameObject);
        this.Recycle();
    }

}
