/*
 * Asset listing SoundEvents under an ID equal to the asset's name; Load and Unload do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Sound Bank", menuName = "Sound/Sound Bank")]
public class SoundBank : ScriptableObject, IScriptableObjectWithID
{
	public List<SoundEvent> Events = new List<SoundEvent>();

	public string ID
	{
		get
		{
			return name;
		}
	}

	public void Load()
	{
	}

	public void Unload()
	{
	}
}
