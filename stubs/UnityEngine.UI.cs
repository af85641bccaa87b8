// Stand-in for the Unity engine's UI components and TextMeshPro's text, which can't be had here.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class InputField : Component
	{
		string value = "";

		public string text
		{
			get => value;
			set => this.value = value ?? "";
		}
	}

	public class Slider : Component
	{
		float current;
		public float minValue;
		public float maxValue = 1f;

		public float value
		{
			get => current;
			set => current = Math.Max(minValue, Math.Min(maxValue, value));
		}
	}

	public class Dropdown : Component
	{
		int selected;
		public List<OptionData> options = new List<OptionData>();

		public int value
		{
			get => selected;
			// Setting value here only stores the clamped index, while Unity's Dropdown also
			// invokes onValueChanged.
			set => selected = Math.Max(0, Math.Min(options.Count - 1, value));
		}

		public void ClearOptions()
		{
			options.Clear();
			selected = 0;
		}

		public void AddOptions(List<string> texts) => texts.ForEach(t => options.Add(new OptionData { text = t }));

		public class OptionData
		{
			public string text;
		}
	}

	public class RawImage : Component
	{
		public Texture texture;
	}
}

namespace TMPro
{
	public class TMP_Text : UnityEngine.Component
	{
		public string text;
	}
}
