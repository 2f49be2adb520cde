using UnityEngine;

/// <summary>
/// Base for a component that exists once. Instance finds the one in the loaded scenes, or creates
/// it on a new GameObject, and keeps it across scene loads. It does not use Awake, so a subclass
/// may declare its own.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
