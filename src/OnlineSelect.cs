/// <summary>
/// オンラインの選択画面(プロフィールから開く)
/// </summary>
public class OnlineSelect : OnlinePanelBase
{
	/// <summary>
	/// Sets the scene's state to SELECT whenever this panel is shown.
	/// </summary>
	protected override Scene_Online.STATE_TYPE StateType
	{
		get { return Scene_Online.STATE_TYPE.SELECT; }
	}
}
