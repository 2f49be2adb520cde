using UnityEngine;

/// <summary>
/// The app's orientation settings asset, loaded from Resources by its type name.
/// </summary>
public class AppOrientationObject : ScriptableObject
{
    public static AppOrientationObject GetData()
    {
        return Resources.Load<AppOrientationObject>(nameof(AppOrientationObject));
    }
}
