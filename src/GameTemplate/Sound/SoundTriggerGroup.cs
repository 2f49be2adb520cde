/*
 * Both types are empty and carry no data or behaviour.
 */
namespace GameTemplate.Sound
{
	using System;

	public class SoundTrigger
	{
        
	}

	[Serializable]
	public class SoundTriggerGroup
	{

	}
}
