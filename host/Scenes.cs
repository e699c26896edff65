using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scenes whose scripts are in src/: each public static method named after a SceneType is
	/// that scene's builder. It creates the scene's root scripts and gives only what blank
	/// placeholders cannot and a job needs; the prefabs the scene loads are registered there too.
	/// </summary>
	public static partial class Scenes
	{
		public static void Register()
		{
			foreach (MethodInfo method in typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (Enum.IsDefined(typeof(SceneManager.SceneType), method.Name))
				{
					EngineLoop.SceneBuilders[method.Name] = () => method.Invoke(null, null);
				}
			}
		}
	}
}
