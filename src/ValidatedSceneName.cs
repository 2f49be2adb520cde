using UnityEngine;

// This class causes the validating scene name drop down picker to be shown
// Add [ValidatedSceneName] above any of your string serialized fields
// The string must contain the scene file path.
[System.AttributeUsageAttribute(System.AttributeTargets.Field)]
public class ValidatedSceneName : PropertyAttribute
{
	public ValidatedSceneName()
	{
	}
}
