// Stand-in for Unity's UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Toggle,
// InputField and Dropdown, holding the values the scripts read and set. Nothing is drawn and no
// pointer input reaches them; a host clicks a button with button.onClick.Invoke().
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		public virtual string text { get; set; } = "";
	}

	public class Image : Graphic
	{
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public OptionData()
			{
			}

			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
		}

		public List<OptionData> options { get; set; } = new List<OptionData>();

		// Index into options of the chosen entry.
		public int value { get; set; }
	}
}
