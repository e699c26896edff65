/// <summary>
/// Resources.Loadで読み込むリソースの名前
/// </summary>
public static class ResourceName
{
	// 制服を着たキャラクター
	public const string CHARA_UNIFORM = "CharaUniform";
	// スーパーゲージが溜まった時のエフェクト
	public const string EFFECT_SUPERGAUGE_MAX = "SuperGaugeMaxEffect";
}
