/// <summary>
/// オンラインのメイン画面(対戦相手を探す)
/// </summary>
public class OnlineMain : OnlinePanelBase
{
	// 対戦相手を探し終えたか
	private bool isEndFindRival;

	protected override Scene_Online.STATE_TYPE StateType
	{
		get { return Scene_Online.STATE_TYPE.MAIN; }
	}

	/// <summary>
	/// 対戦相手を探し終えたか
	/// </summary>
	public bool IsEndFindRival()
	{
		return isEndFindRival;
	}
}
