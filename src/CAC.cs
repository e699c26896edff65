/// <summary>
/// シーンのマネージャーへの近道
/// </summary>
public static class CAC
{
	/// <summary>
	/// Each property looks up the singleton on every access, so a manager destroyed or replaced is
	/// seen at once; Ball goes through BallManager the same way.
	/// </summary>
	public static BallManager BM { get { return SingletonCustom<BallManager>.Instance; } }
	public static ControllerManager CM { get { return SingletonCustom<ControllerManager>.Instance; } }
	public static FieldManager FM { get { return SingletonCustom<FieldManager>.Instance; } }
	public static GameUiManager GUM { get { return SingletonCustom<GameUiManager>.Instance; } }
	public static MainCharacterManager MCM { get { return SingletonCustom<MainCharacterManager>.Instance; } }
	public static MainGameManager MGM { get { return SingletonCustom<MainGameManager>.Instance; } }
	public static SchoolDataDialog SDD { get { return SingletonCustom<SchoolDataDialog>.Instance; } }

	/// <summary>
	/// 試合中のボール
	/// </summary>
	public static BallScript Ball { get { return BM.GetBall(); } }
}
