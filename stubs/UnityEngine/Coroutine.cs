// Stand-in for Unity's engine (UnityEngine): coroutines and what they wait for.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	/// <summary>Waits for the seconds in real time, whatever the time scale.</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float m_Until;

		public WaitForSecondsRealtime(float time) { m_Until = Time.unscaledTime + time; }

		public override bool keepWaiting { get { return Time.unscaledTime < m_Until; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		/// <summary>What the routine waits for now.</summary>
		internal object m_Wait;
		internal int m_ResumeFrame;
		internal float m_ResumeTime;
		internal Coroutine m_Parent;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int m_DoneFrame;

		/// <summary>Done on the frame after the operation was asked for.</summary>
		public bool isDone { get { return Time.frameCount >= m_DoneFrame; } }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset { get { return isDone ? m_Asset : null; } }
	}
}
