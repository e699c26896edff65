/*
 * Draws a tournament result line between two scores and can grow it one segment at a time. SetData
 * writes both scores and copies the winner's side of the first and second segments, plus the third
 * segment, onto overlay lines. It then either shows the overlays at once or collapses their widths
 * for animation. StartLineAnimation starts a chain of iTween value tweens: SetValue stretches the
 * current overlay on each update, and CompAnimation advances animationNo and starts the next one.
 * IsComp reports when the chain has passed the last overlay or no animation was requested, and
 * Reset hides everything for reuse.
 */
using System;
using UnityEngine;
using TMPro;

public class TournamentLine : MonoBehaviour
{
    /// <summary>
    /// Overlay tint: ownColor is used when SetData is told the player won, defColor otherwise.
    /// </summary>
    static Color32 defColor = new Color32(229, 6, 39, 255);
    static Color32 ownColor = new Color32(0, 199, 105, 255);

    [SerializeField, Header("１本目の線")]
    tk2dSlicedController[] firstLine;
    [SerializeField, Header("２本目の線")]
    tk2dSlicedController[] secondLine;
    [SerializeField, Header("３本目の線")]
    tk2dSlicedController thirdLine;
    
    [SerializeField, Header("アニメーション線")]
    tk2dSlicedController[] animationLine;
    /// <summary>
    /// Full overlay widths captured in SetData before they are set to zero, one per animationLine
    /// entry; SetValue scales them back up.
    /// </summary>
    float[] animationLineLength;

    [SerializeField, Header("得点")]
    TextMeshPro[] pointText;

    /// <summary>
    /// Length in seconds of one segment's growth; the score fade-in takes half of it.
    /// </summary>
    float ANIMATION_TIME = 1f;
    float animationTime = 0;

    /// <summary>
    /// Applied only to the first segment's tween and the score fades; later segments start right
    /// away from CompAnimation.
    /// </summary>
    float animationDelayTime;

    /// <summary>
    /// Index into firstLine and secondLine that selects the winner's side.
    /// </summary>
    int winPlayer;

    /// <summary>
    /// A negative point value is shown as "-". This must run before StartLineAnimation, because it
    /// allocates animationLineLength and sets animationNo and lineAnimation.
    /// </summary>
    public void SetData(int _firstPersonPoint, int _secondPersonPoint, bool _animation, bool _playerWin, float _delay = 0f)
    {
        animationLineLength = new float[animationLine.Length];
        animationDelayTime = _delay;

        pointText[0].text = _firstPersonPoint >= 0 ? _firstPersonPoint.ToString() : "-";
        pointText[1].text = _secondPersonPoint >= 0 ? _secondPersonPoint.ToString() : "-";

        for (int i = 0; i < pointText.Length; i++)
        {
            if (_animation)
            {
                // When animating, the scores start fully transparent so StartLineAnimation can
                // fade them in.
                colorTemp = pointText[i].color;
                colorTemp.a = 0f;
                pointText[i].color = colorTemp;
            }
            pointText[i].gameObject.SetActive(true);
        }

        // A tie selects ENEMY, because only a strictly greater first score selects MYSELF.
        winPlayer = _firstPersonPoint > _secondPersonPoint ? (int)NationalCompeManager.CompetitionSide.MYSELF : (int)NationalCompeManager.CompetitionSide.ENEMY;

        animationNo = 0;

        if (firstLine.Length > 0 && firstLine != null)
        {
            animationLine[0].transform.SetPosition(
				firstLine[winPlayer].transform.position.x,
				firstLine[winPlayer].transform.position.y,
				animationLine[0].transform.position.z);
            animationLine[0].transform.rotation = firstLine[winPlayer].transform.rotation;
            animationLine[0].Dimensions = firstLine[winPlayer].Dimensions;
            // The overlay gains half its height in width and doubles in height; a 100 x 4 segment
            // becomes 102 x 8.
            animationLine[0].DimensionsX += animationLine[0].DimensionsY / 2;
            animationLine[0].DimensionsY *= 2;
        }
        else
        {
            // With no first segment, the animation chain starts at the second overlay.
            animationNo++;
        }

        if (secondLine.Length > 0 && secondLine != null)
        {
            animationLine[1].transform.SetPosition(
                secondLine[winPlayer].transform.position.x,
                secondLine[winPlayer].transform.position.y,
                animationLine[1].transform.position.z);
            animationLine[1].transform.rotation = secondLine[winPlayer].transform.rotation;
            animationLine[1].Dimensions = secondLine[winPlayer].Dimensions;
            animationLine[1].DimensionsX += animationLine[1].DimensionsY / 2;
            animationLine[1].DimensionsY *= 2;
        }
        if (thirdLine != null)
        {
            animationLine[2].transform.SetPosition(
                thirdLine.transform.position.x,
                thirdLine.transform.position.y,
                animationLine[2].transform.position.z);
            animationLine[2].transform.rotation = thirdLine.transform.rotation;
            animationLine[2].Dimensions = thirdLine.Dimensions;
            // At this point thirdLine's height equals the height just copied to the overlay, so
            // the result matches the other two segments.
            animationLine[2].DimensionsX += thirdLine.DimensionsY / 2;
            animationLine[2].DimensionsY *= 2;
        }

        for (int i = 0; i < animationLine.Length; i++)
        {
            if (animationLine[i] != null)
            {
                if (!_animation)
                {
                    animationLine[i].gameObject.SetActive(true);
                }
                else
                {
                    animationLine[i].gameObject.SetActive(false);
                    // The full width is stored first, then collapsed to zero so SetValue can grow
                    // it back.
                    animationLineLength[i] = animationLine[i].DimensionsX;
                    animationLine[i].DimensionsX = 0;
                }
                if (_playerWin)
                {
                    animationLine[i].Color = ownColor;
                }
                else
                {
                    animationLine[i].Color = defColor;
                }
            }
        }

        lineAnimation = _animation;
    }

    public void Reset()
    {
        for (int i = 0; i < pointText.Length; i++)
        {
            pointText[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < animationLine.Length; i++)
        {
            if (animationLine[i] != null)
            {
                animationLine[i].gameObject.SetActive(false);
            }
        }

        lineAnimation = false;
    }

    bool lineAnimation;
    int animationNo;

    Color colorTemp;

    /// <summary>
    /// Does nothing unless SetData was last called with animation on.
    /// </summary>
    public void StartLineAnimation()
    {
        if (lineAnimation)
        {
            animationLine[animationNo].gameObject.SetActive(true);

            iTween.ValueTo(gameObject, iTween.Hash(
                iTween.PARAM_LIST.FROM, 0f,
                iTween.PARAM_LIST.TO, 1f,
                iTween.PARAM_LIST.TIME, ANIMATION_TIME,
                iTween.PARAM_LIST.CALL_UPDATE_METHOD, new Action<object>((value) => { SetValue((float)value); }),
                iTween.PARAM_LIST.CALL_END_METHOD, new Action(CompAnimation),
                iTween.PARAM_LIST.DELAY, animationDelayTime));

            // Each score fades to full alpha over half the segment time, using the same delay as
            // the first segment.
            for (int i = 0; i < pointText.Length; i++)
            {
                colorTemp = pointText[i].color;
                colorTemp.a = 1f;
                iTween.ColorTo(pointText[i].gameObject, iTween.Hash(
                    iTween.PARAM_LIST.COLOR, colorTemp,
                    iTween.PARAM_LIST.TIME, ANIMATION_TIME * 0.5f,
                    iTween.PARAM_LIST.DELAY, animationDelayTime));
            }
        }
    }

    /// <summary>
    /// Receives the tween value from 0 to 1. With ANIMATION_TIME at 1, a value of 0.5 and a stored
    /// width of 102 gives a width of 51.
    /// </summary>
    public void SetValue(float _time)
    {
        animationLine[animationNo].DimensionsX = (_time / ANIMATION_TIME) * animationLineLength[animationNo];
    }

    /// <summary>
    /// Called at the end of each segment tween. It stops once animationNo passes the last overlay;
    /// otherwise it reveals the next overlay and tweens it with no delay, and that tween calls this
    /// method again when it ends.
    /// </summary>
    public void CompAnimation()
    {
        animationNo++;
        if (animationNo >= animationLine.Length) return;

        animationLine[animationNo].gameObject.SetActive(true);

        iTween.ValueTo(gameObject, iTween.Hash(
            iTween.PARAM_LIST.FROM, 0f,
            iTween.PARAM_LIST.TO, 1f,
            iTween.PARAM_LIST.TIME, ANIMATION_TIME,
            iTween.PARAM_LIST.CALL_UPDATE_METHOD, new Action<object>((value) => { SetValue((float)value); }),
            iTween.PARAM_LIST.CALL_END_METHOD, new Action(CompAnimation)));
    }

    /// <summary>
    /// Also true when SetData ran without animation, so callers waiting on the line never block.
    /// </summary>
    public bool IsComp()
    {
        return animationNo >= animationLine.Length || !lineAnimation;
    }
}
