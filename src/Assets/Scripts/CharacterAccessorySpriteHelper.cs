/*
 * Captures a sprite's starting local position in Awake so it can be snapped or eased back there,
 * and toggles its renderer and material alpha. Every positioning call first stops running
 * coroutines, so a new move cancels an unfinished ease-back.
 */
using UnityEngine;
using System.Collections;

//角色身上的一块精灵（身体、头、配件）：记住初始位置，可复位、挪动、隐藏、显示、调透明度
public class CharacterAccessorySpriteHelper : MonoBehaviour
{
    private Vector3 initialLocalPosition;

    void Awake()
    {
        initialLocalPosition = transform.localPosition;
    }

    //time > 0 时在 time 秒内移回初始位置
    public void SetLocalPositionToIntitial(float time = 0f)
    {
        StopAllCoroutines();
        if (time > 0f)
        {
            StartCoroutine(MoveToInitial(time));
        }
        else
        {
            transform.localPosition = initialLocalPosition;
        }
    }

    IEnumerator MoveToInitial(float time)
    {
        Vector3 from = transform.localPosition;
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            // Interpolates linearly from the position where the move began. The loop ends before t
            // reaches time, so the assignment after it lands exactly on the start position.
            transform.localPosition = from + (initialLocalPosition - from) * (t / time);
            yield return null;
        }
        transform.localPosition = initialLocalPosition;
    }

    public void SetLocalPosition(Vector3 localPosition)
    {
        StopAllCoroutines();
        transform.localPosition = localPosition;
    }

    public void SetSpriteInvisible()
    {
        GetComponent<Renderer>().enabled = false;
    }

    public void SetSpriteVisible()
    {
        GetComponent<Renderer>().enabled = true;
    }

    public void SetOpacity(float opacity)
    {
        // Reading Renderer.material makes Unity create a per-renderer copy of the material, so
        // only this sprite's alpha changes.
        Material material = GetComponent<Renderer>().material;
        Color color = material.color;
        color.a = opacity;
        material.color = color;
    }
}
