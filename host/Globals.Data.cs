using UnityEngine;

namespace Host
{
	public static partial class Globals
	{
		/// <summary>The game's data managers; their tables are in their classes.</summary>
		private static void CreateData()
		{
			// Each manager gets its own object, which is handed to Keep before its component is
			// added.
			Keep(new GameObject("StageListManager")).AddComponent<StageListManager>();
			Keep(new GameObject("BallListManager")).AddComponent<BallListManager>();
			Keep(new GameObject("FormationListManager")).AddComponent<FormationListManager>();
			Keep(new GameObject("UniformListManager")).AddComponent<UniformListManager>();
			Keep(new GameObject("ItemListManager")).AddComponent<ItemListManager>();
		}
	}
}
