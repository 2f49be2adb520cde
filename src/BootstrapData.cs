/*
 * Loads the BootstrapData asset from Resources, whose SceneDependencies array lists the scenes
 * Bootstrap loads at startup.
 */
using UnityEngine;

public class BootstrapData : ScriptableObject
{
    private const string FILE_NAME = "BootstrapData";
    
    public string[] SceneDependencies;
    
    public static BootstrapData LoadAsset()
    {
        var result = Resources.Load<BootstrapData>(FILE_NAME);
        return result;
    }	
}
