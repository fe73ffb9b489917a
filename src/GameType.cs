/// <summary>
/// Six game type values, PYB through BLK, with ordinals zero to five.
/// </summary>
public enum GameType {
    PYB,
    SEC,
    MAC,
    SRU,
    CBP,
    BLK
}
