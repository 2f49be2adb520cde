/*
 * Maps inspector-configured string IDs to UnityEvents; AnimationEvent invokes the first entry
 * whose ID matches and does nothing for unknown IDs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace GameTemplate 
{
	public class AnimationEventListener : MonoBehaviour 
	{
		[Serializable]
		public class AnimationEventData
		{
			public string ID;
			public UnityEvent UnityEvent;
		}

		[SerializeField] private List<AnimationEventData> animationEventData;

		public void AnimationEvent(string ID)
		{
			var eventData = animationEventData.Find(e => e.ID == ID);
			if(eventData != null)
			{
				eventData.UnityEvent.Invoke();
			}
		}
	}
}
