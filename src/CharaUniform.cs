/*
 * Dresses a character model by loading one uniform material from Resources and assigning it to
 * every skinned mesh under the body, including inactive ones. The material name comes from the
 * uniform number, the gender and the libero flag.
 */
using UnityEngine;

/// <summary>
/// 制服を着るキャラクター(制服番号ごと、男子と女子で違う制服のマテリアルを着る)
/// </summary>
public class CharaUniform : MonoBehaviour
{
	// 制服マテリアルの名前(制服番号、boy/girl)
	private const string UNIFORM_MATERIAL = "Uniform/uniform_{0}_{1}";
	// リベロの色違いの制服
	private const string LIBERO = "_libero";

	/// <summary>
	/// このキャラクターに制服を着せる
	/// </summary>
	public void SetUniform(int _uniformNo, bool _isFemale, bool _flag = false, bool _isLibero = false, int _teamNo = 0)
	{
		SetUniform(transform, _uniformNo, _isFemale, _flag, _isLibero, _teamNo);
	}

	/// <summary>
	/// 体以下のモデルに制服を着せる
	/// (_flag と _teamNo は制服を変えない)
	/// </summary>
	public static void SetUniform(Transform _body, int _uniformNo, bool _isFemale, bool _flag, bool _isLibero, int _teamNo)
	{
		// For example, uniform 3 for a girl playing libero gives the name
		// "Uniform/uniform_3_girl_libero".
		string name = string.Format(UNIFORM_MATERIAL, _uniformNo, _isFemale ? "girl" : "boy") + (_isLibero ? LIBERO : "");
		Material uniform = Resources.Load<Material>(name);
		foreach (SkinnedMeshRenderer model in _body.GetComponentsInChildren<SkinnedMeshRenderer>(true))
		{
			model.material = uniform;
		}
	}
}
