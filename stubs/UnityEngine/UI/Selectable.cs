// Stand-in for UnityEngine.UI's Selectable, Button and Dropdown (interactable state, click and value events).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;

		// Interactable itself and in every canvas group above it.
		public bool IsInteractable() { return interactable && CanvasGroup.Allows(transform, false); }
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;

			public OptionData(string text) { this.text = text; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		private int valueIndex;

		// Setting a different value invokes onValueChanged, as in Unity. The value is kept within
		// the options when there are any.
		public int value
		{
			get { return valueIndex; }
			set
			{
				int v = options.Count > 0 ? Mathf.Clamp(value, 0, options.Count - 1) : value;
				if (v == valueIndex)
					return;
				valueIndex = v;
				onValueChanged.Invoke(valueIndex);
			}
		}

		public void AddOptions(List<string> texts)
		{
			foreach (string t in texts)
				options.Add(new OptionData(t));
		}
	}
}
