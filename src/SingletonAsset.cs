using UnityEngine;

/// <summary>
/// Base for a settings asset that exists once; Instance loads it from Resources by its type name.
/// </summary>
public class SingletonAsset<T> : ScriptableObject where T : ScriptableObject
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<T>(typeof(T).Name);
            }
            return instance;
        }
    }
}
