// Stand-in for Unity's engine (UnityEngine.Events): events with listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
	}

	[System.Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		private readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();

		public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (UnityAction<T0, T1> call in listeners.ToArray())
			{
				call(arg0, arg1);
			}
		}
	}
}
