// Stand-in for Unity's UI (UnityEngine.UI): the buttons, texts and images that the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public bool interactable = true;

		public class ButtonClickedEvent
		{
			private List<Action> listeners = new List<Action>();

			public void AddListener(Action call) => listeners.Add(call);
			/// <summary>
			/// Clears all; Unity's spares Inspector listeners.
			/// </summary>
			public void RemoveAllListeners() => listeners.Clear();

			// Over a copy: a listener may add or remove listeners while it runs.
			public void Invoke()
			{
				foreach (Action call in listeners.ToArray()) call();
			}
		}
	}

	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}
}
