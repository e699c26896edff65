using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Starts the game as the host does and keeps what it printed.
	/// </summary>
	public sealed class Run
	{
		private readonly StringWriter output = new StringWriter();

		public GameHost Host { get; }

		public Run(params string[] commands)
		{
			PlayerPrefs.DeleteAll();
			Random.InitState(1);
			Host = new GameHost(output);
			Do(commands);
		}

		public Run Do(params string[] commands)
		{
			foreach (string command in commands)
			{
				Host.Execute(command);
			}
			Assert.False(Host.Failed, Output);
			return this;
		}

		public string Output { get { return output.ToString(); } }

		public static T Find<T>() where T : Component
		{
			return (T)GameHost.FindComponent(typeof(T));
		}
	}
}
