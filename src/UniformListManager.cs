/// <summary>
/// ユニフォームの一覧(番号で見た目が決まる、0～3は初めから持っている)
/// </summary>
public class UniformListManager : SingletonCustom<UniformListManager>
{
	// ユニフォームの数
	private const int UNIFORM_NUM = 40;

	public int GetNum()
	{
		return UNIFORM_NUM;
	}

	/// <summary>
	/// 大会で相手が自分と同じユニフォームなら、相手は次の番号のユニフォームにする
	/// </summary>
	public void ChangeEnemyUniformTournament()
	{
		// The enemy override is cleared to -1 before the mode check, so outside tournament mode no
		// value is left over from an earlier call.
		SchoolData.SetEnemyUniformNo(-1);
		if (!GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
		{
			return;
		}
		int ownNo = SchoolData.GetCommonUniformNo(0, GameSaveData.MainGameMode.NONE);
		if (SchoolData.GetCommonUniformNo(1, GameSaveData.MainGameMode.NONE) == ownNo)
		{
			// The enemy takes the next uniform and wraps at the end; for example, an own uniform
			// of 39 gives (39+1)%40 = 0.
			SchoolData.SetEnemyUniformNo((ownNo + 1) % UNIFORM_NUM);
		}
	}
}
