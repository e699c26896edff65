/*
 * Gives each child of the audience containers a random one of five sprites (beach, zombie or
 * plain) and bobs it up and down with looping iTween ping-pong moves. Start stores each child and
 * its local start position in parallel lists, then selects NORMAL. ChangePeopleAnim resets every
 * child to that stored position, starts a tween matching the chosen intensity, and queues cheer
 * sounds for the excited states.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudienceManager : SingletonCustom<AudienceManager> {
	public enum AnimType {
		NONE,
		NORMAL,
		EXCITE,
		VERY_EXCITE,
	};
	[SerializeField][Header("観客オブジェクト")]
	private GameObject[] AudienceObj;
	[SerializeField][Header("水着かどうか")]
	private bool isSwimsuit;
	[SerializeField][Header("ゾンビかどうか(水着でない場合のみ)")]
	private bool isZombie;

	private AnimType animType;

	private List<GameObject> peopleObj = new List<GameObject>();
	private List<Vector3> initPos = new List<Vector3>();

	void Start() {
		for (int i = 0; i < AudienceObj.Length; i++) {
			foreach (Transform child in AudienceObj[i].transform) {
				// Swimsuit wins over zombie when both flags are set; integer Random.Range excludes
				// its maximum, so the suffix is 0 to 4.
				if (isSwimsuit) {
					child.gameObject.GetComponent<tk2dSprite>().SetSprite("audience_beach_" + Random.Range(0, 5));
				} else if (isZombie) {
					child.gameObject.GetComponent<tk2dSprite>().SetSprite("audience_zombie_" + Random.Range(0, 5));
				} else {
					child.gameObject.GetComponent<tk2dSprite>().SetSprite("audience_" + Random.Range(0, 5));
				}
				peopleObj.Add(child.gameObject);
				initPos.Add(child.localPosition);
			}
		}
		ChangePeopleAnim(AnimType.NORMAL);
	}

	public void ChangePeopleAnim(AnimType _type) {
		// animType starts as NONE, so Start's first call always runs; repeating the current type
		// is ignored instead of restarting the tweens.
		if (animType == _type) {
			return;
		}
		animType = _type;
		for (int i = 0; i < peopleObj.Count; i++) {
			// Stopping and snapping back keeps a new bounce from starting at a mid-bounce offset.
			iTween.Stop(peopleObj[i]);
			peopleObj[i].transform.localPosition = initPos[i];
			if (animType == AnimType.NORMAL) {
				iTween.MoveTo(peopleObj[i], iTween.Hash("position", initPos[i] + peopleObj[i].transform.up * Random.Range(0f, 0.08f), "delay", 0, "time", Random.Range(0.2f, 0.4f), "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "islocal", true));
			} else if (animType == AnimType.EXCITE) {
				iTween.MoveTo(peopleObj[i], iTween.Hash("position", initPos[i] + peopleObj[i].transform.up * Random.Range(0.12f, 0.2f), "delay", 0, "time", Random.Range(0.1f, 0.3f), "easetype", iTween.EaseType.easeOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));
			} else if (animType == AnimType.VERY_EXCITE) {
				iTween.MoveTo(peopleObj[i], iTween.Hash("position", initPos[i] + peopleObj[i].transform.up * Random.Range(0.2f, 0.36f), "delay", 0, "time", Random.Range(0.1f, 0.3f), "easetype", iTween.EaseType.easeOutQuad, "looptype", iTween.LoopType.pingPong, "islocal", true));
			}
		}
		// Takes the method name from a delegate and invokes DelaySe through Unity's Invoke with
		// zero delay instead of calling it directly.
		Invoke (new System.Action(DelaySe).Method.Name, 0.0f);
	}

	void DelaySe () {
		if (animType == AnimType.EXCITE) {
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CHEER_JOY);
		} else if (animType == AnimType.VERY_EXCITE) {
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CHEER_JOY);
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CHEER_PAFUPAFU);
		}
	}
}
