using UnityEngine;

//角色身体/头/帽子/面饰 LWF 精灵的基类：子类在 Awake 里按自己的 ID 设好本物体上 LWF 播放器的资源路径
public class AccessoryLWF : MonoBehaviour
{
    public LWFPlayerAnimatedSprite sprite;

    protected virtual void Awake()
    {
        if (sprite == null)
        {
            sprite = GetComponent<LWFPlayerAnimatedSprite>();
        }
    }

    //ID 改了之后：重设资源路径并让 LWF 重新加载
    public void Reload()
    {
        Awake();
        sprite.SendMessage("OnInitial");
    }
}
