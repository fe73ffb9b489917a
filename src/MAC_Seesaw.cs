/// <summary>
/// Sets a seesaw part's animator parameters. SetOrientation writes 0 for DOWN_LEFT or 1 for
/// DOWN_RIGHT to "orientation" and fires the reset trigger so the pose applies. SetSpeed writes its
/// value as-is, and SPEED_FAST (0) and SPEED_SLOW (1) are the named choices.
/// </summary>
public class MAC_Seesaw : MAC_Component {
    public enum Orientation { DOWN_LEFT, DOWN_RIGHT };
    public const int SPEED_FAST = 0;
    public const int SPEED_SLOW = 1;
    private const string TRIGGER_ORIENTATION = "orientation";
    private const string TRIGGER_SPEED = "speed";
    public void SetOrientation(Orientation orientation) {
        switch (orientation) {
            case Orientation.DOWN_LEFT:
                animator.SetInteger(TRIGGER_ORIENTATION, 0);
                break;
            case Orientation.DOWN_RIGHT:
                animator.SetInteger(TRIGGER_ORIENTATION, 1);
                break;
        }
        animator.SetTrigger(TRIGGER_RESET);
    }
    public void SetSpeed(int speed) {
        animator.SetInteger(TRIGGER_SPEED, speed);
    }
}
