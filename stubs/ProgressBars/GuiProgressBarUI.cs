// Stand-in for the ProgressBars asset's GuiProgressBarUI and ProgressBarBack (namespace Assets.ProgressBars.Scripts): hold value and colours.
using UnityEngine;

namespace Assets.ProgressBars.Scripts
{
	public class GuiProgressBarUI : MonoBehaviour
	{
		private float value;

		public Color FillerColor = Color.white;

		/// <summary>
		/// The filled share of the bar, 0..1.
		/// </summary>
		public float Value
		{
			get { return value; }
			set { this.value = Mathf.Clamp01(value); }
		}

		public void SetColor(Color color)
		{
			FillerColor = color;
		}
	}

	public class ProgressBarBack : MonoBehaviour
	{
		public Color color = Color.white;

		public void Init(Color color)
		{
			this.color = color;
		}
	}
}
