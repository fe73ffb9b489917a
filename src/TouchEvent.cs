/// <summary>
/// Touch phases passed with click events. The click handlers shown here act only on UP.
/// </summary>
public enum TouchEvent {
    NONE,
    DOWN,
    UP,
    SINGLE
}
