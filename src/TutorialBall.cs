/// <summary>
/// Tutorial ball that adds nothing to BallScript's inherited behaviour.
/// </summary>
public class TutorialBall : BallScript
{
}
