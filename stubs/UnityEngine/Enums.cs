// Stand-in for UnityEngine.Space and UnityEngine.SendMessageOptions.
namespace UnityEngine
{
    public enum Space { World, Self }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
