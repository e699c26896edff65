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

		/// <summary>A match of one set to 7 in the mode, loaded as the host loads it.</summary>
		public static Run Match(string mode, params string[] more)
		{
			return new Run("call GameSaveData.SetSelectMainGameMode " + mode, "call GameSaveData.SetSelectSetNumIndex 0 " + mode,
				"call GameSaveData.SetSelectPointIndex 0 " + mode, "scene MAIN_GAME", "wait 3").Do(more);
		}

		public static T Find<T>() where T : Component
		{
			return (T)GameHost.FindComponent(typeof(T));
		}
	}
}
