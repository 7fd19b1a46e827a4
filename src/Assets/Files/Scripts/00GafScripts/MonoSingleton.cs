/*
 * Gives each MonoBehaviour subclass a single instance per type, found in the scene or created on
 * first use, that survives scene loads.
 */
using UnityEngine;

/// <summary>
/// 场景单例：Instance 找到或创建它的对象，并在切换场景时保留
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // The scene is searched first; only if nothing is found is a new GameObject named
                // after the type created.
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public void Awake()
    {
        // Awake claims the slot only when it is empty; a second copy is not destroyed, just left
        // unregistered.
        if (instance == null)
        {
            instance = (T)this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
