using UnityEngine;

[System.AttributeUsageAttribute(System.AttributeTargets.Field)]
public class SceneNamePicker : PropertyAttribute
{
    /// <summary>
    /// Defaults to true, so the parameterless constructor shows full paths.
    /// </summary>
    public bool showPath = true;

    /// <summary>
    /// Scene name picker which lets user pick a scene from the build scenes.
    /// </summary>
    public SceneNamePicker()
    {
    }

    /// <summary>
    /// Scene name picker which lets user pick a scene from the build scenes.
    /// </summary>
    /// <param name="showPath">If is set to <c>false</c> only filename will be shown in the picker.</param>
    public SceneNamePicker(bool showPath)
    {
        this.showPath = showPath;
    }
}
