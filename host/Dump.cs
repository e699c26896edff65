using System;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The screen, in words: the active objects with their texts, sprite names and positions.
	/// </summary>
	public static class Dump
	{
		/// <summary>Every active object that shows a text or a sprite, or every active component of the type.</summary>
		public static void Print(Type type)
		{
			foreach (GameObject go in EngineLoop.Objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type != null)
				{
					if (Array.Exists(go.transform.GetComponents<Component>(), c => type.IsInstanceOfType(c)))
					{
						Debug.Log(Path(go) + " " + Position(go) + Shown(go, true));
					}
				}
				else
				{
					string shown = Shown(go, false);
					if (shown.Length > 0)
					{
						Debug.Log(Path(go) + " " + Position(go) + shown);
					}
				}
			}
		}

		private static string Path(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
			{
				path = t.name + "/" + path;
			}
			return path;
		}

		private static string Position(GameObject go)
		{
			Vector3 p = go.transform.position;
			return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
		}

		/// <summary>The texts and sprites of the object (and of its active children).</summary>
		private static string Shown(GameObject go, bool children)
		{
			StringBuilder sb = new StringBuilder();
			foreach (Component c in children ? go.transform.GetComponentsInChildren<Component>(false) : go.transform.GetComponents<Component>())
			{
				string prefix = children && c.gameObject != go ? " " + c.gameObject.name + ":" : " ";
				switch (c)
				{
					case TMP_Text text:
						sb.Append(prefix + "text=" + GameHost.Format(text.text));
						break;
					case TextMesh mesh:
						sb.Append(prefix + "text=" + GameHost.Format(mesh.text));
						break;
					case InputField field:
						sb.Append(prefix + "input=" + GameHost.Format(field.text));
						break;
					case SpriteRenderer renderer when renderer.sprite != null:
						sb.Append(prefix + "sprite=" + renderer.sprite.name);
						break;
					// An enabled renderer shows only a material that the game gave it.
					case Renderer renderer when renderer.enabled && renderer.material.name != renderer.name:
						sb.Append(prefix + "material=" + renderer.material.name + " color=" + renderer.material.color);
						break;
					case tk2dSlicedSprite sliced:
						sb.Append(prefix + "size=" + sliced.dimensions + " color=" + sliced.color);
						break;
					case tk2dBaseSprite sprite when sprite.CurrentSprite.name.Length > 0:
						sb.Append(prefix + "sprite=" + sprite.CurrentSprite.name);
						break;
				}
			}
			return sb.ToString();
		}
	}
}
