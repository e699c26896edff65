/*
 * Named colours, all fully opaque. Each property builds a new Color struct on every read, so
 * changing a returned value never alters the palette.
 */
using UnityEngine;

/// <summary>
/// ゲームで使う色
/// </summary>
public static class ColorPalet
{
	public static Color black { get { return new Color(0.0f, 0.0f, 0.0f, 1.0f); } }
	public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1.0f); } }
	public static Color green { get { return new Color(0.0f, 0.8f, 0.2f, 1.0f); } }
	public static Color lightgreen { get { return new Color(0.6f, 1.0f, 0.6f, 1.0f); } }
	public static Color orange { get { return new Color(1.0f, 0.55f, 0.0f, 1.0f); } }
	public static Color purple { get { return new Color(0.6f, 0.2f, 0.8f, 1.0f); } }
	public static Color white { get { return new Color(1.0f, 1.0f, 1.0f, 1.0f); } }
}
