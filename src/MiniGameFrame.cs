/*
 * When an object on the Ball layer hits the frame, this plays the frame sound and marks that ball
 * invalid, which ends the round.
 */
using UnityEngine;

//ミニゲームの枠だぜ
public class MiniGameFrame : MonoBehaviour
{
    void OnCollisionEnter(Collision _col)
    {
        if(_col.gameObject.layer == LayerMask.NameToLayer( "Ball" ) )
        {
            MiniGameBall ball = _col.gameObject.GetComponent<MiniGameBall>();
            AudioManager.Instance.SePlay(AudioManager.SE_INDEX.FRAME_HIT);
            ball.IsValid = false;
        }

    }
}
