using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace App {
	/// <summary>
	/// Named events and their listeners. It lives on an object of the current scene, so the
	/// listeners that a scene adds go away with it when the next scene loads.
	/// </summary>
	public class EventManager : MonoBehaviour {

		/// <summary>
		/// The current scene's event manager
		/// </summary>
		private static EventManager instance;

		/// <summary>
		/// Listeners by event name
		/// </summary>
		private Dictionary<string, UnityEvent> events = new Dictionary<string, UnityEvent> ();

		/// <summary>
		/// The current scene's event manager, made when the scene has none yet
		/// </summary>
		private static EventManager Instance {
			get {
				if (!instance) {
					instance = new GameObject ("EventManager").AddComponent<EventManager> ();
				}
				return instance;
			}
		}

		/// <summary>
		/// Adds a listener to the named event
		/// </summary>
		public static void StartListening (string eventName, UnityAction listener) {
			UnityEvent thisEvent;
			if (!Instance.events.TryGetValue (eventName, out thisEvent)) {
				thisEvent = new UnityEvent ();
				Instance.events.Add (eventName, thisEvent);
			}
			thisEvent.AddListener (listener);
		}

		/// <summary>
		/// Calls the listeners of the named event
		/// </summary>
		public static void TriggerEvent (string eventName) {
			UnityEvent thisEvent;
			if (Instance.events.TryGetValue (eventName, out thisEvent)) {
				thisEvent.Invoke ();
			}
		}
	}
}
