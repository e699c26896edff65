/// <summary>
/// プレイヤー(チーム)の番号
/// </summary>
public static class PT
{
	public const int Player1 = 0;
	public const int Player2 = 1;
}
