/*
 * Runs a background train that waits a random interval and then slides along local Z from one end
 * (-30 or 30) to the other at a fixed speed while its body bobs. A delayed sound plays and
 * sometimes an alternate material is used. On arrival it picks a new starting end, stops the
 * bobbing, resets the body offset and waits again. isMoveTrain switches Update between the waiting
 * and moving phases.
 */
using UnityEngine;

/// <summary>
/// 電車スクリプト
/// </summary>
public class TrainScript : MonoBehaviour
{
	private enum Dir { LEFT, RIGHT };

    [SerializeField]
	[Header("電車のオブジェクト")]
    private GameObject trainObj;

    [SerializeField]
	[Header("電車メッシュ")]
    private MeshRenderer[] trainMesh;

    [SerializeField]
    [Header("電車マテリアル")]
    private Material[] trainMaterial;

    private Vector3 trainPos = Vector3.zero;

    private bool isMoveTrain = false;

    /// <summary>
    /// Index 0 is the -30 end and index 1 is the 30 end. A Dir value doubles as the index of its
    /// starting end, so LEFT starts at -30 and moves toward +Z.
    /// </summary>
    private float[] initPos = new float[2];
    private float intervalCount = 0.0f;
    private int intervalTime = 0;
    private Dir dirType = Dir.LEFT;

    private bool isChangeColor = false;

    private const float TRAIN_SPEED = 5.0f;

	private void Start()
    {
		this.initPos[0] = -30.0f;
		this.initPos[1] = 30.0f;

        int rand = Random.Range(0, 2);
        this.transform.SetLocalPositionZ(this.initPos[rand]);
        this.trainPos = this.transform.localPosition;
        // Integer Random.Range excludes the upper bound, so the first wait is 5 to 10 seconds;
        // later waits are 10 to 20 seconds.
        this.intervalTime = Random.Range(5, 11);
        this.dirType = (Dir)rand;
    }

    private void Update()
    {
        if (this.isMoveTrain)
        {
            this.trainPos = this.transform.localPosition;

            if (this.dirType == Dir.LEFT)
            {
                this.trainPos.z += TRAIN_SPEED * Time.deltaTime;
            }
            else
            {
                 this.trainPos.z -= TRAIN_SPEED * Time.deltaTime;
            }

            this.transform.localPosition = this.trainPos;
            // At 5 units per second, the 60-unit run takes about 12 seconds. The position can pass
            // the end by up to one frame's step before it is reset to the new start.
            if (this.transform.localPosition.z >= this.initPos[1] && this.dirType == Dir.LEFT
                || this.transform.localPosition.z <= this.initPos[0] && this.dirType == Dir.RIGHT)
            {   
                this.dirType = (Dir)Random.Range(0, 2);
                
                this.isMoveTrain = false;
                this.transform.SetLocalPositionZ(this.initPos[(int)this.dirType]);
                this.intervalTime = Random.Range(10, 21);
                iTween.Stop(this.trainObj);
                this.trainObj.transform.SetLocalPositionY(0.0f);
                this.trainObj.transform.SetLocalPositionX(0.0f);
            }
        }
        else
        {
            this.intervalCount += Time.deltaTime;
            if (this.intervalCount >= this.intervalTime)
            {
                this.isMoveTrain = true;
                this.intervalCount = 0.0f;
                Invoke("DelaySE", 2.0f);
                // The tweens move only the child body, so the bobbing does not affect the Z motion
                // written to this transform. They are stopped on arrival.
                iTween.MoveTo(this.trainObj, iTween.Hash("y", 0.04f, "time", 0.1f, "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
                iTween.MoveAdd(this.trainObj, iTween.Hash("x", 0.06f, "time", 0.12f, "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));

                // There is a 10% chance (0 to 9 out of 0 to 99) of choosing material 1.
                // isChangeColor blocks it on two runs in a row, and trainMaterial needs at least
                // two entries.
                int rand = Random.Range(0, 100) >= 10 ? 0 : 1;
                if (this.isChangeColor && rand == 1)
                {
                    rand = 0;
                }
                for (int trainMeshIndex = 0; trainMeshIndex < trainMesh.Length; trainMeshIndex++)
                {
                    this.trainMesh[trainMeshIndex].material = this.trainMaterial[rand];
                }
                this.isChangeColor = rand == 0 ? false : true;
            }
        }
    }

	/// <summary>
	/// 効果音ディレイ
	/// </summary>
	private void DelaySE()
	{
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.TRAIN, false);
	}
}
