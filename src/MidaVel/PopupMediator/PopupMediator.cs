using UnityEngine;


namespace MidaVel.PopupMediator
{
	/// <summary>
	/// Receives the event stage together with the popup it applies to.
	/// </summary>
	public delegate void PopupEventDelegate(PopupEventType popupEventType, Popup popup);
}

namespace MidaVel.PopupMediator
{
	using System.Collections.Generic;
	using System.Linq;
	using MidaVel.Plugin.Backend;

	/// <summary>
	/// Opens popups by name: each is made from its prefab, shown with its view object and sorted
	/// above the popups already open, which are covered until it closes. Queued popups open once
	/// no popup is open.
	/// </summary>
	public class PopupMediator : MonoBehaviour
	{
		private static PopupMediator instance;

		private readonly List<Popup> activePopups = new List<Popup>();
		private readonly Queue<OpenPopupParameters> queuedPopups = new Queue<OpenPopupParameters>();

		/// <summary>
		/// Created on first use, before any scene loads, and kept across scenes.
		/// </summary>
		public static PopupMediator Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("PopupMediator").AddComponent<PopupMediator>();
					DontDestroyOnLoad(instance.gameObject);
				}
				return instance;
			}
		}

		/// <summary>
		/// The open popups, oldest first; popups destroyed with their scene drop out.
		/// </summary>
		public List<Popup> ActivePopups
		{
			get
			{
				activePopups.RemoveAll(p => p == null);
				return activePopups;
			}
		}

		public class PopupAnimations
		{
			public IEnumerable<KeyValuePair<PopupAnimationType, AnimationClip>> animations;
		}

		private void Awake()
		{
			Notifications.Instance.Register(NotificationIds.Popups.OpenPopup, OnOpenPopup);
			Notifications.Instance.Register(NotificationIds.Popups.ClosePopup, OnClosePopup);
			Notifications.Instance.Register(NotificationIds.Popups.ClosedPopup, OnClosedPopup);
		}

		private void OnDestroy()
		{
			Notifications.Instance.Unregister(NotificationIds.Popups.OpenPopup, OnOpenPopup);
			Notifications.Instance.Unregister(NotificationIds.Popups.ClosePopup, OnClosePopup);
			Notifications.Instance.Unregister(NotificationIds.Popups.ClosedPopup, OnClosedPopup);
		}

		public static void OpenPopup(string popupName, object viewObject = null)
		{
			Instance.Open(new OpenPopupParameters { PopupName = popupName, ViewObject = viewObject });
		}

		public static void QueuePopup(OpenPopupParameters parameters)
		{
			if (Instance.ActivePopups.Any())
			{
				Instance.queuedPopups.Enqueue(parameters);
			}
			else
			{
				Instance.Open(parameters);
			}
		}

		public static void ClosePopup(string popupName)
		{
			var popup = Instance.ActivePopups.LastOrDefault(p => p.name == popupName || p.GetType().Name == popupName);
			if (popup != null)
			{
				ClosePopup(popup);
			}
		}

		public static void ClosePopup(Popup popup)
		{
			popup.Hide();
		}

		/// <summary>
		/// The default clips, one per animation type, when the popup uses the defaults; else none.
		/// </summary>
		public static PopupAnimations GetAnimations(Popup popup, bool useDefaults)
		{
			var types = useDefaults ? (PopupAnimationType[])System.Enum.GetValues(typeof(PopupAnimationType)) : new PopupAnimationType[0];
			return new PopupAnimations
			{
				animations = types.Select(t => new KeyValuePair<PopupAnimationType, AnimationClip>(t, Resources.Load<AnimationClip>("PopupAnimations/" + t))).ToList()
			};
		}

		private void Open(OpenPopupParameters parameters)
		{
			var prefab = Resources.Load<GameObject>(parameters.PopupName);
			if (prefab == null)
			{
				Debug.LogError("There is no popup called " + parameters.PopupName);
				return;
			}

			var covered = ActivePopups.LastOrDefault();
			var popupObject = Instantiate(prefab);
			popupObject.name = parameters.PopupName;
			var popup = popupObject.GetComponent<Popup>();
			popup.SortingLayer.Set(popupObject);
			popupObject.GetComponent<Canvas>().sortingOrder += ActivePopups.Count;
			activePopups.Add(popup);

			if (covered != null)
			{
				covered.OnCovered();
			}
			popup.Show(parameters.ViewObject);
		}

		private void OnOpenPopup(object payload)
		{
			Open((OpenPopupParameters)payload);
		}

		/// <summary>
		/// Closes the popup the payload names (a name, a Popup or ClosePopupParameters), or the top
		/// one when it names none.
		/// </summary>
		private void OnClosePopup(object payload)
		{
			if (payload is string)
			{
				ClosePopup((string)payload);
			}
			else if (payload is Popup)
			{
				ClosePopup((Popup)payload);
			}
			else if (payload is ClosePopupParameters && ((ClosePopupParameters)payload).Popup != null)
			{
				ClosePopup(((ClosePopupParameters)payload).Popup);
			}
			else if (payload is ClosePopupParameters)
			{
				ClosePopup(((ClosePopupParameters)payload).PopupName);
			}
			else if (ActivePopups.Any())
			{
				ClosePopup(ActivePopups.Last());
			}
		}

		private void OnClosedPopup(object payload)
		{
			var closed = ((ClosePopupParameters)payload).Popup;
			bool wasTop = ActivePopups.LastOrDefault() == closed;
			activePopups.Remove(closed);
			Destroy(closed.gameObject);

			if (wasTop && ActivePopups.Any())
			{
				ActivePopups.Last().OnUncovered();
			}
			else if (!ActivePopups.Any() && queuedPopups.Count > 0)
			{
				Open(queuedPopups.Dequeue());
			}
		}
	}
}
