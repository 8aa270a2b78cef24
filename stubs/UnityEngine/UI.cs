// A plain stand-in for the Unity engine's UI module, which can't be had here: only the members that src/ and
// the start call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public Sprite sprite;
		public bool enabled = true;
	}

	public class Slider : Component
	{
		float current;
		public float minValue, maxValue = 1;

		/// <summary>Kept between minValue and maxValue, as a slider does.</summary>
		public float value { get => current; set => current = Math.Clamp (value, minValue, maxValue); }
	}

	public class Button : Component
	{
		public readonly ButtonClickedEvent onClick = new ButtonClickedEvent ();

		public class ButtonClickedEvent
		{
			readonly List<Action> listeners = new List<Action> ();

			public void AddListener (Action call) => listeners.Add (call);

			public void RemoveAllListeners () => listeners.Clear ();

			/// <summary>Calls the listeners that were there when the tap came, as a tap does.</summary>
			public void Invoke ()
			{
				foreach (var call in listeners.ToList ())
					call ();
			}
		}
	}
}
