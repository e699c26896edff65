// Stand-in for TextMesh Pro (TMPro): text components that keep their text and colour and
// measure it; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : MaskableGraphic
	{
		private const float FontSize = 36f;
		private string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public Color color { get; set; } = Color.white;

		/// <summary>The width of the longest line, each character a twentieth of the font size wide.</summary>
		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in m_Text.Split('\n'))
				{
					longest = Math.Max(longest, line.Length);
				}
				return longest * FontSize * 0.05f;
			}
		}

		/// <summary>The height of the lines.</summary>
		public float preferredHeight { get { return m_Text.Split('\n').Length * FontSize * 0.12f; } }
	}

	public class TextMeshPro : TMP_Text
	{
	}
}
