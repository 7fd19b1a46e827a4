/*
 * Fades the alpha of a tk2d sprite and a TextMesh on the same object from one value to another
 * over a set time. Only one fade runs at a time: starting a new fade destroys every other
 * ObjAlphaTo on the object.
 */
using UnityEngine;

//物体上精灵/文字的透明度在 time 秒内从 fromA 变到 toB，完成后移除自己
public class ObjAlphaTo : MonoBehaviour
{
    private float fromA;
    private float toB;
    private float time;
    private float passTime;
    private tk2dBaseSprite sprite;
    private TextMesh text;

    public void changeAlpha(float fromA, float toB, float time)
    {
        foreach (ObjAlphaTo other in GetComponents<ObjAlphaTo>())
        {
            if (other != this)
                Destroy(other);
        }
        this.fromA = fromA;
        this.toB = toB;
        this.time = time;
        passTime = 0;
        sprite = GetComponent<tk2dBaseSprite>();
        text = GetComponent<TextMesh>();
        SetAlpha(fromA);
    }

    void Update()
    {
        passTime += Time.deltaTime;
        // A time of 0 jumps straight to the end value. Lerp clamps, so frames past the end hold
        // toB, and the component then destroys itself.
        SetAlpha(Mathf.Lerp(fromA, toB, time > 0 ? passTime / time : 1f));
        if (passTime >= time)
            Destroy(this);
    }

    void SetAlpha(float alpha)
    {
        if (sprite != null)
        {
            Color c = sprite.color;
            c.a = alpha;
            sprite.color = c;
        }
        if (text != null)
        {
            Color c = text.color;
            c.a = alpha;
            text.color = c;
        }
    }
}
