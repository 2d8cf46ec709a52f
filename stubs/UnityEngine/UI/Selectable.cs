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

		// Interactable itself and not switched off by an enclosing CanvasGroup.
		public virtual bool IsInteractable()
		{
			return interactable && CanvasGroup.Allows(transform, false);
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		// What a left click on the button does: the listeners run only if it is active and interactable.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
				onClick.Invoke();
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;
			public Sprite image;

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
